/*
 * Timestamp manager the framework creates; it adds nothing to its base class.
 */
using RENRINO.Unity.FrameWork.LeftCycle;

namespace RENRINO.Unity.FrameWork.Manager {
    public class TimeStampMgr : Project.TimeStamp.TimeStamp {
    }
}
