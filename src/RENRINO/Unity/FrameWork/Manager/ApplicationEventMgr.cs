/*
 * Exposes the base pause and quit handlers as internal methods, which the framework behaviour
 * calls from Unity's pause and quit callbacks.
 */
namespace RENRINO.Unity.FrameWork.Manager {
    public class ApplicationEventMgr : Project.ApplicationEvent.ApplicationEvent {
        internal async void ApplicationPause(bool isPause) {
            base.ApplicationPause(isPause);
        }

        internal async void ApplicationQuit() {
            base.ApplicationQuit();
        }
    }
}
