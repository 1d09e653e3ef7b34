/*
 * Coroutine manager the framework creates; all its behaviour comes from the base class.
 */
using RENRINO.Unity.FrameWork.LeftCycle;

namespace RENRINO.Unity.FrameWork.Manager {
    public class CoroutineMgr : Project.Coroutine.Coroutine {
    }
}
