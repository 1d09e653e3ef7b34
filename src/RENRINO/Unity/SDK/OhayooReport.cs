/*
 * Sends game analytics events (login, logout, game-init steps and custom events) to the SDK's
 * AppLogService as JSON strings and also logs each one as a warning. Every report method first
 * calls SetCommonHeader, which applies the configured headers and channel once per instance, so
 * headers are in place before the first event whatever the call order. Login stores its timestamp
 * so that the following logout can report online time in seconds.
 */
using System;
using RENRINO.Core.Util;
using RENRINO.Unity.SDK;
using ByteDance.Union;
using UnityEngine;

namespace RENRINO.Unity.SDK
{
    public class OhayooReport : ABS_Report
    {
        /// <summary>
        /// Set on the first SetCommonHeader call; later calls return at once.
        /// </summary>
        private bool mIsSetCommonHeader;
        /// <summary>
        /// Timestamp of the last ReportUserLogin, 0 until one is made.
        /// </summary>
        private long mLoginTimeStamp;

        private void SetCommonHeader()
        {
            // The flag is set before any header is written, so a failure partway through is not
            // retried.
            if (mIsSetCommonHeader) return;
            Debug.LogWarning($"设置Ohayoo CommonHeader");
            mIsSetCommonHeader = true;
            if (OhayooConfig.Config.reportSetting.commonHeader.deviceId)
            {
                LGSDKCore.AppLogService.SetCommonHeader("device_id", OhayooConfig.Config.DeviceId);
            }

            // Per-platform values come from separate Android and iOS config sections, and on any
            // other platform only device_id can be set. Empty appid or os strings are skipped
            // rather than sent.
            if (Application.platform == RuntimePlatform.Android)
            {
                if (!string.IsNullOrEmpty(OhayooConfig.Config.reportSetting.androidCommonHeader.appId))
                {
                    LGSDKCore.AppLogService.SetCommonHeader("appid", OhayooConfig.Config.reportSetting.androidCommonHeader.appId);
                }

                if (!string.IsNullOrEmpty(OhayooConfig.Config.reportSetting.androidCommonHeader.os))
                {
                    LGSDKCore.AppLogService.SetCommonHeader("os", OhayooConfig.Config.reportSetting.androidCommonHeader.os);
                }

                if (OhayooConfig.Config.reportSetting.androidCommonHeader.channel)
                {
                    LGSDKCore.AppLogService.SetChannel("app_channel");
                }
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                if (!string.IsNullOrEmpty(OhayooConfig.Config.reportSetting.iosCommonHeader.appId))
                {
                    LGSDKCore.AppLogService.SetCommonHeader("appid", OhayooConfig.Config.reportSetting.iosCommonHeader.appId);
                }

                if (!string.IsNullOrEmpty(OhayooConfig.Config.reportSetting.iosCommonHeader.os))
                {
                    LGSDKCore.AppLogService.SetCommonHeader("os", OhayooConfig.Config.reportSetting.iosCommonHeader.os);
                }

                if (OhayooConfig.Config.reportSetting.iosCommonHeader.channel)
                {
                    LGSDKCore.AppLogService.SetChannel("app_channel");
                }
            }
        }

        public override void ReportUserRegister(string openId, string userName)
        {
            // Applies the headers only; no register event is sent.
            SetCommonHeader();
        }

        public override void ReportUserLogin(string openId, string userName, long timeStamp)
        {
            SetCommonHeader();
            mLoginTimeStamp = timeStamp;

            var sb = new System.Text.StringBuilder();
            sb.Append("{");
            // JsonConvert.ToString quotes and escapes the name, so a name containing a double
            // quote still yields valid JSON.
            sb.Append("\"username\":" + Newtonsoft.Json.JsonConvert.ToString(userName));
            sb.Append("}");
            string json = sb.ToString();
            LGSDKCore.AppLogService.OnEventV3("ohayoo_game_login", json);

            Debug.LogWarning($"Ohayoo上报<ohayoo_game_login:{json}>");
        }

        public override void ReportUserLogout(long timeStamp)
        {
            SetCommonHeader();
            // Treats both stamps as milliseconds. For example, login 1,000,000 and logout
            // 1,065,500 give 65,500 ms, which integer division turns into 65 seconds. A stamp
            // earlier than the login gives 0, and with no earlier login the stored stamp is 0, so
            // the whole timeStamp counts.
            var milliseconds = timeStamp - mLoginTimeStamp;
            long second = Math.Max(0, milliseconds / 1000);

            var sb = new System.Text.StringBuilder();
            sb.Append("{");
            sb.Append($"\"onlinetime\":{second}");
            sb.Append("}");
            string json = sb.ToString();
            LGSDKCore.AppLogService.OnEventV3("ohayoo_game_logout", json);

            Debug.LogWarning($"Ohayoo上报<ohayoo_game_logout:{json}>");
        }

        public override void ReportGameEnterProcedure(int procedureKey, string procedureValue)
        {
            SetCommonHeader();
            var sb = new System.Text.StringBuilder();
            sb.Append("{");
            sb.Append($"\"initid\":{procedureKey},");
            sb.Append("\"initname\":" + Newtonsoft.Json.JsonConvert.ToString(procedureValue) + ",");
            // initresult is always 1; key 3 and value Load give
            // {"initid":3,"initname":"Load","initresult":1}.
            sb.Append("\"initresult\":1");
            sb.Append("}");
            string json = sb.ToString();
            LGSDKCore.AppLogService.OnEventV3("ohayoo_game_init", json);

            Debug.LogWarning($"Ohayoo上报<ohayoo_game_init:{json}>");
        }

        public override void ReportCustomEvent(string eventId, string dataJson)
        {
            SetCommonHeader();
            // dataJson is passed through unchanged, so the caller must supply valid JSON.
            LGSDKCore.AppLogService.OnEventV3(eventId, dataJson);
            Debug.LogWarning($"Ohayoo上报<{eventId}:{dataJson}>");
        }
    }
}
