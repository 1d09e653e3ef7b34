/// <summary>
/// Launch stages numbered 0 to 18 in order, mostly Begin and End pairs where Begin is even and End
/// is the next odd value, finishing at eEnterGame.
/// </summary>
public enum EnumLaunchProgress
{
    //SDK
    eBeginSDKInit = 0, eEndSDKInit = 1,
    //remote  resource
    eBeginCheckRemoteRes = 2, eEndCheckRemoteRes = 3,
    eBeginLoadRemoteRes = 4, eEndLoadRemoteRes = 5,
    //序列化数据
    eBeginLocalSerialization = 6, eEndLoadSerialization = 7,
    //login
    eBeginLogin = 8, eEndLogin = 9,
    //通道sdk额外操作
    eBeginCheckRealName = 10, eEndCheckRealName = 11,
    eBeginCheckUserInfo = 12, eEndCheckUserInfo = 13,
    //cache game data
    eBeginCacheGameData = 14, eEndCacheGameData = 15,
    //cache resource
    eBeginCacheResources = 16, eEndCacheResources = 17,
    eEnterGame = 18
}
