/*
 * Launch-sequence state that does no caching work itself. It sends its begin progress message,
 * moves straight to the game state from OnEnter, and sends the end message in OnLeave.
 */
using RENRINO.Unity.FrameWork;
using RENRINO.Unity.Project.Procedure;
using UnityEngine;


[RegisterProcedureState(ProcedureDefine.PROCEDURE_CACHE_RESOURCES, ProcedureDefine.PROCEDURE_GAME)]
public class Procedure_CacheResources : ProcedureState
{
    protected override void OnEnter()
    {
        Debug.Log("Procedure_CacheResources OnEnter");
        // Emitted before the transition is requested, so the begin message goes out first.
        FrameWork.EventMgr.EmitInCurFrame(EnumUIEvent.eRefreshLoadProgressMsg, EnumLaunchProgress.eBeginCacheResources);

        ToNextState(ProcedureDefine.PROCEDURE_GAME);
    }

    protected override void OnUpdate(float dt)
    {

    }

    protected override void OnLeave()
    {
        Debug.Log("Procedure_CacheResources OnLeave");
        FrameWork.EventMgr.EmitInCurFrame(EnumUIEvent.eRefreshLoadProgressMsg, EnumLaunchProgress.eEndCacheResources);
    }

}
