/*
 * Serialized reporting settings: a master enable flag and a list of reporter configs, which
 * GameReportManager filters on each one's enable flag and platform match.
 */
using System;
using RENRINO.Core.Assembly;

namespace Game.Managers
{
    public class ReportSetting : UnityEngine.ScriptableObject
    {
        [Serializable]
        public class Config : AssemblyClassLoadData
        {
            public bool isApplyAll;
            public EnvironmentPlatform environmentPlatform;
            public bool enable = true;
        }
        public bool enable = true;
        public Config[] configs = Array.Empty<Config>();
    }
}
