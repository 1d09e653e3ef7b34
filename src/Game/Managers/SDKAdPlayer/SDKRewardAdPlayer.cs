/*
 * Reward video ad player backed by the SDK. When IsOpen is set, Load registers load callbacks and
 * starts a load, and Watch builds a Video parameter whose callbacks relay SDK ad events to the
 * base class's Emit events. When closed, Watch raises begin, finish and close at once, so callers
 * get a completed reward without an ad.
 */
using RENRINO.Unity.Project.AD;
using RENRINO.Unity.SDK;
using static RENRINO.Unity.SDK.Param.AD;

namespace Game.Managers.SDKAdPlayer
{
    public class SDKRewardAdPlayer : VideoAdPlayer
    {
        protected RENRINO.Unity.SDK.ISDK.IVideoAd.IData SDKData { get; set; }

        protected override void Load()
        {
            if (IsOpen)
            {
                // The three load callbacks are assigned before Load() is called, so they are in
                // place when the load reports back.
                GameFrameWork.SDKMgr.Run<RENRINO.Unity.SDK.ISDK.IVideoAd.IPackage>(sdk =>sdk.RewardVideoAd.OnLoad=OnLoadRewardAd);
                GameFrameWork.SDKMgr.Run<RENRINO.Unity.SDK.ISDK.IVideoAd.IPackage>(sdk =>sdk.RewardVideoAd.OnLoadSuccess=OnLoadRewardAdSuccess);
                GameFrameWork.SDKMgr.Run<RENRINO.Unity.SDK.ISDK.IVideoAd.IPackage>(sdk =>sdk.RewardVideoAd.OnLoadFail=OnLoadRewardAdFail);
                GameFrameWork.SDKMgr.Run<RENRINO.Unity.SDK.ISDK.IVideoAd.IPackage>(sdk =>sdk.RewardVideoAd.Load());
            }
        }

        protected override void Watch()
        {
            if (IsOpen)
            {
                // SDKData is stored before the parameter is built because GetSDKRewardADParam
                // reads it.
                SDKData = GetSDKRewardAdParamData();
                Video rewardADParam = GetSDKRewardADParam();
                GameFrameWork.SDKMgr.Run<RENRINO.Unity.SDK.ISDK.IVideoAd.IPackage>(sdk => sdk.RewardVideoAd.Show(rewardADParam));
            }
            else
            {
                // Raised in the order of a watched ad: begin, then finish, then close; click, skip
                // and error are not raised on this path.
                OnBeginRewardAd();
                OnFinishRewardAd();
                OnCloseRewardAd();
            }
        }

        private Video GetSDKRewardADParam()
        {
            Video rewardADParam = new Video()
            {
                Data = SDKData,
                OnBegin = OnBeginRewardAd,
                OnClick = OnClickRewardAd,
                OnSkip = OnSkipRewardAd,
                OnFinish = OnFinishRewardAd,
                OnClose = OnCloseRewardAd,
                OnError = OnErrorRewardAd,
            };
            return rewardADParam;
        }

        /// <summary>
        /// Virtual so subclasses can supply different ad data; the default leaves AdPosition and
        /// AdPositionType unset.
        /// </summary>
        protected virtual RENRINO.Unity.SDK.ISDK.IVideoAd.IData GetSDKRewardAdParamData()
        {
            return new RewardAdSDKData();
        }

        /// <summary>
        /// Implements both the generic and the Ohayoo video ad data interfaces, so one object
        /// satisfies either.
        /// </summary>
        private class RewardAdSDKData :
            RENRINO.Unity.SDK.ISDK.IVideoAd.IData,
            IOhayoo.IVideoAd.IData
        {
            public string AdPosition { get; set; }
            public string AdPositionType { get; set; }
        }

        /// <summary>
        /// The load handlers are empty, so load success or failure is not passed on to listeners.
        /// </summary>
        private void OnLoadRewardAd()
        {
        }
        private void OnLoadRewardAdSuccess()
        {
        }
        private void OnLoadRewardAdFail(int code, string msg)
        {
        }

        private void OnBeginRewardAd()
        {
            EmitBeginEvent.Invoke();
        }

        private void OnClickRewardAd()
        {
            EmitClickEvent.Invoke();
        }

        private void OnSkipRewardAd()
        {
            EmitSkipEvent.Invoke();
        }

        private void OnFinishRewardAd()
        {
            EmitFinishEvent.Invoke();
        }

        private void OnCloseRewardAd()
        {
            EmitCloseEvent.Invoke();
        }

        /// <summary>
        /// The error code and message pass through unchanged.
        /// </summary>
        private void OnErrorRewardAd(long code, string msg)
        {
            EmitErrorEvent.Invoke(code, msg);
        }

        protected override void OnCustomMsg(string msg)
        {
            // Logs a custom message received from the ad system.
            UnityEngine.Debug.Log($"接收自定义消息{msg}");
        }
    }
}
