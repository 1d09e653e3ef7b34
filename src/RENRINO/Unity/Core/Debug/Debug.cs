/*
 * Routes the shared Print.Debug output into the Unity console once the first scene has loaded. In
 * development builds on any platform other than the Windows and macOS editors, it also creates a
 * persistent object that carries the on-screen log overlay.
 */
using System.IO;
using RENRINO.Core.Print;
using UnityEngine;

namespace RENRINO.Unity.Core.Debug
{
    /*
        调试输出
    */
    class Debug : IDebug
    {
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
        static void LaunchCheck()
        {
            // This is set before the platform check, so every platform sends Print output to Unity
            // logging, even where no overlay is created.
            RENRINO.Core.Print.Print.Debug = new Debug();
            switch (Application.platform)
            {
                case RuntimePlatform.WindowsEditor:
                case RuntimePlatform.OSXEditor:
                    //编辑器下不显示
                    break;
                default:
                    //默认显示
                    if (UnityEngine.Debug.isDebugBuild)
                    {
                        var go = new GameObject("[Debug]");
                        go.AddComponent<DebugBehaviour>();
                        // The overlay survives scene loads, so its log history keeps growing
                        // across scenes.
                        UnityEngine.Object.DontDestroyOnLoad(go);
                    }
                    break;
            }
        }

        /// <summary>
        /// Info and Log both call Debug.Log, so both arrive as LogType.Log and are drawn white in
        /// the overlay.
        /// </summary>
        public void Info(string message)
        {
            UnityEngine.Debug.Log(message);
        }

        public void Log(string message)
        {
            UnityEngine.Debug.Log(message);
        }

        public void Warning(string message)
        {
            UnityEngine.Debug.LogWarning(message);
        }

        public void Error(string message)
        {
            UnityEngine.Debug.LogError(message);
        }

        public StreamWriter StandardOutput { get; set; }

        public StreamWriter StandardError { get; set; }
    }
}
