/*
 * Base class for procedure steps: the internal Do methods are called by Procedure.FSMState and
 * pass on to virtual hooks that subclasses override.
 */
namespace RENRINO.Unity.Project.Procedure
{
    public class ProcedureState
    {
	    internal Procedure.FSMState State { get; set; }

	    internal void DoEnter()
	    {
		    OnEnter();
	    }


	    internal void DoUpdate(float dt)
	    {
		    OnUpdate(dt);
	    }


	    internal void DoLeave()
	    {
		    OnLeave();
	    }


	    protected virtual void OnEnter()
	    {
	    }


	    protected virtual void OnUpdate(float dt)
	    {
	    }


	    protected virtual void OnLeave()
	    {
	    }


	    /// <summary>
	    /// 切換流程
	    /// </summary>
	    /// <param name="nextStateName">要切換的下一個流程</param>
	    protected void ToNextState(string nextStateName)
	    {
		    // State is set only when Procedure creates this instance from its attribute.
		    State.FSM.ChangeState(nextStateName);
	    }
    }
}
