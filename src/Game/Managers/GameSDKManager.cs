/*
 * Picks the SDK configuration whose environment-platform matches the launch setting and creates
 * the SDK with it; the remaining members forward login, user data and typed SDK calls to SDK.
 */
using RENRINO.Core.Promise;
using RENRINO.Unity.Core.ScriptableObject;
using RENRINO.Unity.FrameWork;
using RENRINO.Unity.Project.Report;
using RENRINO.Unity.SDK;
using static RENRINO.Unity.SDK.User;
using UnityEngine;

namespace Game.Managers
{
    public class GameSDKManager:RENRINO.Unity.SDK.SDK
    {
        public static string SDKSettingFilePath => "Assets/Resources/Config/SDKSetting.asset";
        private static ScriptableObjectFace<SDKSetting> Face { get; } = new ScriptableObjectFace<SDKSetting>(SDKSettingFilePath);

        public Promise CreateSDK()
        {
            SDKConfig sdkConfig = null;
            // First match wins; with no match sdkConfig stays null and is still passed on to
            // CreateSDK.
            foreach (var sdkConfigPair in Face.Asset.sdkConfigDic.Values)
            {
                if (sdkConfigPair.EnvironmentPlatform == GameFrameWork.LaunchMgr.EnvironmentPlatform)
                {
                    sdkConfig = sdkConfigPair.SDKConfig;
                    break;
                }
            }
            return CreateSDK(sdkConfig);
        }

        private Promise CreateSDK(SDKConfig config)
        {
            return SDK.CreateSDK(config);
        }
        /// <summary>
        /// new hides the base members of the same name, so these versions apply only when called
        /// through a GameSDKManager reference.
        /// </summary>
        public new Promise<string> Login()
        {
            return SDK.Login();
        }
        public new Promise<Data> UserData()
        {
            return SDK.UserData();
        }
        /// <summary>
        /// The generic overloads run sdkFunc against the SDK interface TSDK; the Func form returns
        /// the promise sdkFunc yields.
        /// </summary>
        public new void Run<TSDK>(System.Action<TSDK> sdkFunc)where TSDK:ISDK
        {
            SDK.Run(sdkFunc);
        }
        public new Promise Run<TSDK>(System.Func<TSDK,Promise> sdkFunc)where TSDK:ISDK
        {
            return SDK.Run(sdkFunc);
        }
    }
}
