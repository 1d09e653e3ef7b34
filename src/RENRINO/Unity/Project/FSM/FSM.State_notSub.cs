/*
 * Runs a state's lifecycle inside its machine. DoEnter resets time and calls OnEnter, DoUpdate
 * either advances the state or drives an active transfer, DoTransfer starts a transfer toward
 * another state, and DoLeave tears it down. While a transfer is active, RunningSeconds is frozen
 * and OnUpdate is not called. Completion is reported to the machine through SwitchState.
 */
using UnityEngine;

namespace RENRINO.Unity.Project.FSM {
    public partial class FSM {
        public partial class State<T> where T : class {
            internal Helper StateHelper { get; }
            public string Name { get; protected internal set; }
            /// <summary>
            /// Virtual so a nested machine can route Data up to the root; a plain state reads its
            /// machine's Data.
            /// </summary>
            public virtual Data Data {
                get => FSM.Data;
            }

            public FSM<T> FSM { get; internal set; }

            public bool IsRunning { get; private set; }

            public float RunningSeconds { get; private set; }

            public Transfer<T> CurTransfer { get; private set; }

            public State() {
                // The type name doubles as the lookup key for Start<TState> and
                // ChangeState<TState>.
                Name = GetType().Name;
                StateHelper = new Helper(this);
            }

            public State(string name) {
                Name = name;
                StateHelper = new Helper(this);
            }

            internal virtual void DoEnter() {
                IsRunning = true;
                RunningSeconds = 0f;
                CurTransfer = null;
                OnEnter();
                FSM.Warn($"FSM State:<{Name}>, DoEnter");
            }

            internal virtual void DoUpdate(float dt) {
                if (CurTransfer != null) {
                    if (CurTransfer.DoUpdate(dt)) {
                        // The argument is read before SwitchState runs DoLeave, which clears the
                        // transfer's NextState.
                        FSM.SwitchState(CurTransfer.NextState);
                    }
                }
                else {
                    RunningSeconds += dt;
                    OnUpdate(dt);
                }
            }

            internal string DoFindStartState() {
                var startStateName = StateHelper.FindStartState();
                return startStateName;
            }

            internal string DoFindNextState() {
                var nextStateName = StateHelper.FindNextState();
                return nextStateName;
            }

            internal bool DoTransfer(State<T> nextState) {
                if (CurTransfer != null) {
                    // A transfer marked non-interruptible blocks every other change until it
                    // finishes, and the caller gets false.
                    if (CurTransfer.CanBeInterrupted == false) {
                        Debug.LogError($"状态机<{FSM.Name}>正在进行<{Name}> -> <{CurTransfer.NextState.Name}>的过度，且被设置了不可打断");
                        return false;
                    }
                }

                var transfer = StateHelper.FindTransfer(nextState.Name);
                if (transfer == null) {
                    Debug.LogError($"状态机<{FSM.Name}>缺少<{Name}> -> <{nextState.Name}>的过度");
                    return false;
                }

                // The running transfer is left only after the new one is found, so a failed lookup
                // keeps it going.
                CurTransfer?.DoLeave();

                CurTransfer = transfer;
                CurTransfer.DoEnter(nextState);

                FSM.Log($"FSM State:<{Name}>, DoTransfer<{Name}> -> <{nextState.Name}>");
                return true;
            }

            internal virtual void DoLeave(bool isShutdown) {
                RunningSeconds = 0f;
                CurTransfer?.DoLeave();
                CurTransfer = null;
                // OnLeave runs after the transfer is left but while IsRunning is still true.
                OnLeave(isShutdown);
                IsRunning = false;
                FSM.Warn($"FSM State:<{Name}>, DoLeave");
            }

            protected virtual void OnEnter() {
            }

            protected virtual void OnUpdate(float dt) {
            }

            protected virtual void OnLeave(bool isShutdown) {
            }
        }
    }
}
