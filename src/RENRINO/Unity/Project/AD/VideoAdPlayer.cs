/*
 * Base for a platform ad backend. Subclasses implement Load, Watch and OnCustomMsg, and raise
 * playback events by invoking the Emit properties, which VideoAd assigns in SetPlayer. AdId and
 * AdData are set before Watch is called, and VideoAd keeps IsFinishAd between begin and finish.
 * Only code in the assembly can set these members; subclasses read them.
 */
using System;

namespace RENRINO.Unity.Project.AD
{
    /// <summary>
    /// 广告播放者
    /// </summary>
    public abstract class VideoAdPlayer
    {
        protected abstract void Load();

        protected abstract void Watch();

        protected abstract void OnCustomMsg(string msg);

        public bool IsOpen { get; set; }

        protected internal int AdId { get; internal set; }

        protected internal object AdData { get; internal set; }

        protected internal Action EmitBeginEvent { get; internal set; }

        protected internal Action EmitClickEvent { get; internal set; }

        protected internal Action EmitSkipEvent { get; internal set; }

        protected internal Action EmitFinishEvent { get; internal set; }

        protected internal Action EmitCloseEvent { get; internal set; }

        protected internal Action<long, string> EmitErrorEvent { get; internal set; }

        protected internal bool IsFinishAd { get; internal set; }

        internal void DoLoad()
        {
            Load();
        }

        internal void DoWatch()
        {
            Watch();
        }

        internal void DoEmitCustomMsg(string msg)
        {
            OnCustomMsg(msg);
        }
    }
}
