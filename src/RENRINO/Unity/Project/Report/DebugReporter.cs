/*
 * Writes every report to the Unity console as a white rich-text log line rather than sending it
 * anywhere. FixedCustomData turns a custom payload into JSON by reflection, and ReportCustom logs
 * the key and JSON it gets back. Report appends one of these after the loaded reporters.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RENRINO.Unity.Project.Report {
    internal class DebugReporter: IReporter {
        public void ReportGameEnterProcedure(ReporterData.GameEnterProcedure data)
        {
            Debug.Log(FormatColor($"打印上报信息：游戏进入进度<procedureKey:{data.procedureKey}><procedureValue:{data.procedureValue}>"));
        }

        public void ReportUserRegister(ReporterData.UserRegister data)
        {
            // Only userId is logged here, although the data also carries userName and timeStamp.
            Debug.Log(FormatColor("打印上报信息：用户注册<userId:"+data.userId+">"));
        }

        public void ReportUserLogin(ReporterData.UserLogin data)
        {
            Debug.Log(FormatColor($"打印上报信息：用户登入<userId:{data.userId}><timeStamp:{data.timeStamp}>"));
        }

        public void ReportUserLogout(ReporterData.UserLogout data)
        {
            Debug.Log(FormatColor($"打印上报信息：用户登出<timeStamp:{data.timeStamp}>"));
        }

        /// <summary>
        /// Gathers the public fields of the payload's runtime type and its base types, stopping
        /// before object, into a name-to-value map.
        /// </summary>
        public ReporterData.Custom FixedCustomData(string key, IReporter.IData data = null)
        {
            // Stays an empty string when no payload is given, so the custom event is still logged
            // with just its key.
            var customEventValueJson = "";
            if (data != null)
            {
                var customEventValue = new Dictionary<string, object>();
                for (var type = data.GetType();null!=type&&type!=RootType;type = type.BaseType)
                {
                    // GetFields on a derived type already returns inherited public fields, so the
                    // base-type passes mostly find names already added.
                    var fields = type.GetFields();
                    foreach (var fieldInfo in fields)
                    {
                        // TryAdd keeps the first value seen for a name. With a derived type
                        // declaring a and its base declaring b, the first pass adds a and b, and
                        // the base pass skips b.
                        customEventValue.TryAdd(fieldInfo.Name, fieldInfo.GetValue(data));
                    }
                }
                customEventValueJson = Newtonsoft.Json.JsonConvert.SerializeObject(customEventValue);
            }

            var customData = new ReporterData.Custom()
            {
                customEventKey = key,
                customEventValueJson = customEventValueJson,
            };
            return customData;
        }

        public void ReportCustom(ReporterData.Custom data)
        {
            Debug.Log(FormatColor("打印上报信息：自定义信息<customEventKey:"+data.customEventKey+"><customEventValueJson:"+ data.customEventValueJson +">"));
        }


        private string FormatColor(string str)
        {
            // Unity's console reads this rich-text tag as the message colour.
            return "<color=white>" + str + "</color>";
        }

        private System.Type RootType { get; } = typeof(object);
    }

}
