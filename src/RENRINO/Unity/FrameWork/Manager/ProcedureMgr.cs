/*
 * Registers the procedure system for per-frame ticks by routing the framework's unscaled frame
 * delta into its base Update.
 */
using RENRINO.Unity.FrameWork.LeftCycle;
using RENRINO.Unity.Project.Procedure;

namespace RENRINO.Unity.FrameWork.Manager {
    public class ProcedureMgr : Procedure, IUpdate {
        void IUpdate.Update(float dt) {
            Update(dt);
        }
    }
}
