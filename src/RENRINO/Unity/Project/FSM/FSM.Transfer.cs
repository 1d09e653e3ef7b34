/*
 * Collects the conditions that gate one transfer and evaluates them together. Each AddCondition
 * overload wraps its argument in a Condition and enqueues it. CheckConditionComplete passes every
 * condition the source state's RunningSeconds and the shared Data, and needs all of them to hold.
 */
using System;
using System.Collections.Generic;

namespace RENRINO.Unity.Project.FSM {
    public partial class FSM {
        public partial class Transfer<T> where T : class {

            internal sealed class Helper : IHelper {
                private Transfer<T> Transfer { get; set; }

                public bool HasCondition {
                    get => ConditionQueue.Count > 0;
                }

                /// <summary>
                /// Used only as an insertion-ordered list. Nothing is dequeued, so conditions
                /// persist across every entry into the state.
                /// </summary>
                private Queue<Condition> ConditionQueue { get; } = new Queue<Condition>();

                public Helper(Transfer<T> transfer) {
                    Transfer = transfer;
                }

                /// <summary>
                /// Example: AddCondition(2f) with updates of 0.5 seconds is met on the fourth
                /// update of the source state, when RunningSeconds reaches 2.
                /// </summary>
                public void AddCondition(float limitRunningSeconds) {
                    AddCondition(new Condition(limitRunningSeconds));
                }

                public void AddCondition(Func<Data, bool> condition) {
                    AddCondition(new Condition(condition));
                }

                public void AddCondition(string dataKey, Func<object, bool> condition) {
                    AddCondition(new Condition(dataKey, condition));
                }

                public void AddCondition(Func<float, Data, bool> condition) {
                    AddCondition(new Condition(condition));
                }

                public void AddCondition(string dataKey, Func<float, object, bool> condition) {
                    AddCondition(new Condition(dataKey, condition));
                }

                public void AddCondition<TCondition>() where TCondition : Condition, new() {
                    AddCondition(new TCondition());
                }

                public void AddCondition<TCondition>(TCondition condition) where TCondition : Condition {
                    ConditionQueue.Enqueue(condition);
                }

                public bool CheckConditionComplete() {
                    // An empty set counts as not complete rather than vacuously true.
                    if (HasCondition == false) {
                        return false;
                    }

                    // Conditions are ANDed and checked in insertion order, stopping at the first
                    // that fails.
                    foreach (var condition in ConditionQueue) {
                        if (condition.IsComplete(Transfer.CurState.RunningSeconds, Transfer.Data) == false) {
                            return false;
                        }
                    }

                    return true;
                }
            }

            /// <summary>
            /// Returned by AddTransfer. Its methods return void, so adding conditions ends the
            /// builder chain for that transfer.
            /// </summary>
            public interface IConditionContainer {
                void AddCondition(float limitRunningSeconds);

                void AddCondition(Func<Data, bool> condition);

                void AddCondition(string dataKey, Func<object, bool> condition);

                void AddCondition(Func<float, Data, bool> condition);

                void AddCondition(string dataKey, Func<float, object, bool> condition);

                void AddCondition<TCondition>() where TCondition : Condition, new();

                void AddCondition<TCondition>(TCondition condition) where TCondition : Condition;
            }
        }
    }
}
