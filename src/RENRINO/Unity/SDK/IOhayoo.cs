/*
 * Extends the base SDK interface across partial declarations. A nested privacy-policy interface
 * adds age-tip and privacy-setting screens that take show and close callbacks, age-limit text, and
 * three protocol openers. A nested video ad data interface adds position and position-type
 * strings.
 */
using System;

namespace RENRINO.Unity.SDK
{

    public partial interface IOhayoo : ISDK
    {

    }
    public partial interface IOhayoo : ISDK
    {
        public partial interface IPrivacyPolicy : ISDK.IPrivacyPolicy
        {
            void OpenAgeTip(Action onShow, Action onClose);
            void OpenPrivacyPolicySetting(Action onShow, Action onClose);

            string FetchAgeLimitTips();

            void OpenUserProtocol();
            void OpenPrivacyProtocol();
            void OpenIdentifyProtocol();
        }

    }
    public partial interface IOhayoo : ISDK
    {
        public partial interface IVideoAd : ISDK.IVideoAd
        {
            public partial interface IData : ISDK.IVideoAd.IData
            {
                string AdPosition { get; set; }
                string AdPositionType { get; set; }
            }

        }
    }

}
