/*
 * Wraps the SDK's mediation reward video ad behind ABS_RewardVideoAd. The constructor creates one
 * SDK ad object and routes its callbacks here, Load builds a request from the shared config, and
 * Show either plays a ready ad or reports an error to the caller. The Video passed to Show is kept
 * in RewardVideoParam so later callbacks can forward begin, click, finish, skip, close and error
 * events to it. Closing and play errors clear that request and start the next load. IsLoading and
 * LoadTimeStamp decide whether a new load may begin.
 */
namespace RENRINO.Unity.SDK
{
    using static Param.AD;
    using ByteDance.Union;
    using LightGameSDK.Ad;
    using System;
    using System.Collections.Generic;
    using UnityEngine;


    /// <summary>
    /// 激励视频广告
    /// </summary>
    public class OhayooRewardVideoAd : ABS_RewardVideoAd
    {
        /// <summary>
        /// Only these two orientations have SDK values, and Load looks up the configured one here.
        /// </summary>
        private Dictionary<EnumAdOrientation, ORIENTATION> OrientationDic { get; } = new Dictionary<EnumAdOrientation, ORIENTATION>()
        {
            {EnumAdOrientation.Vertical, ORIENTATION.PORTRAIT},
            {EnumAdOrientation.Horizontal, ORIENTATION.LANDSCAPE},
        };

        /// <summary>
        /// Load and Show both check this flag. While it is true, Show reports that an ad is loading
        /// instead of starting another load.
        /// </summary>
        private bool IsLoading { set; get; }
        /// <summary>
        /// True within 30 seconds of the last load start, e.g. a load at second 100 blocks reloads
        /// up to second 130.
        /// </summary>
        private bool IsLoadFrequent => DateTimeOffset.Now.ToUnixTimeSeconds() - this.LoadTimeStamp <= 30;
        /// <summary>
        /// Holds Unix seconds of the last load start and is zero before the first Load, so
        /// IsLoadFrequent starts false because now minus zero is far over 30.
        /// </summary>
        private long LoadTimeStamp { set; get; }
        
        
        private LGAbsRewardVideoAd RewardVideoAd { get; }


        private Video RewardVideoParam { set; get; }

        /// <summary>
        /// The 'as' cast yields null for any other Data type, and Show reads AdPosition from this
        /// value, so Show needs a non-null Video carrying this data type.
        /// </summary>
        private IOhayoo.IVideoAd.IData RewardVideoParamData => this.RewardVideoParam.Data as IOhayoo.IVideoAd.IData;
        
        public override string Uuid { protected set; get; }


        public OhayooRewardVideoAd()
        {
            // The handlers are set once on this single SDK object, and every later ad event
            // arrives through them.
            this.RewardVideoAd = LGSDKAd.MediationAdService.CreateRewardVideoAd();
            this.RewardVideoAd.OnRewardAdLoaded = OnRewardAdLoaded;
            this.RewardVideoAd.OnRewardAdCached = OnRewardAdCached;
            this.RewardVideoAd.OnLoadError = OnRewardLoadError;
            this.RewardVideoAd.OnAdShow_Interaction = OnRewardAdShow;
            this.RewardVideoAd.OnAdShowFail_Interaction = OnRewardAdShowFail;
            this.RewardVideoAd.OnVideoComplete_Interaction = OnRewardAdComplete;
            this.RewardVideoAd.OnRewardAdVerify_Interaction = OnRewardAdVerify;
            this.RewardVideoAd.OnAdClick_Interaction = OnRewardAdClick;
            this.RewardVideoAd.OnAdClose_Interaction = OnRewardAdClose;
            this.RewardVideoAd.OnAdVideoDidSkip = OnRewardAdSkip;
            this.RewardVideoAd.OnVideoError_Interaction = OnRewardAdError;
        }
        
        /// <summary>
        /// Only one load runs at a time; IsLoading is cleared only by the loaded or load-error
        /// callbacks.
        /// </summary>
        public override void Load() 
        {
            if (this.IsLoading) {
                return ;
            }
            
            // Uuid is refreshed before each request so it matches the ad unit id being requested.
            this.UpdateUuid();
            this.IsLoading = true;
            // The timestamp marks the request rather than its completion, so the 30-second window
            // counts from here.
            this.LoadTimeStamp = DateTimeOffset.Now.ToUnixTimeSeconds();
            
            var rewardVideoAdRequest = new LGRewardVideoAdRequestParams();
            rewardVideoAdRequest.expectedImageSize = new LGBaseAdRequestParams.ExpectedImageSize(Screen.currentResolution.width,Screen.currentResolution.height);
            rewardVideoAdRequest.ios_AdId = OhayooConfig.Config.adSetting.ios.rewardVideoAd;
            rewardVideoAdRequest.android_AdId = OhayooConfig.Config.adSetting.android.rewardVideoAd;
            // The user id, reward name and amount are sent empty or zero. This class grants a
            // reward only through isValid in OnRewardAdVerify.
            rewardVideoAdRequest.userID = "";
            // Throws if the configured orientation is not one of the two mapped values.
            rewardVideoAdRequest.videoPlayOrientation = (int)this.OrientationDic[OhayooConfig.Config.adSetting.orientation];
            rewardVideoAdRequest.rewardName = "";
            rewardVideoAdRequest.rewardAmount = 0;
            
            // OnLoad is raised before the SDK call is made.
            this.OnLoad?.Invoke();
            this.RewardVideoAd.LoadRewardAd(rewardVideoAdRequest); 
        }

        /// <summary>
        /// Uuid is the platform's ad unit id; other platforms such as the editor get an empty
        /// string.
        /// </summary>
        private void UpdateUuid() {
            if (Application.platform == RuntimePlatform.IPhonePlayer) {
                this.Uuid = OhayooConfig.Config.adSetting.ios.rewardVideoAd;
            } else if (Application.platform == RuntimePlatform.Android) {
                this.Uuid = OhayooConfig.Config.adSetting.android.rewardVideoAd;
            } else {
                this.Uuid = "";
            }
        }

        /// <summary>
        /// Shows the ad when one is ready. Otherwise the caller gets an error, the request is
        /// dropped, and a new load starts only when none is running and the last one began over 30
        /// seconds ago.
        /// </summary>
        public override void Show(Video param)
        {
            // The request is stored before the ready check so callbacks from the shown ad reach
            // this caller.
            this.RewardVideoParam = param;
            LGShowAdParams lgShowAdParams = new LGShowAdParams()
            {
                CustomRitScenes = this.RewardVideoParamData.AdPosition
            };
            
            if (this.RewardVideoAd.IsReady())
            {
                // 存在可用的激励视频广告
                this.RewardVideoAd.ShowRewardAd(lgShowAdParams);
                return ;
            }

            // The checks run in this order: ready ad, running load, recent load, then reload.
            if (this.IsLoading)
            {
                // 正在加载广告时
                this.RewardVideoParam?.OnError?.Invoke(0, "广告加载中，请稍后");
                this.RewardVideoParam = null;
                return ;
            }

            if (this.IsLoadFrequent)
            {
                // 加载广告过于频繁时
                this.RewardVideoParam?.OnError?.Invoke(0, "广告加载太频繁，请稍后");
                this.RewardVideoParam = null;
                return ;
            }
            
            // 重加载可用的广告
            this.RewardVideoParam?.OnError?.Invoke(0, "重新加载，请稍后");
            this.RewardVideoParam = null;
            // This Load is not skipped because IsLoading was already found false above.
            this.Load();
        }



        // 加载失败回调
        private void OnRewardLoadError(int code, string msg)
        {
            Debug.Log($"广告加载失败:<code:{code}>, <msg:{msg}>");
            this.OnLoadFail?.Invoke(code, msg);
            // The flag is cleared after OnLoadFail runs, so a Load started from inside that
            // handler still returns early.
            this.IsLoading = false;
        }

        //广告的加载完成回调
        public void OnRewardAdLoaded()
        {
            Debug.Log("广告加载完成");
            this.OnLoadSuccess?.Invoke();
            // As with load errors, a Load called from OnLoadSuccess returns early because the flag
            // is still set.
            this.IsLoading = false;
        }

        // 广告的缓存回调
        public void OnRewardAdCached()
        {
            Debug.Log("广告缓存完成");
        }

        // 广告的展示回调
        public void OnRewardAdShow()
        {
            Debug.Log("广告的展示回调");
            this.RewardVideoParam?.OnBegin?.Invoke();
        }

        // 广告展示失败
        public void OnRewardAdShowFail(int code, string msg)
        {
            Debug.Log($"广告展示失败回调:<code:{code}>, <msg:{msg}>");
            // A failed show reports the error but keeps the request and starts no new load.
            this.RewardVideoParam?.OnError?.Invoke(code, msg);
        }

        // 广告播放完成时验证
        public void OnRewardAdVerify(bool isValid, float count, string name)
        {
            Debug.Log($"激励视频播放完毕:<奖励是否有效:{isValid}>,<奖励数量:{count}>,<奖励名称:{name}>");
            if (isValid) {
                // OnFinish is raised only for a valid reward. The count and name are only logged.
                this.RewardVideoParam?.OnFinish?.Invoke();
            }
        }

        // 广告的点击回调
        public void OnRewardAdClick()
        {
            Debug.Log("广告的点击回调");
            this.RewardVideoParam?.OnClick?.Invoke();
        }

        // 广告关闭的回调
        public void OnRewardAdClose()
        {
            Debug.Log("广告关闭的回调");
            this.RewardVideoParam?.OnClose?.Invoke();
            // The request is cleared so that callbacks from the next ad never reach a caller that
            // is already done.
            this.RewardVideoParam = null;
            // Preloads the next ad, but this is skipped when a load is already running.
            this.Load();
        }

        // 视频播放完毕的回调
        public void OnRewardAdComplete()
        {
            Debug.Log("视频播放完毕的回调");
        }

        // 视频播放失败
        public void OnRewardAdError()
        {
            Debug.Log("视频播放失败的回调");
            this.RewardVideoParam?.OnError?.Invoke(0, "视频播放失败");
            // Like closing, a play error ends the request and starts a reload.
            this.RewardVideoParam = null;
            this.Load();
        }

        // 激励视频跳过回调
        public void OnRewardAdSkip()
        {
            Debug.Log("激励视频跳过回调");
            // A skip only forwards the event, and the request stays stored until the close
            // callback.
            this.RewardVideoParam?.OnSkip?.Invoke();
        }
    }
}
