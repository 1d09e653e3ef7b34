/*
 * Lifecycle hook the framework calls when its behaviour object is destroyed.
 */
namespace RENRINO.Unity.FrameWork.LeftCycle {
    public interface IDispose {
        void Dispose();
    }
}
