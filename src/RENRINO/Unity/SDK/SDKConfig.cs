/*
 * Base class for serializable SDK configs. SDK.CreateSDK stores the active config statically, and
 * subclasses read it typed through GetConfig, which logs and returns null on a type mismatch or
 * when nothing is stored.
 */
using RENRINO.Core.Assembly;
using System;
using UnityEngine;

namespace RENRINO.Unity.SDK
{
    [Serializable]
    public class SDKConfig : AssemblyClassLoadData
    {
        private static SDKConfig sConfig;

        private static void ImportConfig(SDKConfig config)
        {
            sConfig = config;
        }

        protected static TConfig GetConfig<TConfig>() where TConfig : SDKConfig
        {
            if (sConfig is TConfig config)
                return config;
            else
                Debug.LogError($"获取SDKConfig无法转换为<{typeof(TConfig)}>");

            return default;
        }
    }
}
