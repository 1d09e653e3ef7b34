/*
 * Holds the arguments a rewarded-video Show receives: optional platform data plus lifecycle
 * callbacks. The default Show calls its callbacks null-conditionally and skips any that are left
 * null.
 */
namespace RENRINO.Unity.SDK
{
    using System;
    using RENRINO.Unity.SDK;

    public class Param
    {
        public class AD
        {
            public class Video
            {
                public ISDK.IVideoAd.IData Data { get; set; }
                public Action OnBegin { get; set; }
                public Action OnFinish { get; set; }
                public Action OnClose { get; set; }
                public Action<long, string> OnError { get; set; }
                public Action OnClick { get; set; }
                public Action OnSkip { get; set; }
            }
        }
    }
}
