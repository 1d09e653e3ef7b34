/*
 * Builds a state's outgoing transfers and optional start condition, and answers the machine's
 * questions about them. The machine hands this helper out as IHelper so callers can chain
 * SetStartCondition, then AddTransfer, then AddCondition. At run time the machine asks
 * FindStartState while idle and FindNextState while the state runs, and DoTransfer fetches the
 * chosen transfer through FindTransfer. Transfers are keyed by the target state's name, which is
 * resolved to a state only when a change happens.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RENRINO.Unity.Project.FSM {
    public partial class FSM {
        public partial class State<T> where T : class {
            internal sealed class Helper : IHelper {
                private State<T> State { get; set; }
                private Dictionary<string, Transfer<T>> TransferDic { get; } = new Dictionary<string, Transfer<T>>();
                /// <summary>
                /// 状态开始条件
                /// </summary>
                private Condition StartCondition { get; set; } = null;

                public Helper(State<T> state) {
                    State = state;
                }

                public Transfer<T>.IConditionContainer AddTransfer(string toNextStateName) {
                    return AddTransfer<Transfer<T>>(toNextStateName, new Transfer<T>());
                }

                public Transfer<T>.IConditionContainer AddTransfer<TTransfer>(string toNextStateName) where TTransfer : Transfer<T>, new() {
                    return AddTransfer(toNextStateName, new TTransfer());
                }

                public Transfer<T>.IConditionContainer AddTransfer<TTransfer>(string toNextStateName, TTransfer transfer) where TTransfer : Transfer<T> {
                    // A second transfer to the same target is logged and dropped. The caller gets
                    // the existing transfer's condition container, so any conditions it adds join
                    // the first transfer.
                    if (TransferDic.TryGetValue(toNextStateName, out Transfer<T> oldTransfer)) {
                        Debug.LogError($"状态机<{State.FSM.Name}>的状态<{State.Name}>重复添加到<{toNextStateName}>过度");
                        return oldTransfer.TransferHelper;
                    }

                    // Binding the owning state lets the transfer reach FSM, Data and that state's
                    // RunningSeconds when its conditions are checked.
                    transfer.CurState = State;
                    TransferDic.Add(toNextStateName, transfer);
                    return transfer.TransferHelper;
                }

                public ITransferContainer SetStartCondition(Func<Data, bool> condition) {
                    return SetStartCondition(new Condition(condition));
                }

                public ITransferContainer SetStartCondition(string dataKey, Func<object, bool> condition) {
                    return SetStartCondition(new Condition(dataKey, condition));
                }

                public ITransferContainer SetStartCondition<TCondition>() where TCondition : Condition, new() {
                    return SetStartCondition(new TCondition());
                }

                /// <summary>
                /// Replaces any earlier start condition, and returns this helper narrowed to
                /// ITransferContainer so the builder chain continues with transfers.
                /// </summary>
                public ITransferContainer SetStartCondition<TCondition>(TCondition condition) where TCondition : Condition {
                    StartCondition = condition;
                    return this;
                }

                public Transfer<T> FindTransfer(string toNextStateName) {
                    if (TransferDic.TryGetValue(toNextStateName, out Transfer<T> transfer) == false) {
                        Debug.LogError($"状态机<{State.FSM.Name}>没有从<{State.Name}> -> <{toNextStateName}>的过度");
                        return null;
                    }

                    return transfer;
                }

                public string FindStartState() {
                    // A state without a start condition is always eligible. The condition sees 0
                    // running seconds because the state has not been entered yet.
                    if (StartCondition == null || StartCondition.IsComplete(0f, State.Data)) {
                        return State.Name;
                    }

                    return null;
                }

                public string FindNextState() {
                    // Returns the first transfer, in the dictionary's enumeration order, whose
                    // conditions all hold. A transfer with no conditions never qualifies here and
                    // can only be taken through ChangeState.
                    foreach (var kvp in TransferDic) {
                        if (kvp.Value.CheckCanTransfer()) {
                            return kvp.Key;
                        }
                    }

                    return null;
                }
            }

            public interface ITransferContainer {
                Transfer<T>.IConditionContainer AddTransfer(string toNextStateName);

                Transfer<T>.IConditionContainer AddTransfer<TTransfer>(string toNextStateName) where TTransfer : Transfer<T>, new();

                Transfer<T>.IConditionContainer AddTransfer<TTransfer>(string toNextStateName, TTransfer transfer) where TTransfer : Transfer<T>;
            }

            public interface IStartCondition {
                ITransferContainer SetStartCondition(Func<Data, bool> condition);

                ITransferContainer SetStartCondition(string dataKey, Func<object, bool> condition);

                ITransferContainer SetStartCondition<TCondition>() where TCondition : Condition, new();

                ITransferContainer SetStartCondition<TCondition>(TCondition condition) where TCondition : Condition;
            }
        }
    }
}
