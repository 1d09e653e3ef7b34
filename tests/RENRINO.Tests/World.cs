using System;
using System.IO;
using UnityEngine;

namespace RENRINO.Tests
{
    /// <summary>
    /// What the tests share in one process: saves in a temp folder, and the player loop run until
    /// a condition holds.
    /// </summary>
    internal static class World
    {
        static World()
        {
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "renrino-tests-" + Guid.NewGuid().ToString("N"));
        }

        public static void Init() { }

        public static bool Until(Func<bool> done, float seconds = 10) => EngineLoop.RunUntil(done, seconds);
    }
}
