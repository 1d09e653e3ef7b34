/*
 * Per-frame hook; the framework passes unscaled frame time, so timeScale 0 doesn't stop it.
 */
namespace RENRINO.Unity.FrameWork.LeftCycle {
    public interface IUpdate {
        void Update(float dt);
    }
}
