/*
 * Holds the game's managers as static properties tagged MgrAttribute, each with a private setter.
 * Launch only constructs a GameFrameWork, and nothing in this class assigns the properties itself.
 */
using RENRINO.Unity.FrameWork;
using Game.Managers;

public class GameFrameWork : FrameWork
{

    [MgrAttribute]
    public static LaunchManager LaunchMgr { get; private set; }

    [MgrAttribute]
    public static ExcelTableManager ExcelTableMgr { get; private set; }

    [MgrAttribute]
    public static GameSDKManager SDKMgr { get; private set; }

    [MgrAttribute]
    public static GameADManager ADManager { get; private set; }

    [MgrAttribute]
    public static GameReportManager ReportMgr { get; private set; }

    [MgrAttribute]
    public static ItemChangeEventManager ItemChangeEventMgr { get; private set; }

    public static void Launch()
    {
        new GameFrameWork();
    }
}
