/*
 * Names the condition builder as the transfer's helper interface.
 */
namespace RENRINO.Unity.Project.FSM {
    public partial class FSM {
        public partial class Transfer<T> where T : class {
            public interface IHelper : IConditionContainer {
            }
        }
    }
}
