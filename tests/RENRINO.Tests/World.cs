using System;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit.Sdk;

[assembly: RENRINO.Tests.LoopContext]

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

    /// <summary>
    /// Each test runs with the player loop's context, as the game's code does; the test runner gets
    /// its own back afterwards, so none of its continuations wait on a loop that nobody steps.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class | AttributeTargets.Method)]
    internal class LoopContextAttribute : BeforeAfterTestAttribute
    {
        [ThreadStatic] static SynchronizationContext sRunnerContext;

        public override void Before(MethodInfo methodUnderTest)
        {
            sRunnerContext = SynchronizationContext.Current;
            EngineLoop.Step();
        }

        public override void After(MethodInfo methodUnderTest) => SynchronizationContext.SetSynchronizationContext(sRunnerContext);
    }
}
