/*
 * Carries one watch request: the ad id and optional payload are fixed at construction, and the
 * callbacks are settable. Callbacks left null are skipped, since VideoAd invokes each with a null
 * check.
 */
using System;

namespace RENRINO.Unity.Project.AD
{
    public class VideoAdData :
        IVideoAdData.IParam,
        IVideoAdData.IEvent
    {
        public int AdId { get; }
        public object AdData { get; }
        public Action OnBegin { get; set; }
        public Action OnFinish { get; set; }
        public Action<bool> OnClose { get; set; }
        public Action<long, string> OnError { get; set; }
        public Action OnClick { get; set; }
        public Action OnSkip { get; set; }

        public VideoAdData(int adId, object data = null)
        {
            this.AdId = adId;
            this.AdData = data;
        }
    }
}
