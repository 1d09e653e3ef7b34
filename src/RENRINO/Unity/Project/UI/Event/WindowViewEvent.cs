/*
 * Holds optional callbacks that a window view can supply, one for each stage of its life and for
 * its show and hide actions. The Promise-returning hooks let the caller wait until loading,
 * pre-show work and show or hide actions finish, while the float hooks receive one value on each
 * call.
 */
using System;
using RENRINO.Core.Promise;

namespace RENRINO.Unity.Project.UI.Event
{
    public class WindowViewEvent
    {
        public Func<Promise> DoLoad;
        public System.Action DoOpen;
        public Func<Promise> DoPreShow;
        public System.Action DoShow;
        public System.Action DoPostShow;
        public System.Action DoRegisterEvent;
        public Action<float> DoUpdate;
        public Action<float> DoFixedUpdate;
        public System.Action DoUnregisterEvent;
        public System.Action DoPreHide;
        public System.Action DoHide;
        public System.Action DoClose;
        public System.Action DoDestroy;
    }

    public class WindowActionEvent
    {
        public Func<Promise> DoShowAction;
        public System.Action DoFixedShowingAction;
        public Func<Promise> DoHideAction;
    }
}
