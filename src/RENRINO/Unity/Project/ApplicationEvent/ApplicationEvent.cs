using RENRINO.Core.Promise;
using System;
using UnityEngine;

namespace RENRINO.Unity.Project.ApplicationEvent
{
    public class ApplicationEvent
    {
        /// <summary>
        /// Optional step run on resume before listeners hear of the show.
        /// </summary>
        public abstract class BeforeShowHandler
        {
            public abstract Promise HandlerBeforeShow();
        }

        private bool mIsPause = false;
        public BeforeShowHandler BeforeShowEventHandler { private get; set; }
        public Action OnHideEvent { get; set; }

        public Action OnShowEvent { get; set; }

        public Action OnQuitEvent { get; set; }

        protected internal async void ApplicationPause(bool isPause)
        {
            Debug.Log("ApplicationPause:" + isPause);
            mIsPause = isPause;
            if (mIsPause)
            {
                OnHideEvent?.Invoke();
            }
            else
            {
                if (BeforeShowEventHandler != null)
                {
                    // Show waits until the preparation promise completes; because the method is
                    // async void, an exception from it is not returned to the caller and
                    // OnShowEvent is then skipped, as it is when the app paused or quit meanwhile.
                    await BeforeShowEventHandler.HandlerBeforeShow();
                }
                if (!mIsPause)
                {
                    OnShowEvent?.Invoke();
                }
            }
        }

        protected internal void ApplicationQuit()
        {
            Debug.Log("ApplicationQuit");
            // Hide is sent on quit only if the game is not already paused, so listeners never get
            // two hides in a row.
            if (!mIsPause)
            {
                OnHideEvent?.Invoke();
            }
            mIsPause = true;
            OnQuitEvent?.Invoke();
        }
    }
}
