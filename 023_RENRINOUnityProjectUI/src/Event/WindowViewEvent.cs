using System;
using RENRINO.Core.Promise;

namespace RENRINO.Unity.Project.UI.Event
{
    /// <summary>
    /// Lifecycle hooks a window can set; those returning Promise are awaited steps, while plain
    /// actions are one-way notifications.
    /// </summary>
    public class WindowViewEvent
    {
        public Func<Promise> DoLoad;
        public Action DoOpen;
        public Func<Promise> DoPreShow;
        public Action DoShow;
        public Action DoPostShow;
        public Action DoRegisterEvent;
        public Action<float> DoUpdate;
        public Action<float> DoFixedUpdate;
        public Action DoUnregisterAction;
        public Action DoPreHide;
        public Action DoHide;
        public Action DoClose;
        public Action DoDestroy;
    }

    /// <summary>
    /// Animation hooks for showing and hiding; DoFixedShowingAction takes no delta and returns
    /// nothing.
    /// </summary>
    public class WindowActionEvent
    {
        public Func<Promise> DoShowAction;
        public Action DoFixedShowingAction;
        public Func<Promise> DoHideAction;
    }
}
