/*
 * Branch point that reads canUpdateRemoteRes to choose between loading remote resources and going
 * straight to loading serialized data. Both branches lead to the serialization state.
 */
using RENRINO.Unity.FrameWork;
using RENRINO.Unity.Project.Procedure;
using UnityEngine;


/// <summary>
/// The two possible targets are listed after the state's own key.
/// </summary>
[RegisterProcedureState(ProcedureDefine.PROCEDURE_CHECK_REMOTE_RES, ProcedureDefine.PROCEDURE_LOAD_REMOTE_RES, ProcedureDefine.PROCEDURE_LOAD_SERIALIZATION)]
public class Procedure_CheckRemoteRes : ProcedureState
{
    /// <summary>
    /// Read once per entry in OnEnter: true routes through PROCEDURE_LOAD_REMOTE_RES, and false
    /// skips it.
    /// </summary>
    private bool canUpdateRemoteRes;
    protected override void OnEnter()
    {
        Debug.Log("Procedure_CheckRemoteRes OnEnter");
        FrameWork.EventMgr.EmitInCurFrame(EnumUIEvent.eRefreshLoadProgressMsg, EnumLaunchProgress.eBeginCheckRemoteRes);

        if (canUpdateRemoteRes)
        {
            ToNextState(ProcedureDefine.PROCEDURE_LOAD_REMOTE_RES);
        }
        else
        {
            ToNextState(ProcedureDefine.PROCEDURE_LOAD_SERIALIZATION);
        }
    }

    protected override void OnUpdate(float dt)
    {

    }

    protected override void OnLeave()
    {
        Debug.Log("Procedure_CheckRemoteRes OnLeave");
        FrameWork.EventMgr.EmitInCurFrame(EnumUIEvent.eRefreshLoadProgressMsg, EnumLaunchProgress.eEndCheckRemoteRes);
    }

}
