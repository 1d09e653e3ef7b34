/*
 * Joins the transfer and start-condition builders into the one interface that AddState returns.
 */
namespace RENRINO.Unity.Project.FSM {
    public partial class FSM {
        public partial class State<T> where T : class {
            public interface IHelper : ITransferContainer, IStartCondition {
            }
        }
    }
}
