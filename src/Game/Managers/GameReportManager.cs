/*
 * Builds the reporting setup at Init from a ReportSetting asset: when the asset is enabled, it
 * keeps each enabled config that applies to all platforms or matches the current launch
 * environment-platform, then hands the list to the base Report.
 */
using System.Collections.Generic;
using RENRINO.Core.Assembly;
using RENRINO.Unity.Core.ScriptableObject;
using RENRINO.Unity.FrameWork;
using RENRINO.Unity.Project.Report;
using UnityEngine;

namespace Game.Managers
{
    public class GameReportManager:Report,RENRINO.Unity.FrameWork.LeftCycle.IInit
    {
        public static string ReportSettingFilePath => "Assets/Resources/Config/ReportSetting.asset";
        private static ScriptableObjectFace<ReportSetting> Face { get; } = new ScriptableObjectFace<ReportSetting>(ReportSettingFilePath);

        public void Init()
        {
            List<ReportSetting.Config> configs = new List<ReportSetting.Config>();

            // When the asset's master switch is off, CreateReport still runs, but with an empty
            // list.
            if (Face.Asset.enable)
            {
                foreach (var config in Face.Asset.configs)
                {
                    if (config.enable)
                    {
                        if (config.isApplyAll || config.environmentPlatform == GameFrameWork.LaunchMgr.EnvironmentPlatform)
                        {
                            configs.Add(config);
                        }
                    }
                }
            }
            CreateReport(configs);
        }
        /// <summary>
        /// Passes straight to the base; ReportSetting.Config derives from AssemblyClassLoadData,
        /// which lets the config list be passed here.
        /// </summary>
        protected void CreateReport(IEnumerable<AssemblyClassLoadData> assemblyClassLoadDatas)
        {
            base.CreateReport(assemblyClassLoadDatas);
        }
    }
}
