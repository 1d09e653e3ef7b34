// Stand-in for the Ohayoo (ByteDance.Union) SDK core: init, singletons and the app-log (analytics) service (SDK not available here).
namespace ByteDance.Union
{
    using System;
    using System.Collections.Generic;

    public static class LGSDKCore
    {
        private static LGInitSuccessInfo sInfo;

        public static ILGAppLogService AppLogService { get; } = new AppLog();

        /// <summary>Test view: every OnEventV3 call, in order, as (event name, params json).</summary>
        public static List<(string Name, string Json)> Events { get; } = new List<(string Name, string Json)>();

        /// <summary>Test view: every call the SDK stand-in logged, in order, e.g. "SetCommonHeader(device_id, x)".</summary>
        public static List<string> Calls { get; } = new List<string>();

        /// <summary>Answers through onSuccess with device ids made once per process.</summary>
        public static void Init(Action<LGInitSuccessInfo> onSuccess, Action<int, string> onFail)
        {
            Log("Init()");
            sInfo ??= new LGInitSuccessInfo
            {
                DeviceID = Guid.NewGuid().ToString("N"), InstallID = Guid.NewGuid().ToString("N"),
                SsID = Guid.NewGuid().ToString("N"), UserUniqueID = Guid.NewGuid().ToString("N"),
            };
            onSuccess?.Invoke(sInfo);
        }

        internal static void Log(string call)
        {
            Calls.Add(call);
            Console.WriteLine("[OhayooSDK] " + call);
        }

        private sealed class AppLog : ILGAppLogService
        {
            public void SetCommonHeader(string key, string value) => Log($"SetCommonHeader({key}, {value})");
            public void SetChannel(string channel) => Log($"SetChannel({channel})");
            public void OnEventV3(string eventName, string paramsJson)
            {
                Events.Add((eventName, paramsJson));
                Log($"OnEventV3({eventName}, {paramsJson})");
            }
        }
    }

    public class LGInitSuccessInfo
    {
        public string DeviceID { get; set; }
        public string InstallID { get; set; }
        public string SsID { get; set; }
        public string UserUniqueID { get; set; }
    }

    public interface ILGAppLogService
    {
        void SetCommonHeader(string key, string value);
        void SetChannel(string channel);
        void OnEventV3(string eventName, string paramsJson);
    }

    /// <summary>One instance per T, made on first use.</summary>
    public class Singeton<T> where T : class, new()
    {
        public static T Instance { get; } = new T();
    }

    /// <summary>Ad play orientation; the numeric values are a guess (the game casts them to int).</summary>
    public enum ORIENTATION { PORTRAIT = 1, LANDSCAPE = 2 }
}
