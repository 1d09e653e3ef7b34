/*
 * Called once from the framework behaviour's Awake, right after the managers are created.
 */
namespace RENRINO.Unity.FrameWork.LeftCycle {
    public interface IInit {
        void Init();
    }
}
