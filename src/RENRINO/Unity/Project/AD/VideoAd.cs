/*
 * Mediates between callers and a VideoAdPlayer. SetPlayer wires the player's emit hooks to private
 * callbacks. WatchAd stores the caller's VideoAdData as both parameters and event sink, then hands
 * the id and data to the player. The callbacks track whether the ad finished and forward each
 * event to the stored data. SetPlayer must run before the player raises events, and watch requests
 * less than 300 ms apart are rejected.
 */
using System;

using UnityEngine;

namespace RENRINO.Unity.Project.AD
{
    /// <summary>
    /// 广告
    /// </summary>
    internal class VideoAd
    {
        /// <summary>
        /// 频繁时间
        /// </summary>
        private const int mFrequentTime_ms = 300;
        /// <summary>
        /// 上一次观看的时间戳
        /// </summary>
        private long mLastWatchRewardAdTimeStamp = 0;
        /// <summary>
        /// Replaced on each accepted WatchAd, so callbacks always report to the events of the most
        /// recent request.
        /// </summary>
        private IVideoAdData.IParam mAdParam = null;
        private IVideoAdData.IEvent mAdEvent = null;
        private bool mIsFinishAd = false;
        private VideoAdPlayer Player { get; set; }

        public void SetPlayer(VideoAdPlayer player)
        {
            Player = player;
            if(player != null)
            {
                Player.EmitBeginEvent = OnBegin;
                Player.EmitClickEvent = OnClick;
                Player.EmitSkipEvent = OnSkip;
                Player.EmitFinishEvent = OnFinish;
                Player.EmitCloseEvent = OnClose;
                Player.EmitErrorEvent = OnError;
            }
        }

        public void LoadAd()
        {
            Player?.DoLoad();
        }

        public void WatchAd(VideoAdData data)
        {
            if(CheckIsFrequentWatch())
            {
                Player?.DoEmitCustomMsg("点击广告过于频繁，稍候再试");
                return;
            }
            mAdParam = data;
            mAdEvent = data;
            if(Player != null)
            {
                Player.AdId = mAdParam.AdId;
                Player.AdData = mAdParam.AdData;
                Player.DoWatch();
            }
        }

        /// <summary>
        /// 检测是否太频繁观看 
        /// </summary>
        private bool CheckIsFrequentWatch()
        {
            var curTimeStamp = DateTimeOffset.Now.ToUnixTimeMilliseconds();
            // Example: if the last accepted call was at 1000 ms, a call at 1250 gives 250 < 300
            // and is rejected without updating the stamp, so a call at 1310 passes. The initial 0
            // lets the first call through.
            if(curTimeStamp - mLastWatchRewardAdTimeStamp < mFrequentTime_ms)
                return true;
            mLastWatchRewardAdTimeStamp = curTimeStamp;
            return false;
        }

        #region Callback

        private void OnBegin()
        {
            // Reset on begin so that a close with no later finish reports false to the caller.
            mIsFinishAd = false;
            if(Player != null)
                Player.IsFinishAd = mIsFinishAd;
            mAdEvent?.OnBegin?.Invoke();
        }

        private void OnClick()
        {
            mAdEvent?.OnClick?.Invoke();
        }

        private void OnSkip()
        {
            mAdEvent?.OnSkip?.Invoke();
        }

        private void OnFinish()
        {
            mIsFinishAd = true;
            if(Player != null)
                Player.IsFinishAd = mIsFinishAd;
            mAdEvent?.OnFinish?.Invoke();
        }

        private void OnError(long code, string msg)
        {
            mAdEvent?.OnError?.Invoke(code, msg);
        }

        private void OnClose()
        {
            mAdEvent?.OnClose?.Invoke(mIsFinishAd);
            if(!mIsFinishAd)
                Player?.DoEmitCustomMsg("广告未看完，无法获得奖励");
        }

        #endregion

    }
}
