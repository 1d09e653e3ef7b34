/// <summary>
/// Window ids; eWinLaunch is 0, so it is the default value.
/// </summary>
public enum EnumWindowKey
{
    eWinLaunch = 0,
    eWinTop = 1, eWinBuild = 2, eWinBuildPartDetail = 3, eWinBattle = 4, eWinSetting = 5
}
