/*
 * A launch step. On enter it reports that SDK setup has begun, checks the network, syncs the
 * timestamp, creates the SDK and then moves to the remote-resource check. On leave it reports that
 * SDK setup has ended. Without a network it shows a tip, waits 3 seconds, asks the application to
 * quit and stops there without moving on.
 */
using System;
using System.Threading.Tasks;
using RENRINO.Core.Promise;
using RENRINO.Unity.FrameWork;
using RENRINO.Unity.Project.Event;
using RENRINO.Unity.Project.Procedure;
using RENRINO.Unity.Project.UI;
using static GameFrameWork;
using Logic.Tips;
using UnityEngine;

[RegisterProcedureState(ProcedureDefine.PROCEDURE_SDK, ProcedureDefine.PROCEDURE_CHECK_REMOTE_RES)]
public class Procedure_SDK : ProcedureState
{
    protected override async void OnEnter()
    {
        Debug.Log("Procedure_SDK OnEnter");
        FrameWork.EventMgr.EmitInCurFrame(EnumUIEvent.eRefreshLoadProgressMsg,
            EnumLaunchProgress.eBeginSDKInit);

        await CheckNet();
        // The check is repeated because Application.Quit does not halt this method (and is ignored
        // in the Editor), so the flow stops here instead of going on to sync.
        if (Application.internetReachability == NetworkReachability.NotReachable) return;
        await FrameWork.TimeStampMgr.SyncTimeStamp();
        await SDKMgr.CreateSDK();
        
        ToNextState(ProcedureDefine.PROCEDURE_CHECK_REMOTE_RES);
    }

    protected override void OnUpdate(float dt)
    {
    }

    protected override void OnLeave()
    {
        Debug.Log("Procedure_SDK OnLeave");
        FrameWork.EventMgr.EmitInCurFrame(EnumUIEvent.eRefreshLoadProgressMsg,
            EnumLaunchProgress.eEndSDKInit);
    }

    private async RENRINO.Core.Promise.Promise CheckNet()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            FrameWork.UIMgr.ShowTipInCenter<NormalTips, string>("网络未连接,退出游戏");
            // Waits 3000 ms so the tip stays visible before the quit.
            await Task.Delay(3000);
            Application.Quit();
        }
    }
}
