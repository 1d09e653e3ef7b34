/*
 * A state machine that is itself a State, so it can be added to another machine as a nested state.
 * States are registered by name. Start enters one directly; otherwise, while no state runs, the
 * machine enters the first state whose start condition holds. Each update runs the current state
 * and then tries the first of its transfers whose conditions hold, and a finished transfer comes
 * back through SwitchState. Data, Owner and the two flags are read through FSM, which points at
 * this machine until another machine adds it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RENRINO.Unity.Project.FSM {
    /// <summary>
    /// 有限状态机
    /// 仅实现了Update周期中的处理，其他的需要外部处理
    /// </summary>
    public class FSM<T> : FSM.State<T> where T : class {
        private bool mIsFSMRunning;

        public bool IsRoot {
            // True until AddState on another machine repoints FSM at that parent.
            get => FSM == this;
        }

        private bool mIsLog;

        private T mOwner;
        public T Owner {
            // Reads the owner of the machine that FSM points at, which is one level up for a
            // nested machine, not recursive.
            get => FSM.mOwner;
        }

        private FSM.Data mData;

        public override FSM.Data Data {
            get {
                var fsm = FSM;
                // Data is created lazily on the root machine, so all nested machines share one
                // store.
                return fsm.IsRoot ? fsm.mData ??= new FSM.Data() : fsm.Data;
            }
        }

        private Dictionary<string, FSM.State<T>> StateDic { get; } = new Dictionary<string, FSM.State<T>>();

        public FSM.State<T> CurState { get; private set; }

        public int StateCount {
            get => StateDic.Count;
        }

        public bool HasRunningState {
            get => CurState != null;
        }

        public bool IsLog {
            // The getter reads the flag of the machine FSM points at, while the setter writes this
            // instance's field, so a nested machine logs according to its parent.
            get => FSM?.mIsLog ?? false;
            set => mIsLog = value;
        }

        private bool IsFSMRunning {
            // Same split as IsLog: a nested machine's public Update follows its parent's running
            // flag.
            get => FSM?.mIsFSMRunning ?? false;
            set => mIsFSMRunning = value;
        }

        public FSM() {
            FSM = this;
        }

        public FSM(string name) : base(name) {
            FSM = this;
        }

        public FSM(T owner) {
            FSM = this;
            mOwner = owner;
        }

        /// <summary>
        /// Registers a plain State&lt;T&gt;, whose lifecycle hooks do nothing, under the given
        /// name.
        /// </summary>
        public FSM.State<T>.IHelper AddState(string stateName) {
            return AddState<FSM.State<T>>(stateName);
        }

        public FSM.State<T>.IHelper AddState<TState>() where TState : FSM.State<T>, new() {
            var state = new TState();
            // Overwrites any name the TState constructor set, so the key is always the type name.
            state.Name = state.GetType().Name;
            return AddState(state);
        }

        public FSM.State<T>.IHelper AddState<TState>(string stateName) where TState : FSM.State<T>, new() {
            var state = new TState();
            state.Name = stateName;
            return AddState(state);
        }

        public FSM.State<T>.IHelper AddState(FSM.State<T> state) {
            var oldState = GetState(state.Name);
            // On a duplicate name the new state is neither added nor bound, and the existing
            // state's helper is returned.
            if (oldState != null) {
                Debug.LogError($"状态机<{Name}>重复添加<{state.Name}>状态");
                return oldState.StateHelper;
            }

            // For a nested machine this makes IsRoot false and routes its Data, Owner and flags
            // through this machine.
            state.FSM = this;
            StateDic.Add(state.Name, state);
            return state.StateHelper;
        }

        public bool HasState(string stateName) {
            return StateDic.ContainsKey(stateName);
        }

        public bool HasState(FSM.State<T> state) {
            return StateDic.ContainsValue(state);
        }

        public FSM.State<T> GetState(string stateName) {
            StateDic.TryGetValue(stateName, out var state);
            return state;
        }

        public FSM<T> GetStateAsFSM(string stateName) {
            StateDic.TryGetValue(stateName, out var state);
            return state as FSM<T>;
        }

        public bool Start<TState>() {
            return Start(typeof(TState));
        }

        public bool Start(Type stateType) {
            return Start(stateType.Name);
        }

        public bool Start(string stateName) {
            Log("FSM -> Start:" + stateName);

            var state = GetState(stateName);
            if (state == null) {
                Debug.LogError($"状态机<{Name}>不存在<{stateName}>状态");
                return false;
            }

            IsFSMRunning = true;
            // Set before DoEnter so the override enters this state instead of searching start
            // conditions.
            CurState = state;
            DoEnter();
            return CurState != null;
        }

        public bool ChangeState<TState>() where TState : FSM.State<T> {
            return ChangeState(typeof(TState));
        }

        public bool ChangeState(Type stateType) {
            return ChangeState(stateType.Name);
        }

        public bool ChangeState(string nextStateName) {
            var nextState = GetState(nextStateName);
            if (nextState == null) {
                Debug.LogError($"状态机<{FSM.Name}>不存在<{nextStateName}>状态");
                return false;
            }

            // Only starts a transfer from the current state; the switch itself happens when that
            // transfer's DoUpdate reports completion.
            return CurState.DoTransfer(nextState);
        }

        internal void SwitchState(FSM.State<T> nextState) {
            CurState.DoLeave(false);
            CurState = nextState;
            CurState.DoEnter();
        }

        public void Update(float dt) {
            if (IsFSMRunning == false) {
                return;
            }

            DoUpdate(dt);
        }

        public void Finish() {
            // Shuts down the current state with isShutdown true. Update then does nothing until
            // Start is called again.
            DoLeave(true);
            CurState = null;
            IsFSMRunning = false;
        }

        internal override void DoEnter() {
            base.DoEnter();

            // Start is the only place that sets CurState before entering; a nested machine entered
            // by its parent arrives with CurState null and searches start conditions.
            if (HasRunningState) {
                CurState.DoEnter();
            }
            else {
                CheckStartState();
            }
        }

        internal override void DoUpdate(float dt) {
            if (HasRunningState) {
                CurState.DoUpdate(dt);
                // Checked after the state's update, so conditions see this update's
                // RunningSeconds.
                CheckNextState();
            }
            else {
                CheckStartState();
            }

            // Then runs this machine's own role as a state: its time and any transfer it has in
            // its parent.
            base.DoUpdate(dt);
        }

        internal override void DoLeave(bool isShutdown) {
            if (HasRunningState) {
                CurState.DoLeave(isShutdown);
                CurState = null;
            }

            base.DoLeave(isShutdown);
        }

        private void CheckStartState() {
            // Enters the first state, in the dictionary's enumeration order, that has no start
            // condition or a satisfied one. If none qualifies, the machine stays idle and retries
            // on the next update.
            foreach (var state in StateDic.Values) {
                var startStateName = state.DoFindStartState();
                if (startStateName != null) {
                    CurState = state;
                    CurState.DoEnter();
                    break;
                }
            }
        }

        private void CheckNextState() {
            var nextStateName = CurState.DoFindNextState();
            // A transfer already running to that state is not started again; any other failed
            // change is logged and retried on the next update while the condition still holds.
            if (nextStateName != null && nextStateName != CurState.CurTransfer?.NextState.Name) {
                ChangeState(nextStateName);
            }
        }

        internal void Log(string message) {
            if (IsLog) {
                Debug.Log(message);
            }
        }

        internal void Warn(string message) {
            if (IsLog) {
                Debug.LogWarning(message);
            }
        }
    }
}
