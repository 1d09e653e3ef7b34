/*
 * Hooks the UI system into both framework loops, passing the unscaled frame and fixed deltas to
 * its base Update and FixedUpdate.
 */
using RENRINO.Unity.FrameWork.LeftCycle;

namespace RENRINO.Unity.FrameWork.Manager {
    public class UIMgr : Project.UI.UI, IUpdate, IFixedUpdate {
        void IUpdate.Update(float dt) {
            Update(dt);
        }

        void IFixedUpdate.FixedUpdate(float dt) {
            FixedUpdate(dt);
        }
    }
}
