/*
 * Per-physics-step hook; the framework passes the unscaled fixed timestep.
 */
namespace RENRINO.Unity.FrameWork.LeftCycle {
    public interface IFixedUpdate {
        void FixedUpdate(float dt);
    }
}
