/*
 * Launch-sequence state that awaits MVC.Launch and then moves to the cache-resources state. Begin
 * and end progress messages around that wait let the loading UI show this step.
 */
using RENRINO.Unity.FrameWork;
using RENRINO.Unity.Project.Procedure;
using System;
using UnityEngine;


[RegisterProcedureState(ProcedureDefine.PROCEDURE_CACHE_GAME_DATA, ProcedureDefine.PROCEDURE_CACHE_RESOURCES)]
public class Procedure_CacheGameData : ProcedureState
{
    protected override async void OnEnter()
    {
        FrameWork.EventMgr.EmitInCurFrame(EnumUIEvent.eRefreshLoadProgressMsg, EnumLaunchProgress.eBeginCacheGameData);
        Debug.Log("Procedure_CacheGameData OnEnter");
        // OnEnter is async void, so its caller does not wait on it. The transition below runs only
        // after MVC.Launch completes.
        await MVC.Launch();

        ToNextState(ProcedureDefine.PROCEDURE_CACHE_RESOURCES);
    }

    protected override void OnUpdate(float dt)
    {

    }

    protected override void OnLeave()
    {
        Debug.Log("Procedure_CacheGameData OnLeave");
        FrameWork.EventMgr.EmitInCurFrame(EnumUIEvent.eRefreshLoadProgressMsg, EnumLaunchProgress.eEndCacheGameData);
    }
}
