/*
 * Runs one transfer from its source state to a target. DoEnter records the target and calls
 * OnEnter, DoUpdate asks OnUpdate whether the transfer is finished, and DoLeave calls OnLeave and
 * clears the target. FSM and Data come from CurState, which AddTransfer sets.
 */
using UnityEngine;

namespace RENRINO.Unity.Project.FSM {
    public partial class FSM {
        public partial class Transfer<T> where T : class {
            internal Helper TransferHelper { get; }
            /// <summary>
            /// Checked by the source state's DoTransfer when a different change is requested while
            /// this transfer runs.
            /// </summary>
            public bool CanBeInterrupted { get; set; }
            public FSM<T> FSM {
                get => CurState.FSM;
            }

            public Data Data {
                get => FSM.Data;
            }

            public State<T> CurState { get; internal set; }

            public State<T> NextState { get; private set; }

            public Transfer() {
                TransferHelper = new Helper(this);
            }

            internal bool CheckCanTransfer() {
                return TransferHelper.CheckConditionComplete();
            }

            internal void DoEnter(State<T> nextState) {
                NextState = nextState;

                OnEnter();
                FSM.Log($"FSM State Transfer, DoEnter:<{CurState.Name}> -> <{NextState.Name}>");
            }

            /// <summary>
            /// 返回过度是否完成, true == 完成, false == 未完成
            /// </summary>
            internal bool DoUpdate(float dt) {
                return OnUpdate(dt);
            }

            internal void DoLeave() {
                OnLeave();
                FSM.Log($"FSM State Transfer, DoLeave:<{CurState.Name}> -> <{NextState.Name}>");
                NextState = null;
            }

            protected virtual void OnEnter() {
            }

            protected virtual bool OnUpdate(float dt) {
                // Completes on the first update, so by default the switch happens one update after
                // the transfer starts.
                return true;
            }

            protected virtual void OnLeave() {
            }
        }
    }
}
