/*
 * Unit tests for the core layer: the attribute index and by-name instance creation, the object
 * pool, level filtering in Print, Promise combinators and async awaiting, and TimeTask scheduling
 * and ids. Timing tests poll through WaitFor, which clears the synchronization context and steps
 * the engine loop between checks so that TimeTask callbacks and promise continuations get a chance
 * to run. Parallel test runs are turned off for the whole assembly because Print and TimeTask are
 * static and shared, and several tests swap Print's settings or schedule work on TimeTask.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Threading;
using RENRINO.Core.Print;
using RENRINO.Core.Promise;
using RENRINO.Core.TimeTask;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RENRINO.Tests
{
    [AttributeUsage(AttributeTargets.Class)]
    public class MarkAttribute : Attribute { }

    /// <summary>
    /// Marked carries Mark so that the attribute index, the by-name creation and the object pool
    /// tests all have one concrete type to find, build and pool.
    /// </summary>
    [Mark]
    public class Marked { }

    public class CoreTests
    {
        /// <summary>
        /// Records every message with a one-letter prefix for the method that received it, so
        /// Warning("w 1") becomes "W:w 1"; a test can then check both the level and the text that
        /// Print passed on.
        /// </summary>
        private class RecordingDebug : IDebug
        {
            public readonly List<string> Lines = new();
            public StreamWriter StandardOutput { get; set; }
            public StreamWriter StandardError { get; set; }
            public void Info(string message) => Lines.Add("I:" + message);
            public void Log(string message) => Lines.Add("L:" + message);
            public void Warning(string message) => Lines.Add("W:" + message);
            public void Error(string message) => Lines.Add("E:" + message);
        }

        /// <summary>
        /// Polls done every 2 ms until it is true or ms milliseconds pass, stepping the engine loop
        /// on each pass so that work queued on the loop can run. It returns the last check, so
        /// callers can pass it to Assert.True. WaitFor(() =&gt; true) runs no loop pass at all and
        /// only clears the context, which tests use before they create timers or promises.
        /// </summary>
        internal static bool WaitFor(Func<bool> done, int ms = 3000)
        {
            // TimeTask's polling loop resumes on the context it starts on: none here, or the
            // player loop's when a launch in this process started it first, so the loop is stepped.
            SynchronizationContext.SetSynchronizationContext(null);
            var end = DateTime.Now.AddMilliseconds(ms);
            while (!done() && DateTime.Now < end) { Thread.Sleep(2); UnityEngine.EngineLoop.Step(); }
            return done();
        }

        [Fact]
        public void AssemblyIndexesAttributesAndCreatesByName()
        {
            // This index is fetched before the dynamic assembly below is loaded, so the final
            // assertion shows that the same index picks up types from assemblies loaded
            // afterwards.
            var data = RENRINO.Core.Assembly.Assembly.AssemblyData;
            Assert.Contains(typeof(Marked), data.GetClassTypesFromCustomAttribute<MarkAttribute>());
            Assert.IsType<MarkAttribute>(data.GetCustomAttributeFromClassType<Marked, MarkAttribute>());
            // Creation by assembly full name plus full type name; an unknown type name in the same
            // assembly throws AssemblyLoadClassException rather than returning null.
            Assert.IsType<Marked>(RENRINO.Core.Assembly.Assembly.CreateInstance<Marked>(typeof(Marked).Assembly.FullName, "RENRINO.Tests.Marked"));
            Assert.Throws<RENRINO.Core.Assembly.AssemblyLoadClassException>(() => RENRINO.Core.Assembly.Assembly.CreateInstance(typeof(Marked).Assembly.FullName, "RENRINO.Tests.Nothing"));
            // The one-argument overload finds the type by its name alone, without naming an
            // assembly.
            Assert.IsType<Marked>(RENRINO.Core.Assembly.Assembly.CreateInstance<Marked>("RENRINO.Tests.Marked"));

            // An assembly loaded later with a type whose base assembly is missing still has its other types indexed.
            var core = typeof(object).Assembly;
            // MissingBase is built in memory and never saved, so once BrokenDerived is loaded from
            // disk the base type of BrokenDerived.Derived cannot be resolved.
            var missing = new PersistedAssemblyBuilder(new AssemblyName("MissingBase"), core);
            var baseType = missing.DefineDynamicModule("MissingBase").DefineType("MissingBase.Base", TypeAttributes.Public);
            baseType.CreateType();
            var broken = new PersistedAssemblyBuilder(new AssemblyName("BrokenDerived"), core);
            var module = broken.DefineDynamicModule("BrokenDerived");
            // Derived depends on the unsaved base, while Marked in the same module depends only on
            // MarkAttribute from this test assembly.
            module.DefineType("BrokenDerived.Derived", TypeAttributes.Public, baseType).CreateType();
            var marked = module.DefineType("BrokenDerived.Marked", TypeAttributes.Public);
            marked.SetCustomAttribute(new CustomAttributeBuilder(typeof(MarkAttribute).GetConstructor(Type.EmptyTypes), Array.Empty<object>()));
            marked.CreateType();
            // A fresh GUID in the file name makes each run write to a new file.
            var path = Path.Combine(Path.GetTempPath(), "BrokenDerived-" + Guid.NewGuid().ToString("N") + ".dll");
            broken.Save(path);
            var loaded = System.Reflection.Assembly.LoadFile(path);
            Assert.Contains(loaded.GetType("BrokenDerived.Marked"), data.GetClassTypesFromCustomAttribute<MarkAttribute>());
        }

        [Fact]
        public void PoolHandsBackPushedInstances()
        {
            // Pop on an empty pool creates a new instance, and Push hands an instance back for
            // reuse.
            var pool = new RENRINO.Core.ObjectPool.ObjectPool();
            var first = pool.Pop<Marked>();
            pool.Push(first);
            Assert.Same(first, pool.Pop<Marked>());
            // The single pushed instance has already been taken back, so the pool is empty and
            // this Pop builds a new object.
            Assert.NotSame(first, pool.Pop<Marked>());
            // Pop with a count returns that many instances as an indexable batch, and Push takes
            // the batch back; the batch's first element is the next one handed out.
            var batch = pool.Pop<Marked>(2);
            pool.Push(batch);
            Assert.Same(batch[0], pool.Pop<Marked>());
        }

        [Fact]
        public void PrintFiltersByLevelThroughSwappedDebugAndKeepsBraces()
        {
            var debug = new RecordingDebug();
            // Print's sink and level are static, so this swap stays in place for the tests that
            // run later in the process.
            Print.Debug = debug;
            Print.DebugLevel = Print.EnumDebugLevel.Warning;
            Print.Info("info");
            Print.Warning("w {0}", 1);
            // A message with braces and no arguments must reach the sink unchanged, while the
            // Warning above is formatted, so "w {0}" with 1 becomes "w 1".
            Print.Error("{\"json\":1}");
            // The level is restored before the assertions so that a failing assertion cannot leave
            // later tests filtered at Warning.
            Print.DebugLevel = Print.EnumDebugLevel.Info;
            // Info is below the Warning level and is dropped, which leaves two lines.
            Assert.Equal(2, debug.Lines.Count);
            Assert.StartsWith("W:w 1", debug.Lines[0]);
            Assert.StartsWith("E:{\"json\":1}", debug.Lines[1]);
        }

        /// <summary>
        /// An async method that returns Promise&lt;int&gt; and awaits another Promise&lt;int&gt;; a
        /// source resolved with 1 plus an add of 10 gives 11.
        /// </summary>
        private static async Promise<int> AddLater(Promise<int> source, int add) => await source + add;

        /// <summary>
        /// Awaits a promise that will be rejected; the test asserts that the method still resumes
        /// and returns "resumed", so the rejection is not rethrown at the await.
        /// </summary>
        private static async Promise<string> AwaitRejected(Promise source)
        {
            await source;
            return "resumed";
        }

        [Fact]
        public void PromiseChainsAllAnyCatchAndAwait()
        {
            WaitFor(() => true);
            Action<int> resolveA = null, resolveB = null;
            var a = new Promise<int>(r => resolveA = r);
            var b = new Promise<int>(r => resolveB = r);
            int[] all = null; int any = 0; int chained = 0;
            Promise.All(a, b).Then(r => { all = r; });
            Promise.Any(a, b).Then(r => { any = r; });
            AddLater(a, 10).Then(r => { chained = r; });
            // The executors are only known to have run once both resolvers are captured, so the
            // test waits for that rather than assume the constructors ran them.
            Assert.True(WaitFor(() => resolveA != null && resolveB != null));
            // Resolving b first settles Any at once with 2, which is checked without waiting,
            // while All still waits for a.
            resolveB(2);
            Assert.Equal(2, any);
            Assert.Null(all);
            resolveA(1);
            // All keeps the order of its arguments, [1, 2], even though b resolved first;
            // AddLater's continuation gives 1 + 10 = 11.
            Assert.Equal(new[] { 1, 2 }, all);
            Assert.Equal(11, chained);

            Exception caught = null;
            Promise.Reject(new InvalidOperationException("x")).Catch(e => { caught = e; });
            Assert.True(WaitFor(() => caught != null && caught.Message.Contains("x")));

            Action<object> reject = null;
            // The executor's reject takes an Exception, so this wrapper turns any object into one
            // that has the object's text as its message.
            var failing = new Promise((_, rj) => reject = e => rj(new Exception(e.ToString())));
            string resumed = null;
            AwaitRejected(failing).Then(r => { resumed = r; });
            Assert.True(WaitFor(() => reject != null));
            // The assertion right after reads the continuation's result without waiting, so the
            // continuation runs as part of the reject call.
            reject("fail");
            Assert.Equal("resumed", resumed);

            // A handler that throws with nothing chained after it does not throw again out of the
            // settled promise's executor (an error on the loop, or a crash off it).
            var errors = new List<string>();
            UnityEngine.Application.LogCallback onLog = (text, _, _) => errors.Add(text);
            UnityEngine.Application.logMessageReceived += onLog;
            UnityEngine.EngineLoop.Step();
            bool handled = false;
            new Promise<int>(r => r(1)).Then(r => { handled = true; throw new InvalidOperationException("handler"); });
            Assert.True(World.Until(() => handled, 3));
            // One more step delivers anything the loop queued while the throwing handler ran,
            // before the listener is removed.
            UnityEngine.EngineLoop.Step();
            UnityEngine.Application.logMessageReceived -= onLog;
            Assert.DoesNotContain(errors, e => e.Contains("handler"));
        }

        [Fact]
        public void TimeTaskDelayLoopRepeatCancelAndWaits()
        {
            WaitFor(() => true);
            int delayed = 0, looped = 0, repeated = 0;
            // A throwing callback is scheduled first; the counters below still reaching their
            // targets shows that the exception does not stop later callbacks.
            TimeTask.DelayInvoke(() => throw new InvalidOperationException("callback"));
            // The counters are updated with Interlocked because the callbacks run from TimeTask's
            // loop and not from this method.
            TimeTask.DelayInvoke(10, () => Interlocked.Increment(ref delayed));
            // LoopInvoke repeats every 5 ms until it is cancelled and returns the id used to
            // cancel it; MoreInvoke repeats every 5 ms exactly three times.
            long loopId = TimeTask.LoopInvoke(5, () => Interlocked.Increment(ref looped));
            TimeTask.MoreInvoke(5, 3, () => Interlocked.Increment(ref repeated));
            Assert.True(WaitFor(() => delayed == 1 && repeated == 3 && looped >= 3));
            TimeTask.CancelLoopInvoke(loopId);
            // The first sleep lets a tick already under way finish; the count is then sampled and
            // must stay the same over a second 30 ms.
            Thread.Sleep(30);
            int afterCancel = looped;
            Thread.Sleep(30);
            Assert.Equal(afterCancel, looped);
            // MoreInvoke stops by itself after three runs.
            Assert.Equal(3, repeated);

            bool frame = false, seconds = false;
            // WaitFrame and WaitSeconds(0.02) return promises that resolve through the same
            // stepped loop.
            TimeTask.WaitFrame().Then(() => { frame = true; });
            TimeTask.WaitSeconds(0.02f).Then(() => { seconds = true; });
            Assert.True(WaitFor(() => frame && seconds));
        }

        [Fact]
        public void TimeTaskIdsAreFreshAndSelfCancelRecyclesOnce()
        {
            WaitFor(() => true);
            int ran = 0;
            long first = 0;
            // first is assigned only after DelayInvoke returns, and the callback reads it later
            // when it runs, so the callback cancels its own id from inside itself; ran must still
            // reach one.
            first = TimeTask.DelayInvoke(() => { TimeTask.CancelDelayInvoke(first); Interlocked.Increment(ref ran); });
            Assert.True(WaitFor(() => ran == 1));
            Thread.Sleep(10);
            int second = 0, third = 0;
            // Ids handed out after first has run and cancelled itself must differ from it and from
            // each other.
            long secondId = TimeTask.DelayInvoke(20, () => Interlocked.Increment(ref second));
            long thirdId = TimeTask.DelayInvoke(20, () => Interlocked.Increment(ref third));
            int cancelledRan = 0; long cancelledId = 0;
            // Both tasks are due at the same 20 ms. The one scheduled first cancels the one
            // scheduled second, whose id is filled in before either fires, and cancelledRan
            // staying 0 shows that the second never runs.
            TimeTask.DelayInvoke(20, () => TimeTask.CancelDelayInvoke(cancelledId));
            cancelledId = TimeTask.DelayInvoke(20, () => Interlocked.Increment(ref cancelledRan));
            Assert.NotEqual(first, secondId);
            Assert.NotEqual(secondId, thirdId);
            // Cancelling the spent id a second time must not reach a task that took its place;
            // second and third must each still run once.
            TimeTask.CancelDelayInvoke(first);
            Assert.True(WaitFor(() => second == 1 && third == 1));
            Thread.Sleep(10);
            Assert.Equal(0, cancelledRan);
        }
    }
}
