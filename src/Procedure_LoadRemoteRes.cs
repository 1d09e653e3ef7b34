/*
 * Remote-resource step reached when CheckRemoteRes's flag is true. It emits the begin progress
 * message, moves at once to the serialization state with no download of its own, and emits the end
 * message when it leaves.
 */
using RENRINO.Unity.FrameWork;
using RENRINO.Unity.Project.Procedure;
using UnityEngine;


[RegisterProcedureState(ProcedureDefine.PROCEDURE_LOAD_REMOTE_RES, ProcedureDefine.PROCEDURE_LOAD_SERIALIZATION)]
public class Procedure_LoadRemoteRes : ProcedureState
{
    protected override void OnEnter()
    {
        FrameWork.EventMgr.EmitInCurFrame(EnumUIEvent.eRefreshLoadProgressMsg, EnumLaunchProgress.eBeginLoadRemoteRes);
        Debug.Log("Procedure_LoadRemoteRes OnEnter");
        ToNextState(ProcedureDefine.PROCEDURE_LOAD_SERIALIZATION);
    }

    protected override void OnUpdate(float dt)
    {

    }

    protected override void OnLeave()
    {
        Debug.Log("Procedure_LoadRemoteRes OnLeave");
        FrameWork.EventMgr.EmitInCurFrame(EnumUIEvent.eRefreshLoadProgressMsg, EnumLaunchProgress.eEndLoadRemoteRes);
    }
}
