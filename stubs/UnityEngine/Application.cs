// Stand-in for UnityEngine's Application, RuntimePlatform and NetworkReachability (engine not available here).
using System;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        /// <summary>Debug.Log* call this so logMessageReceived listeners see every message.</summary>
        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            var cb = logMessageReceived;
            if (cb == null) return;
            foreach (LogCallback h in cb.GetInvocationList())
            {
                try { h(condition, stackTrace, type); } catch (Exception e) { Console.Error.WriteLine(e); }
            }
        }

        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static bool isPlaying => true;
        public static bool isEditor => false;
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

        static string sPersistentDataPath = Path.Combine(AppContext.BaseDirectory, "PersistentData");

        /// <summary>Where PlayerPrefs keeps its file. Settable: a test points it at a temp folder (PlayerPrefs then reloads).</summary>
        public static string persistentDataPath
        {
            get => sPersistentDataPath;
            set { sPersistentDataPath = value; PlayerPrefs.Reload(); }
        }

        /// <summary>Test hook: when set, internetReachability answers this instead of asking the machine.</summary>
        public static NetworkReachability? ReachabilityOverride { get; set; }

        public static NetworkReachability internetReachability
        {
            get
            {
                if (ReachabilityOverride.HasValue) return ReachabilityOverride.Value;
                try
                {
                    bool up = NetworkInterface.GetAllNetworkInterfaces().Any(n =>
                        n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback);
                    return up ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
                }
                catch (Exception) { return NetworkReachability.NotReachable; }
            }
        }

        /// <summary>Sends OnApplicationQuit to all behaviours once; the host stops its loop (EngineLoop.IsQuitting).</summary>
        public static void Quit() => EngineLoop.Quit();
    }
}
