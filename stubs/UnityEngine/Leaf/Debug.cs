// Stand-in for UnityEngine's Debug and LogType (engine not available here): writes to the console and raises Application.logMessageReceived.
using System;

namespace UnityEngine
{
    public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }  // Exception: read by the game's console, never raised here

    public static class Debug
    {
        /// <summary>The stand-in runs as a release player, so the game's debug-only overlay stays off.</summary>
        public static bool isDebugBuild => false;

        public static void Log(object message) => Write(message, LogType.Log);
        public static void LogWarning(object message) => Write(message, LogType.Warning);
        public static void LogError(object message) => Write(message, LogType.Error);

        static void Write(object message, LogType type)
        {
            string text = message?.ToString() ?? "Null";
            string prefix = type == LogType.Warning ? "[Warning] " : type == LogType.Error ? "[Error] " : "";
            Console.Out.WriteLine(prefix + text);
            // Only errors carry a stack trace (the game's console shows it for errors alone).
            string stack = type == LogType.Error ? new System.Diagnostics.StackTrace(2, true).ToString() : "";
            Application.RaiseLog(text, stack, type);
        }
    }
}
