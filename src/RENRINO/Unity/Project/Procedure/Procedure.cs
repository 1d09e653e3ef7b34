/*
 * Builds a state machine of procedure states from classes that carry
 * RegisterProcedureStateAttribute, and lets callers start it, switch states and drive it each
 * frame. The constructor wires its own CreateProcedureState as the attribute's callback, so every
 * accepted class becomes an FSMState keyed by its attribute Key, with transfers to each of its
 * NextProcedureKeys. FSMState forwards enter, update and leave calls to the wrapped
 * ProcedureState.
 */
using RENRINO.Unity.Project.FSM;

namespace RENRINO.Unity.Project.Procedure
{
	public partial class Procedure : System.IDisposable
	{
		/// 状态机
		private FSM<Procedure> FSM { get; }

		public ProcedureState CurProcedureState()
		{
			// The cast holds because CreateProcedureState adds only FSMState instances to this
			// private machine.
			return ((FSMState)FSM.CurState).ProcedureState;
		}


		/// <summary>
		/// 初始化 RegisterProcedureStateAttribute
		/// </summary>
		public Procedure()
		{
			// FSM must exist before Init, because Init calls CreateProcedureState right away and
			// that adds states to it.
			FSM = new FSM<Procedure>(this);

			// Set before Init; CheckAssembly invokes this callback with a null check, so without
			// it no states would be added.
			RegisterProcedureStateAttribute.CreateProcedureAction = CreateProcedureState;
			RegisterProcedureStateAttribute.Init();
		}

		/// <summary>
		/// 资源释放
		/// </summary>
		public void Dispose()
		{
			RegisterProcedureStateAttribute.Dispose(); // 注销关于注册ProcedureStateAttribute中的所有事件
		}


		/// <summary>
		/// 其实就是创建一个FSM的ProcedureState 也就是使用RegisterProcedureStateAttribute里面注册的key将其加入状态机中
		/// </summary>
		/// <param name="registerProcedureState"></param>
		/// <param name="procedureStateType"></param>
		private void CreateProcedureState(RegisterProcedureStateAttribute registerProcedureState, System.Type procedureStateType)
		{
			string key = registerProcedureState.Key;
			string[] nextKeys = registerProcedureState.NextProcedureKeys;

			// The registered class needs a public parameterless constructor, or Activator throws
			// here.
			ProcedureState procedureState = (ProcedureState)System.Activator.CreateInstance(procedureStateType);
			// Gives the instance a link back to its machine, which ToNextState uses.
			procedureState.State = new FSMState(key, procedureState);
			var stateHelper = FSM.AddState(procedureState.State);
			// With no next keys this loop does nothing and the state gets no transfers.
			foreach (var nextKey in nextKeys)
			{
				stateHelper.AddTransfer(nextKey);
			}
		}
	}


	public partial class Procedure
	{
		public void Run(string procedureStateName)
		{
			FSM.Start(procedureStateName);
		}


		public void Change(string procedureStateName)
		{
			FSM.ChangeState(procedureStateName);
		}


		public void Update(float dt)
		{
			FSM.Update(dt);
		}


		internal class FSMState : RENRINO.Unity.Project.FSM.FSM.State<Procedure>
		{
			public ProcedureState ProcedureState { get; set; }


			public FSMState(string key, ProcedureState procedureState)
				: base(key)
			{
				ProcedureState = procedureState;
			}


			protected override void OnEnter()
			{
				ProcedureState.DoEnter();
			}


			protected override void OnUpdate(float dt)
			{
				ProcedureState.DoUpdate(dt);
			}


			/// <summary>
			/// DoLeave takes no flag, so a ProcedureState cannot tell a shutdown from a normal
			/// state change.
			/// </summary>
			protected override void OnLeave(bool isShutdown)
			{
				ProcedureState.DoLeave();
			}
		}
	}
}
