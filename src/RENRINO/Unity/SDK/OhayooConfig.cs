/*
 * Serializable settings: ad unit ids for each platform plus the ad orientation, and report header
 * settings shared and per platform. Config fetches the instance through SDKConfig.GetConfig.
 * DeviceId is a runtime value, and as an auto-property it is not stored by Unity's serializer.
 */
namespace RENRINO.Unity.SDK
{
    using System;
    using UnityEngine;


    [Serializable]
    public class OhayooConfig : SDKConfig
    {
        [Serializable]
        public struct AD
        {
            [Serializable]
            public struct UnitId {
                public string rewardVideoAd;
                public string fullScreenVideoAd;
                public string interstitialAd;
                public string splashAd;
                public string bannerAd;
            }

            /// <summary>
            /// iOS and Android each carry their own full set of unit id strings.
            /// </summary>
            public UnitId ios;
            public UnitId android;
            public EnumAdOrientation orientation;
        }


        [Serializable]
        public struct Report {
            [Serializable]
            public struct CommonHeader {
                public bool deviceId;
            }

            [Serializable]
            public struct PlatformCommonHeader {
                public string appId;
                public string os;
                public bool channel;
            }

            public CommonHeader commonHeader;
            /// <summary>
            /// The common header is shared across platforms, while the app id, os and channel
            /// settings are kept separately for Android and iOS.
            /// </summary>
            public PlatformCommonHeader androidCommonHeader;
            public PlatformCommonHeader iosCommonHeader;
        }


        public static OhayooConfig Config => SDKConfig.GetConfig<OhayooConfig>();
        
        public AD adSetting;

        public Report reportSetting;


        public string DeviceId { private set; get; }
        
        
        /// <summary>
        /// DeviceId has a private setter, so this method is its only writer in the class.
        /// OhayooInit calls it from its init success callback.
        /// </summary>
        public void SetDeviceId(string deviceId) {
            this.DeviceId = deviceId;
        }
    }
}
