/*
 * Event dispatcher keyed by any enum value, created once as a framework manager.
 */
using RENRINO.Unity.Project.Event;
using System;

namespace RENRINO.Unity.FrameWork.Manager {
    public class EventMgr : EventDispatcher<Enum> {
    }
}
