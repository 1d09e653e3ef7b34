/*
 * Login step that reports its begin and end progress messages and hands over at once to the
 * real-name check. This state makes no login call itself.
 */
using RENRINO.Unity.FrameWork;
using RENRINO.Unity.Project.Procedure;
using UnityEngine;


[RegisterProcedureState(ProcedureDefine.PROCEDURE_LOGIN, ProcedureDefine.PROCEDURE_CHECK_REAL_NAME)]
public class Procedure_Login : ProcedureState
{
    protected override void OnEnter()
    {
        FrameWork.EventMgr.EmitInCurFrame(EnumUIEvent.eRefreshLoadProgressMsg, EnumLaunchProgress.eBeginLogin);
        Debug.Log("Procedure_Login OnEnter");
        // Requested from OnEnter itself, so this state never waits for an update tick.
        ToNextState(ProcedureDefine.PROCEDURE_CHECK_REAL_NAME);
    }

    protected override void OnUpdate(float dt)
    {

    }

    protected override void OnLeave()
    {
        Debug.Log("Procedure_Login OnLeave");
        FrameWork.EventMgr.EmitInCurFrame(EnumUIEvent.eRefreshLoadProgressMsg, EnumLaunchProgress.eEndLogin);
    }

}
