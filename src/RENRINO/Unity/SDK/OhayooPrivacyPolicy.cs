/*
 * Connects the SDK's privacy-setting and age-level windows to callbacks supplied per call. The
 * constructor subscribes once to each service's OnShow and OnClose events. Each Open method stores
 * the caller's pair of callbacks and then opens its window, and the event handlers invoke whatever
 * pair is stored. A pair stays stored after its window closes, so later events from that service
 * run it again until the next Open call replaces it. The remaining methods pass straight through
 * to DevKitBaseService.
 */
namespace RENRINO.Unity.SDK
{
    using ByteDance.Union;
    using ByteDance.Union.AgeLevel;
    using ByteDance.Union.PersonalPrivacySetting;
    using System;


    public class OhayooPrivacyPolicy : ABS_PrivacyPolicy, IOhayoo.IPrivacyPolicy
    {
        // 监听隐私政策的窗口打开关闭
        private Action mOnShowPrivacySetting;
        /// <summary>
        /// Each window has one slot per event, so a second Open call overwrites the previous
        /// caller's callbacks.
        /// </summary>
        private Action mOnClosePrivacySetting;

        // 监听年龄分级小窗打开关闭
        private Action mOnShowAgeTip;
        private Action mOnCloseAgeTip;



        /// <summary>
        /// The handlers are attached here rather than in the Open methods, so repeated Open calls
        /// never stack extra subscriptions.
        /// </summary>
        public OhayooPrivacyPolicy()
        {
            //监听隐私政策
            Singeton<LGPersonalPrivacySettingService>.Instance.OnClose += this.OnClosePrivacySetting;
            Singeton<LGPersonalPrivacySettingService>.Instance.OnShow += this.OnShowPrivacySetting;

            //监听年龄分级小窗
            Singeton<LGAgeLevelService>.Instance.OnClose += this.OnCloseAgeTip;
            Singeton<LGAgeLevelService>.Instance.OnShow += this.OnShowAgeTip;
        }
        
        
        
        /// <summary>
        /// The null-conditional invoke means events raised before any Open call are ignored.
        /// </summary>
        void OnShowPrivacySetting() {
            this.mOnShowPrivacySetting?.Invoke();
        }

        void OnClosePrivacySetting() {
            this.mOnClosePrivacySetting?.Invoke();
        }

        void OnShowAgeTip() {
            this.mOnShowAgeTip?.Invoke();
        }

        void OnCloseAgeTip() {
            this.mOnCloseAgeTip?.Invoke();
        }

        
        
        /// <summary>
        /// 打开年龄提示窗口
        /// </summary>
        /// <param name="onShow">拉起用户年龄小窗回调</param>
        /// <param name="onClose">关闭用户年龄小窗回调</param>
        public void OpenAgeTip(Action onShow, Action onClose)
        {
            // The callbacks are stored before the window opens, so an OnShow raised during
            // OpenAgeTip still reaches them.
            this.mOnShowAgeTip = onShow;
            this.mOnCloseAgeTip = onClose;
            
            Singeton<LGAgeLevelService>.Instance.OpenAgeTip();
        }
        
        /// <summary>
        /// 拉起隐私政策窗
        /// </summary>
        /// <param name="onShow">拉起隐私政策窗回调</param>
        /// <param name="onClose">关闭隐私政策窗回调</param>
        public void OpenPrivacyPolicySetting(Action onShow, Action onClose)
        {
            // The same ordering as OpenAgeTip: the callbacks are in place before the settings
            // window opens and can raise OnShow.
            this.mOnShowPrivacySetting = onShow;
            this.mOnClosePrivacySetting = onClose;
            
            Singeton<LGPersonalPrivacySettingService>.Instance.OpenPersonalPrivacySettingsWindow();
        }
        
        /// <summary>
        /// [可选接口]获取年龄分级文案
        /// </summary>
        /// <returns>不同年龄阶段对应的年龄分级文案</returns>
        public string FetchAgeLimitTips() {
            // Passes the call straight to the dev-kit service.
            return LGSDKDevKit.DevKitBaseService.FetchAgeLimitTips();
        }

        /// <summary>
        /// [可选接口]拉起用户协议的网页
        /// </summary>
        public void OpenUserProtocol() {
            LGSDKDevKit.DevKitBaseService.OpenUserProtocol();
        }

        /// <summary>
        /// [可选接口]拉起隐私协议的网页
        /// </summary>
        public void OpenPrivacyProtocol() {
            LGSDKDevKit.DevKitBaseService.OpenPrivacyProtocol();
        }

        /// <summary>
        /// [可选接口]拉起资费及退款规则协议的网页
        /// </summary>
        public void OpenIdentifyProtocol() {
            LGSDKDevKit.DevKitBaseService.OpenIdentifyProtocol();
        }
    }
}
