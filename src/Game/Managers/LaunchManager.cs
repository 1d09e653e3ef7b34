/*
 * Read-only view over the LaunchSetting asset: name, environment, platform and version strings
 * come from the asset, while IsOnline and IsOpenAd are fixed to true here regardless of the
 * asset's fields.
 */
using RENRINO.Unity.Core.ScriptableObject;
using UnityEngine;

namespace Game.Managers
{
    public class LaunchManager
    {
        public static string LaunchSettingFilePath => "Assets/Resources/Config/LaunchSetting.asset";
        private static ScriptableObjectFace<LaunchSetting> Face { get; } = new ScriptableObjectFace<LaunchSetting>(LaunchSettingFilePath);
       
        public string GameName => Face.Asset.gameName;
        
        public IEnvironmentPlatform EnvironmentPlatform => Face.Asset.environmentPlatform;
        public EnumEnvironment Environment => EnvironmentPlatform.Environment;
        public EnumPlatform Platform => EnvironmentPlatform.Platform;

        public bool IsOnline => true;
        /// <summary>
        /// Example: appVersion 0.0.1 and developVersion 1 give 0.0.1.1.
        /// </summary>
        public string Version => $"{Face.Asset.appVersion}.{Face.Asset.developVersion}";
        /// <summary>
        /// Because IsOnline is true, the T part is always empty, giving for example App:0.0.1 -T:.
        /// </summary>
        public string VisibleVersion => $"App:{Face.Asset.appVersion} -T:{(IsOnline ? string.Empty : Face.Asset.developVersion)}";

        public bool IsOpenAd => true;
    }
}
