/*
 * Holds per-SDK configs for the inspector. Each Config instance registers itself in a static
 * dictionary keyed by its concrete type when constructed, replacing any earlier entry, and
 * OnEnable points the public sdkConfigDic at that static dictionary so GameSDKManager can search
 * it.
 */
using System;
using System.Collections.Generic;
using RENRINO.Unity.SDK;
using Unity.VisualScripting;
using UnityEngine;

namespace Game.Managers
{
    public class SDKSetting : UnityEngine.ScriptableObject
    {
        public interface IConfig
        {
            EnvironmentPlatform EnvironmentPlatform { get; }
            SDKConfig SDKConfig { get; }
        }
        [Serializable]
        private class Config<TSDKConfig>:IConfig where TSDKConfig:SDKConfig
        {
            public EnvironmentPlatform EnvironmentPlatform => environmentPlatform;

            public SDKConfig SDKConfig => sdkConfig;

            public Config()
            {
                // Dictionary.Add throws on a duplicate key, so removing first lets a later
                // instance of the same type replace the earlier one.
                SDKSetting.sSdkConfigDic.Remove(GetType());
                SDKSetting.sSdkConfigDic.Add(GetType(),this);
            }

            public EnvironmentPlatform environmentPlatform;
            public TSDKConfig sdkConfig;
        }
        [SerializeField] private Config<OhayooConfig> ohayoo;

        private static Dictionary<Type,IConfig> sSdkConfigDic = new Dictionary<Type, IConfig>();
        public Dictionary<Type,IConfig> sdkConfigDic =  new Dictionary<Type,IConfig>();

        private void OnEnable()
        {
           // The field then shares the static dictionary, so every SDKSetting instance sees the
           // same entries.
           sdkConfigDic = sSdkConfigDic;
        }


    }
}
