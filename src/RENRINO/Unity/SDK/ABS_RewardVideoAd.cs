/*
 * Default rewarded-video ad: Load fires OnLoad then OnLoadSuccess synchronously, and Show fires
 * the parameter's OnBegin, OnFinish and OnClose in that order.
 */
using System;

namespace RENRINO.Unity.SDK
{
    public abstract class ABS_RewardVideoAd : ISDK.IVideoAd
    {
        /// <summary>
        /// 异步回调广告的唯一ID,用于匹配
        /// </summary>
        public abstract string Uuid { get; protected set; }

        /// <summary>
        /// Public setters let callers register handlers, while protected getters let only
        /// subclasses invoke them.
        /// </summary>
        public Action OnLoad { protected get; set; }
        public Action OnLoadSuccess { protected get; set; }
        public Action<int, string> OnLoadFail { protected get; set; }

        public virtual void Load()
        {
            UnityEngine.Debug.LogWarning("模拟加载广告");
            OnLoad?.Invoke();
            OnLoadSuccess?.Invoke();
        }

        public virtual void Show(Param.AD.Video param)
        {
            UnityEngine.Debug.LogWarning("模拟显示广告");

            param.OnBegin?.Invoke();
            param.OnFinish?.Invoke();
            param.OnClose?.Invoke();
        }
    }
}
