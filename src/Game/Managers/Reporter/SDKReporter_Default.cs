using System.Collections.Generic;
using RENRINO.Unity.Project.Report;

namespace Game.Managers.Reporter
{
    /// <summary>
    /// The SDK reporter that Config/ReportSetting names: a custom event's data goes to the SDK as a
    /// JSON object of its public fields, e.g. {"a":1,"b":"x"}; no data gives {}.
    /// </summary>
    public class SDKReporter_Default : SDKReporter
    {
        public override ReporterData.Custom FixedCustomData(string key, IReporter.IData data)
        {
            var customEventValue = new Dictionary<string, object>();
            if (data != null)
            {
                foreach (var fieldInfo in data.GetType().GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance))
                {
                    customEventValue.TryAdd(fieldInfo.Name, fieldInfo.GetValue(data));
                }
            }

            return new ReporterData.Custom()
            {
                customEventKey = key,
                customEventValueJson = Newtonsoft.Json.JsonConvert.SerializeObject(customEventValue),
            };
        }
    }
}
