/*
 * Unity component, one per GameObject, that exposes a window's show, fixed-showing and hide steps
 * as delegates on a lazily created event object, each bound to a virtual method whose base version
 * finishes at once.
 */
using System;
using RENRINO.Core.Promise;
using RENRINO.Unity.Project.UI.Event;
using RENRINO.Unity.Project.UI.View;
using UnityEngine;

namespace RENRINO.Unity.Project.UI.Action
{
    [DisallowMultipleComponent]
    public class WindowActionClip : MonoBehaviour
    {
        internal bool IsPlaying { get; private set; }

        internal WindowActionEvent mEvent = null;

        internal WindowActionEvent Event
        {
            get
            {
                // Created once on first read; the delegates call the overrides of the actual
                // subclass, and later reads reuse the same object.
                if (mEvent == null)
                {
                    mEvent = new WindowActionEvent();
                    mEvent.DoShowAction = PlayShowAction;
                    mEvent.DoFixedShowingAction = FixedShowingAction;
                    mEvent.DoHideAction = PlayHideAction;
                }

                return mEvent;
            }
        }

        protected internal WindowView View { get; internal set; }

        protected virtual Promise PlayShowAction()
        {
            return Promise.Resolve();
        }

        protected virtual void FixedShowingAction()
        {
            
        }

        protected virtual Promise PlayHideAction()
        {
            return Promise.Resolve();
        }
    }
}
