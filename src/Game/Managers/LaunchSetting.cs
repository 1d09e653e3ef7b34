/*
 * Serialized launch settings asset edited in the Unity inspector: environment and platform choice,
 * flags, game name and version parts. The nested class exposes the chosen environment and platform
 * through IEnvironmentPlatform, which LaunchManager reads.
 */
using System.Collections;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Game.Managers
{
    public class LaunchSetting:UnityEngine.ScriptableObject
    {
        [System.Serializable]
        public class LaunchEnvironmentPlatform : IEnvironmentPlatform
        {
            public EnumEnvironment Environment => environment;
            public EnumPlatform Platform => platform;

            public EnumEnvironment environment = EnumEnvironment.eWindow;

            public EnumPlatform platform = EnumPlatform.eEditor;
            
            /// <summary>
            /// Label-value pairs for an Odin inspector dropdown of environments.
            /// </summary>
            private static IEnumerable EnumEnvironmentCode = new ValueDropdownList<EnumEnvironment>()
            {
                {"E Window",EnumEnvironment.eWindow},
                {"E Web",EnumEnvironment.eWeb},
                {"E Mini",EnumEnvironment.eMini},
                {"E Android",EnumEnvironment.eAndroid},
                {"E Ios",EnumEnvironment.eIos}
            };
            /// <summary>
            /// Label-value pairs for an Odin inspector dropdown of platforms.
            /// </summary>
            private static IEnumerable EnumPlatformCode = new ValueDropdownList<EnumPlatform>()
            {
                {"E Editor",EnumPlatform.eEditor},
                {"E Ohayoo",EnumPlatform.eOhayoo}
            };
        }

        public LaunchEnvironmentPlatform environmentPlatform;
        /// <summary>
        /// Adds a 60-pixel inspector gap above isOnline.
        /// </summary>
        [Space(60)]
        public bool isOnline = false;
        [Tooltip("Build默认开启")] public bool isOpenAd = false;
        [Tooltip("Build默认开启")] public bool isGuide = false;
        public string gameName = "游戏名";
        /// <summary>
        /// appVersion and developVersion are joined with a dot by LaunchManager.Version.
        /// </summary>
        public string appVersion = "0.0.1";
        public string developVersion = "1";
    }
}
