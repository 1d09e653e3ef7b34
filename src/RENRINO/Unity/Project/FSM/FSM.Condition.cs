/*
 * Wraps a test over a state's running seconds and the shared Data into one predicate, so start and
 * transfer checks all call IsComplete the same way. Each internal constructor adapts a different
 * delegate shape into that predicate.
 */
using System;

namespace RENRINO.Unity.Project.FSM {
    public partial class FSM {
        public class Condition {
            /// <summary>
            /// 判断数据条件
            /// </summary>
            private Func<float, Data, bool> CheckDataCondition { get; }

            /// <summary>
            /// Leaves the predicate null, so IsComplete stays false unless a subclass overrides it.
            /// </summary>
            public Condition() {
            }

            internal Condition(Func<Data, bool> condition) {
                CheckDataCondition = (runningSeconds, data) => condition(data);
            }

            internal Condition(string dataKey, Func<object, bool> condition) {
                // The key is looked up at each check, so a missing key passes null to the
                // callback.
                CheckDataCondition = (runningSeconds, data) => condition(data.GetData(dataKey));
            }

            internal Condition(Func<float, Data, bool> condition) {
                CheckDataCondition = condition;
            }

            internal Condition(string dataKey, Func<float, object, bool> condition) {
                CheckDataCondition = (runningSeconds, data) => condition(runningSeconds, data.GetData(dataKey));
            }

            internal Condition(float limitRunningSeconds) {
                // Example: a limit of 1.5 completes once accumulated seconds reach 1.5, including
                // exactly 1.5.
                CheckDataCondition = (runningSeconds, data) => runningSeconds >= limitRunningSeconds;
            }

            public virtual bool IsComplete(float runningSeconds, Data data) {
                return CheckDataCondition != null && CheckDataCondition(runningSeconds, data);
            }
        }
    }
}
