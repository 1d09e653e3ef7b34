/*
 * Exposes one reward video ad, bound at construction to the player a subclass supplies.
 */
namespace RENRINO.Unity.Project.AD
{
    /// <summary>
    /// 广告
    /// </summary>
    public class Ad
    {
        private VideoAd RewardAd { get; } = new VideoAd();

        /// <summary>
        /// This is read from the base constructor, so an override runs before any subclass
        /// constructor body and must not rely on fields that body sets.
        /// </summary>
        protected virtual VideoAdPlayer RewardAdPlayer => null;

        public Ad()
        {
            if(RewardAdPlayer == null)
                UnityEngine.Debug.LogWarning("没有设置激励视频播放者");
            RewardAd.SetPlayer(RewardAdPlayer);
        }

        /// <summary>
        /// 加载广告
        /// </summary>
        public void LoadRewardAd()
        {
            RewardAd.LoadAd();
        }

        /// <summary>
        /// 观看广告
        /// </summary>
        public void WatchRewardAd(VideoAdData data)
        {
            RewardAd.WatchAd(data);
        }
    }
}
