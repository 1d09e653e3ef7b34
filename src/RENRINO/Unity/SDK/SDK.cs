/*
 * Holds one process-wide SDK instance behind static calls. CreateSDK builds it from the config
 * through the assembly loader, stores the config through SDKConfig's private ImportConfig, then
 * returns the package's Init promise if there is one. Login, UserData and Run all read that
 * instance, so CreateSDK must come first. Run forwards a call only when the instance implements
 * the requested interface, and it logs errors rather than rethrowing them.
 */
using RENRINO.Core.Assembly;
using RENRINO.Core.Promise;
using System;
using System.Reflection;
using UnityEngine;

namespace RENRINO.Unity.SDK
{
    public class SDK
    {
        private static ISDK mSdk;
        /// <summary>
        /// Resolved on each access; it is null when no SDK is set or the SDK lacks the init package
        /// interface.
        /// </summary>
        private static ISDK.IInit mInit => (mSdk as ISDK.IInit.IPackage)?.Init;
        private static ISDK.ILogin mLogin => (mSdk as ISDK.ILogin.IPackage)?.Login;

        public string DeviceID => mSdk?.DeviceID ?? "";

        /// <summary>
        /// 初始化SDK
        /// </summary>
        /// <returns></returns>
        public static Promise CreateSDK(SDKConfig config)
        {
            if (config == null)
            {
                Debug.LogWarning($"没有SDK的配置, 直接默认无sdk脚本运行");
                return Promise.Resolve();
            }
            mSdk = RENRINO.Core.Assembly.Assembly.CreateInstance<ISDK>(config);
            // ImportConfig is private, so reflection reaches it; it runs before Init so the config
            // is already stored when Init starts.
            var method = typeof(SDKConfig).GetMethod("ImportConfig", BindingFlags.NonPublic | BindingFlags.Static);
            method.Invoke(null, new object[] { config });
            return mInit?.Init() ?? Promise.Resolve();
        }

        /// <summary>
        /// 登入授权
        /// </summary>
        /// <returns>返回code值</returns>
        public static Promise<string> Login()
        {
            // Returns null rather than a resolved promise when there is no SDK or no login
            // package.
            return mLogin?.Login();
        }

        /// <summary>
        /// 获取用户数据
        /// </summary>
        /// <returns></returns>
        public static Promise<User.Data> UserData()
        {
            return mLogin?.UserData();
        }

        public static void Run<TSDK>(Action<TSDK> sdkFunc) where TSDK : ISDK
        {
            if (mSdk is TSDK sdk)
            {
                try
                {
                    sdkFunc(sdk);
                }
                catch (Exception e)
                {
                    Debug.LogError($"<{sdk.GetType()}>抛出错误:{e}");
                }
            }
            else if (mSdk == null)
            {
                Debug.LogWarning($"目前无sdk");
            }
            else
            {
                Debug.LogWarning($"目前初始化的sdk是{mSdk.GetType()}, 不会调用{typeof(TSDK)}相关方法");
            }
        }

        public static Promise Run<TSDK>(Func<TSDK, Promise> sdkFunc) where TSDK : ISDK
        {
            if (mSdk is TSDK targetSDK)
            {
                return sdkFunc(targetSDK).Catch(e => Debug.LogError($"<{targetSDK.GetType()}>抛出错误:{e}"));
            }
            else
            {
                Debug.LogWarning($"目前初始化的sdk是{mSdk?.GetType()}, 不会调用{typeof(TSDK)}相关方法");
                return Promise.Resolve();
            }
        }
    }
}
