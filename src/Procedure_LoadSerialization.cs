/*
 * Awaits GameFrameWork.ExcelTableMgr.Load and only then moves on to the login state. Begin and end
 * progress messages surround the wait.
 */
using RENRINO.Unity.FrameWork;
using RENRINO.Unity.Project.Procedure;
using System;
using UnityEngine;


[RegisterProcedureState(ProcedureDefine.PROCEDURE_LOAD_SERIALIZATION, ProcedureDefine.PROCEDURE_LOGIN)]
public class Procedure_LoadSerialization : ProcedureState
{
    protected override async void OnEnter()
    {
        FrameWork.EventMgr.EmitInCurFrame(EnumUIEvent.eRefreshLoadProgressMsg, EnumLaunchProgress.eBeginLocalSerialization);
        Debug.Log("Procedure_LoadSerialization OnEnter");
        // OnEnter is async void, so its caller is not held by this await. The transition is simply
        // delayed until loading finishes.
        await GameFrameWork.ExcelTableMgr.Load();
        ToNextState(ProcedureDefine.PROCEDURE_LOGIN);
    }

    protected override void OnUpdate(float dt)
    {

    }

    protected override void OnLeave()
    {
        Debug.Log("Procedure_LoadSerialization OnLeave");
        FrameWork.EventMgr.EmitInCurFrame(EnumUIEvent.eRefreshLoadProgressMsg, EnumLaunchProgress.eEndLoadSerialization);
    }

}
