// Stand-in for the Ohayoo LightGameSDK ad module: mediation service and reward video ads (SDK not available here).
namespace LightGameSDK
{
    // The game only imports this namespace.
    internal static class NamespacePlaceholder { }
}

namespace LightGameSDK.Ad
{
    using System;
    using ByteDance.Union;

    public static class LGSDKAd
    {
        public static ILGMediationAdService MediationAdService { get; } = new Mediation();

        private sealed class Mediation : ILGMediationAdService
        {
            public LGAbsRewardVideoAd CreateRewardVideoAd() => new LGAbsRewardVideoAd();
        }
    }

    public interface ILGMediationAdService
    {
        LGAbsRewardVideoAd CreateRewardVideoAd();
    }

    /// <summary>A reward video that loads at once and, when shown, plays through synchronously.</summary>
    public class LGAbsRewardVideoAd
    {
        /// <summary>Test hook, set only by a test's own call: the next show is skipped (show, skip, close; no complete/verify). Resets after use.</summary>
        public static bool NextShowSkipped { get; set; }

        public Action OnRewardAdLoaded;
        public Action OnRewardAdCached;
        public Action<int, string> OnLoadError;
        public Action OnAdShow_Interaction;
        public Action<int, string> OnAdShowFail_Interaction;
        public Action OnVideoComplete_Interaction;
        public Action<bool, float, string> OnRewardAdVerify_Interaction;
        /// <summary>
        /// This stub never raises OnLoadError, OnAdClick_Interaction or OnVideoError_Interaction,
        /// while the SDK raises them on load failures, clicks and playback errors.
        /// </summary>
        public Action OnAdClick_Interaction;
        public Action OnAdClose_Interaction;
        public Action OnAdVideoDidSkip;
        public Action OnVideoError_Interaction;

        private LGRewardVideoAdRequestParams mLoaded;

        internal LGAbsRewardVideoAd() { }

        public bool IsReady() => mLoaded != null;

        public void LoadRewardAd(LGRewardVideoAdRequestParams requestParams)
        {
            LGSDKCore.Log($"LoadRewardAd(ios={requestParams?.ios_AdId}, android={requestParams?.android_AdId}, orientation={requestParams?.videoPlayOrientation})");
            mLoaded = requestParams ?? new LGRewardVideoAdRequestParams();
            OnRewardAdLoaded?.Invoke();
            OnRewardAdCached?.Invoke();
        }

        public void ShowRewardAd(LGShowAdParams showAdParams)
        {
            var request = mLoaded;
            var skipped = NextShowSkipped;
            LGSDKCore.Log($"ShowRewardAd({showAdParams?.CustomRitScenes}){(request == null ? " -> not loaded" : skipped ? " -> skipped" : "")}");
            if (request == null) { OnAdShowFail_Interaction?.Invoke(-1, "no reward video ad is loaded"); return; }
            mLoaded = null; // an ad shows once
            NextShowSkipped = false;
            OnAdShow_Interaction?.Invoke();
            if (skipped) OnAdVideoDidSkip?.Invoke();
            else
            {
                OnVideoComplete_Interaction?.Invoke();
                OnRewardAdVerify_Interaction?.Invoke(true, request.rewardAmount, request.rewardName);
            }
            OnAdClose_Interaction?.Invoke();
        }
    }

    public class LGBaseAdRequestParams
    {
        public struct ExpectedImageSize
        {
            public int width;
            public int height;
            public ExpectedImageSize(int width, int height) { this.width = width; this.height = height; }
        }

        public ExpectedImageSize expectedImageSize;
        public string ios_AdId;
        public string android_AdId;
    }

    public class LGRewardVideoAdRequestParams : LGBaseAdRequestParams
    {
        public string userID;
        public int videoPlayOrientation;
        public string rewardName;
        public int rewardAmount;
    }

    public class LGShowAdParams
    {
        public string CustomRitScenes { get; set; }
    }
}
