/*
 * Launch-sequence step between the real-name check and game-data caching. It reports the begin and
 * end of the user-info check to the loading UI and passes straight through to the cache-game-data
 * state, doing nothing else.
 */
using RENRINO.Unity.FrameWork;
using RENRINO.Unity.Project.Procedure;
using UnityEngine;


[RegisterProcedureState(ProcedureDefine.PROCEDURE_CACHE_USER_INFO, ProcedureDefine.PROCEDURE_CACHE_GAME_DATA)]
public class Procedure_CacheUserInfo : ProcedureState
{
    protected override void OnEnter()
    {
        Debug.Log("Procedure_CacheUserInfo OnEnter");
        FrameWork.EventMgr.EmitInCurFrame(EnumUIEvent.eRefreshLoadProgressMsg, EnumLaunchProgress.eBeginCheckUserInfo);

        ToNextState(ProcedureDefine.PROCEDURE_CACHE_GAME_DATA);
    }

    protected override void OnUpdate(float dt)
    {

    }

    protected override void OnLeave()
    {
        Debug.Log("Procedure_CacheUserInfo OnLeave");
        FrameWork.EventMgr.EmitInCurFrame(EnumUIEvent.eRefreshLoadProgressMsg, EnumLaunchProgress.eEndCheckUserInfo);
    }

}
