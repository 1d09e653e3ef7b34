/*
 * Tests for the Unity-facing framework: the event bus, nested state machines, procedures
 * registered by attribute, the coroutine host, local storage, HTTP against a loopback server, the
 * time stamp fallback, reporting, application pause and quit events, scriptable object loading,
 * GameObject and dictionary extensions, and Print's route to the engine console. Frames advance
 * through EngineLoop.Step, or through World.Until where a test waits on a condition. Tests that
 * use the managers reached through FrameWork call Launch first. Logs collects console messages as
 * "type:text" entries, and Serve with Settle turns an HTTP request into a plain value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using RENRINO.Core.Assembly;
using RENRINO.Core.Print;
using RENRINO.Core.Promise;
using RENRINO.Unity.Core.Extension;
using RENRINO.Unity.Core.Extension.Dictionary;
using RENRINO.Unity.Core.ScriptableObject;
using RENRINO.Unity.FrameWork;
using RENRINO.Unity.Project.Event;
using RENRINO.Unity.Project.FSM;
using RENRINO.Unity.Project.Http;
using RENRINO.Unity.Project.Procedure;
using RENRINO.Unity.Project.Report;
using UnityEngine;
using Xunit;

namespace RENRINO.Tests
{
    /// <summary>
    /// Asset type whose title and count the resource-loading test reads back as "fw" and 3.
    /// </summary>
    public class FwSetting : ScriptableObject
    {
        public string title;
        public int count;
    }

    public class FwProbe : MonoBehaviour { }

    /// <summary>
    /// Registered by attribute so the procedure manager can run it by the name "FwTestFirst". Its
    /// counters are static because the test never holds the instance, and they keep their values
    /// for the rest of the process.
    /// </summary>
    [RegisterProcedureState("FwTestFirst", "FwTestSecond")]
    public class FwTestFirst : ProcedureState
    {
        public static int Updates, Leaves;
        protected override void OnUpdate(float dt) => Updates++;
        protected override void OnLeave() => Leaves++;
    }

    [RegisterProcedureState("FwTestSecond")]
    public class FwTestSecond : ProcedureState
    {
        public static int Enters;
        protected override void OnEnter() => Enters++;
    }

    public class FrameworkTests
    {
        /// <summary>
        /// A transfer that needs three updates: OnUpdate returns true only on the third call. This
        /// lets the test check that a transfer spanning several frames is entered once and updated
        /// exactly three times.
        /// </summary>
        private class Slow : FSM.Transfer<object>
        {
            public int Enters, Updates;
            protected override void OnEnter() => Enters++;
            protected override bool OnUpdate(float dt) => ++Updates == 3;
        }

        /// <summary>
        /// The lower-case fields match the JSON the loopback server writes, since the server
        /// serializes this same class and the client parses replies into it.
        /// </summary>
        private class Reply
        {
            public string method, query, body, auth, type;
        }

        /// <summary>
        /// The default values give the query string "?a=1&amp;b=x" for GET and the body
        /// {"a":1,"b":"x"} for POST.
        /// </summary>
        private class Query
        {
            public int a = 1;
            public string b = "x";
        }

        /// <summary>
        /// Custom report payload that serializes to {"a":1} in the report line.
        /// </summary>
        private class FwData : IReporter.IData
        {
            public int a = 1;
        }

        /// <summary>
        /// World.Init and one step come before GameFrameWork.Launch. Several tests call this
        /// method, so it runs more than once in a process.
        /// </summary>
        private static void Launch()
        {
            World.Init();
            EngineLoop.Step();
            GameFrameWork.Launch();
        }

        /// <summary>Runs body while collecting what reaches the engine console.</summary>
        private static List<string> Logs(Action body)
        {
            var logs = new List<string>();
            // Each entry is the log type followed by the text, such as "Warning:fw 2", which tests
            // match with StartsWith or Split.
            Application.LogCallback cb = (text, _, type) => logs.Add(type + ":" + text);
            Application.logMessageReceived += cb;
            // The finally removes the listener even when body throws, so a failed assertion inside
            // body cannot leave a listener collecting logs for later tests.
            try { body(); } finally { Application.logMessageReceived -= cb; }
            return logs;
        }

        [Fact]
        public void EventBusOnOnceOffEmitWithArgumentsAndFunc()
        {
            EngineLoop.Step();
            // The bus keys events by string and holds handlers with zero to three arguments, plus
            // Func handlers that return a value, all on one instance.
            var bus = new EventDispatcher<string>();
            var log = new List<string>();
            Action zero = () => log.Add("0");
            bus.On("zero", zero);
            bus.Once<int>("one", a => log.Add("1:" + a));
            bus.On<int, string>("two", (a, b) => log.Add($"2:{a}{b}"));
            bus.On<int, string, bool>("three", (a, b, c) => log.Add($"3:{a}{b}{c}"));
            bus.EmitInCurFrame("zero");
            bus.EmitInCurFrame("one", 1);
            // Once removed its handler after the first emit, so this second emit adds nothing.
            bus.EmitInCurFrame("one", 2);
            bus.EmitInCurFrame("two", 2, "b");
            bus.EmitInCurFrame("three", 3, "c", true);
            bus.Off("zero", zero);
            // After Off the zero handler no longer runs, so the expected list has a single "0".
            bus.EmitInCurFrame("zero");
            Assert.Equal(new[] { "0", "1:1", "2:2b", "3:3cTrue" }, log);
            // "two" was first registered with (int, string), so registering a handler that takes
            // one int under it throws.
            Assert.Throws<Exception>(() => bus.On<int>("two", _ => { }));

            log.Clear();
            // Emit defers delivery: nothing runs right away, and of the two emits for "two" in
            // this frame only the later one, with 2 and "y", is delivered.
            bus.Emit("two", 1, "x");
            bus.Emit("two", 2, "y");
            Assert.Empty(log);
            Assert.True(World.Until(() => log.Count > 0, 2));
            // The extra step shows that no second delivery follows.
            EngineLoop.Step();
            Assert.Equal(new[] { "2:2y" }, log);

            // A Func handler registered with Once: the first emit returns 3 * 2 = 6, and once the
            // handler is gone the emit returns the default, 0.
            bus.Once<int, int>("double", x => x * 2);
            Assert.Equal(6, bus.EmitInCurFrame<int, int>("double", 3));
            Assert.Equal(0, bus.EmitInCurFrame<int, int>("double", 3));

            // The handler removes itself and registers zero while it is being dispatched. The
            // first emit runs only "self", and the second runs only zero.
            bus.On("self", () => { log.Add("self"); bus.Off("self"); bus.On("self", zero); });
            bus.EmitInCurFrame("self");
            bus.EmitInCurFrame("self");
            Assert.Equal(new[] { "2:2y", "self", "0" }, log);
        }

        [Fact]
        public void FsmTransfersOnDataAndTimeConditions()
        {
            var fsm = new FSM<object>("fw");
            // A moves to B once the shared data holds "go" set to true, B moves to C once its
            // 1-second time condition is met, and C has no transfers.
            fsm.AddState("A").AddTransfer("B").AddCondition("go", v => v is true);
            fsm.AddState("B").AddTransfer("C").AddCondition(1f);
            fsm.AddState("C");
            var middle = new FSM<object>("middle");
            var inner = new FSM<object>("inner");
            // middle holds inner and fsm holds middle, so data set on fsm is visible two levels
            // down.
            middle.AddState(inner);
            fsm.AddState(middle);
            Assert.True(fsm.Start("A"));
            // Without "go" the condition fails and A stays current.
            fsm.Update(0.1f);
            Assert.Equal("A", fsm.CurState.Name);
            fsm.Data.SetData("go", true);
            Assert.Equal(true, inner.Data.GetData("go"));    // a machine two levels down shares the root's data
            // Two updates pass after "go" is set before B is asserted current.
            fsm.Update(0.1f);
            fsm.Update(0.1f);
            Assert.Equal("B", fsm.CurState.Name);
            // In B, 0.6 + 0.1 = 0.7 seconds is below 1, so B stays; the next 0.6 brings the total
            // to 1.3, and C is current after the update that follows.
            fsm.Update(0.6f);
            fsm.Update(0.1f);
            Assert.Equal("B", fsm.CurState.Name);
            fsm.Update(0.6f);
            fsm.Update(0.1f);
            Assert.Equal("C", fsm.CurState.Name);
            // C has no transfer to A, so ChangeState returns false, and Logs must have caught at
            // least one console message from the attempt.
            Assert.NotEmpty(Logs(() => Assert.False(fsm.ChangeState("A"))));
        }

        [Fact]
        public void FsmConditionTransferOverFramesRunsOnceWithoutErrors()
        {
            var fsm = new FSM<object>("fw");
            var slow = new Slow();
            // The Slow instance is the transfer from A to B, behind a condition that is always
            // true.
            fsm.AddState("A").AddTransfer("B", slow).AddCondition(d => true);
            fsm.AddState("B");
            fsm.Start("A");
            // Five updates are more than the three that Slow needs. One enter and three updates
            // show that the transfer is not restarted after it finishes, and no Error entry may be
            // logged.
            var logs = Logs(() => { for (int i = 0; i < 5; i++) fsm.Update(0.1f); });
            Assert.Equal("B", fsm.CurState.Name);
            Assert.Equal(1, slow.Enters);
            Assert.Equal(3, slow.Updates);
            Assert.DoesNotContain(logs, l => l.StartsWith("Error"));
        }

        [Fact]
        public void ProceduresRegisteredByAttributeRunAndChange()
        {
            Launch();
            var procedure = FrameWork.ProcedureMgr;
            // Run starts the procedure by its registered name and makes it current at once; the
            // frame loop then drives its OnUpdate.
            procedure.Run("FwTestFirst");
            Assert.IsType<FwTestFirst>(procedure.CurProcedureState());
            Assert.True(World.Until(() => FwTestFirst.Updates > 0, 2));
            // Change leaves FwTestFirst and enters FwTestSecond. Leaves being exactly 1 assumes
            // that no earlier test in the process changed away from FwTestFirst.
            procedure.Change("FwTestSecond");
            Assert.True(World.Until(() => FwTestSecond.Enters == 1, 2));
            Assert.Equal(1, FwTestFirst.Leaves);
            Assert.IsType<FwTestSecond>(procedure.CurProcedureState());
        }

        [Fact]
        public void CoroutineHostRunsStopsAndResolvesPromise()
        {
            Launch();
            int counted = 0, stopped = 0;
            bool done = false;
            IEnumerator Count(Action tick, int n)
            {
                // Calls tick, then yields one frame, n times.
                for (int i = 0; i < n; i++) { tick(); yield return null; }
            }
            // ToPromise resolves once the enumerator finishes, here after three ticks.
            FrameWork.CoroutineMgr.ToPromise(Count(() => counted++, 3)).Then(() => { done = true; });
            var forever = Count(() => stopped++, 1000);
            // A 1000-step coroutine that can only end within this test by being stopped.
            FrameWork.CoroutineMgr.StartCoroutine(forever);
            Assert.True(World.Until(() => done, 2));
            Assert.Equal(3, counted);
            FrameWork.CoroutineMgr.StopCoroutine(forever);
            int at = stopped;
            // Two more frames leave stopped unchanged after StopCoroutine is called with the same
            // enumerator instance.
            EngineLoop.Step();
            EngineLoop.Step();
            Assert.Equal(at, stopped);
        }

        [Fact]
        public void LocalStorageSurvivesReloadAndDeletes()
        {
            Launch();
            var store = FrameWork.LocalStorageMgr;
            store.Save("fw.list", new List<int> { 1, 2 });
            store.Save("fw.gone", "x");
            store.Delete("fw.gone");
            // The values are read back after PlayerPrefs.Reload, so Save and Delete must have
            // reached PlayerPrefs and not only a copy kept by the manager.
            PlayerPrefs.Reload();
            Assert.Equal(new[] { 1, 2 }, store.Load<List<int>>("fw.list"));
            Assert.False(store.Has("fw.gone"));
            // Load with a default returns that default for a missing key.
            Assert.Equal("none", store.Load("fw.gone", "none"));
        }

        /// <summary>A loopback server: /bad answers text that isn't JSON, /silent never answers, else an echo.</summary>
        private static HttpListener Serve(out string url)
        {
            // Binding a TcpListener to port 0 lets the OS pick a free port; the listener is
            // stopped so that HttpListener can take that port for its prefix.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
            probe.Stop();
            var listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            Task.Run(async () =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext ctx;
                    // GetContextAsync throws once the listener is disposed at the end of the test,
                    // which ends this loop.
                    try { ctx = await listener.GetContextAsync(); } catch { return; }
                    var request = ctx.Request;
                    // /silent requests are never answered or closed, so the client can only finish
                    // by its own timeout.
                    if (request.Url.AbsolutePath == "/silent") continue;
                    var body = new StreamReader(request.InputStream).ReadToEnd();
                    // /bad answers "not json"; every other path echoes the method, query string,
                    // body, Authorization header and content type as Reply JSON.
                    var reply = request.Url.AbsolutePath == "/bad" ? "not json" : JsonConvert.SerializeObject(new Reply
                        { method = request.HttpMethod, query = request.Url.Query, body = body, auth = request.Headers["Authorization"], type = request.ContentType });
                    var bytes = Encoding.UTF8.GetBytes(reply);
                    ctx.Response.OutputStream.Write(bytes);
                    ctx.Response.Close();
                }
            });
            return listener;
        }

        /// <summary>
        /// Waits up to the given seconds for the promise and returns whether it resolved, with its
        /// value, or default when it did not.
        /// </summary>
        private static (bool settled, T value) Settle<T>(Promise<T> promise, float seconds)
        {
            bool settled = false;
            T value = default;
            promise.Then(r => { value = r; settled = true; });
            // The wait's own result is not used; settled reports the outcome.
            World.Until(() => settled, seconds);
            return (settled, value);
        }

        [Fact]
        public void HttpGetAndPostReachLoopbackServer()
        {
            EngineLoop.Step();
            using var listener = Serve(out var url);
            // The fields of the query object become the query string "?a=1&b=x".
            var get = Settle(Http.Get<Reply>(url + "get", new Query()), 5).value;
            Assert.Equal("GET", get.method.ToUpperInvariant());
            Assert.Equal("?a=1&b=x", get.query);
            // Dictionary values are escaped, the space as %20 and the & as %26, so "x y&z" stays a
            // single value.
            Assert.Equal("?b=x%20y%26z", Settle(Http.Get<Reply>(url + "get", new Dictionary<string, IConvertible> { { "b", "x y&z" } }), 5).value.query);
            var headers = new Dictionary<string, string>();
            // Post sends the object as JSON, adds the token as a Bearer Authorization header and
            // sets the content type to application/json.
            var post = Settle(Http.Post<Reply>(url + "post", new Query(), new Http.HttpPostRequestParam { Token = "t", Headers = headers }), 5).value;
            Assert.Equal("POST", post.method.ToUpperInvariant());
            Assert.Equal("{\"a\":1,\"b\":\"x\"}", post.body);
            Assert.Equal("Bearer t", post.auth);
            Assert.Equal("application/json", post.type);
            post = Settle(Http.Post<Reply>(url + "post", new Query(), new Http.HttpPostRequestParam { Token = "u", Headers = headers }), 5).value;
            Assert.Equal("Bearer u", post.auth);          // the same headers with a new token
        }

        [Fact]
        public void HttpResolvesDefaultOnInvalidJsonAndOnDefaultTimeout()
        {
            EngineLoop.Step();
            using var listener = Serve(out var url);
            // /bad returns text that isn't JSON, yet the promise still resolves, with null, and
            // does not reject.
            Assert.Equal((true, null), Settle(Http.Get<Reply>(url + "bad"), 5));
            // /silent never answers, so the promise resolves with null after the default timeout,
            // which has to be shorter than the 4 seconds allowed here.
            Assert.Equal((true, null), Settle(Http.Get<Reply>(url + "silent"), 4));
        }

        [Fact]
        public void TimeStampFallsBackToLocalClockWithoutServer()
        {
            Launch();
            // No time server answers in this test, so SyncTimeStamp resolves false.
            var (settled, synced) = Settle(FrameWork.TimeStampMgr.SyncTimeStamp(), 5);
            Assert.True(settled);
            Assert.False(synced);
            // Millisecond then follows the local clock, checked to within a second of the current
            // Unix time in milliseconds.
            Assert.InRange(FrameWork.TimeStampMgr.Millisecond - DateTimeOffset.Now.ToUnixTimeMilliseconds(), -1000, 1000);
        }

        [Fact]
        public void ReportSendsToDebugReporterOncePerProcedureKey()
        {
            var report = new Report();
            // Even when created with an empty class list, the report still writes console lines
            // through its debug reporter.
            report.CreateReport(new List<AssemblyClassLoadData>());
            var logs = Logs(() =>
            {
                report.ReportGameEnterProcedure(1, "first");
                // A second enter with the same procedure key 1 is dropped, so only two lines
                // arrive: the first enter and the custom event.
                report.ReportGameEnterProcedure(1, "again");
                report.ReportCustom("fw", new FwData());
            });
            Assert.Equal(2, logs.Count);
            Assert.Contains("<procedureKey:1><procedureValue:first>", logs[0]);
            Assert.Contains("<customEventKey:fw><customEventValueJson:{\"a\":1}>", logs[1]);
        }

        [Fact]
        public void ApplicationEventHidesShowsAfterPreparationAndQuits()
        {
            Launch();
            var events = FrameWork.ApplicationEventMgr;
            var log = new List<string>();
            // The preparation handler holds the show event back until the test calls Resolve.
            var preparation = new Preparation();
            events.OnHideEvent = () => log.Add("hide");
            events.OnShowEvent = () => log.Add("show");
            events.OnQuitEvent = () => log.Add("quit");
            events.BeforeShowEventHandler = preparation;
            try
            {
                // Pausing the loop raises "hide", and the reflected quit call below raises "quit".
                EngineLoop.Pause(true);
                // Quit as the framework behaviour does, but without Application.Quit, which would end
                // the loop and TimeTask for every later test.
                typeof(RENRINO.Unity.FrameWork.Manager.ApplicationEventMgr)
                    .GetMethod("ApplicationQuit", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                    .Invoke(events, null);
                EngineLoop.Pause(false);
                // After unpausing, the manager asks the preparation handler for its promise, and
                // "show" waits until that promise resolves.
                Assert.True(World.Until(() => preparation.Resolve != null, 2));
                Assert.Equal(new[] { "hide", "quit" }, log);
                preparation.Resolve();
                Assert.True(World.Until(() => log.Count == 3, 2));
                Assert.Equal("show", log[2]);
            }
            finally
            {
                // The event manager is shared by every test in the process, so its handlers are
                // cleared even when an assertion fails.
                events.OnHideEvent = events.OnShowEvent = events.OnQuitEvent = null;
                events.BeforeShowEventHandler = null;
            }
        }

        private class Preparation : RENRINO.Unity.Project.ApplicationEvent.ApplicationEvent.BeforeShowHandler
        {
            /// <summary>
            /// Holds the resolver of the promise that HandlerBeforeShow returns, so the test
            /// decides when the show event may go ahead.
            /// </summary>
            public Action Resolve;
            public override Promise HandlerBeforeShow() => new Promise(r => Resolve = r);
        }

        [Fact]
        public void ScriptableObjectFaceLoadsSettingFromResources()
        {
            // A path under Assets/Resources loads the asset that holds title "fw" and count 3.
            var face = new ScriptableObjectFace<FwSetting>("Assets/Resources/FrameworkTest/FwSetting.asset");
            Assert.Equal("fw", face.Asset.title);
            Assert.Equal(3, face.Asset.count);
            // A path outside Resources gives a null Asset instead of throwing.
            Assert.Null(new ScriptableObjectFace<FwSetting>("Assets/Config/FwSetting.asset").Asset);
        }

        [Fact]
        public void ExtensionsFindCreateChildrenAndDictionariesIndexBothWays()
        {
            var root = new GameObject("fwRoot");
            var a = root.FindOrCreateChildGameObject("a");
            // A second call with the same name returns the existing child and does not create
            // another.
            Assert.Same(a, root.FindOrCreateChildGameObject("a"));
            // Creates child b under a with the component; FindChildComponent then finds it from
            // root by the slash-separated path "a/b".
            var probe = a.transform.CreateChildComponent<FwProbe>("b");
            Assert.Same(probe, root.FindChildComponent<FwProbe>("a/b"));
            // GetOrAddComponent returns the component that is already present.
            Assert.Same(probe, probe.GetOrAddComponent<FwProbe>());
            Assert.Null(probe.FindChildGameObject("none"));
            // FindDescendant yields a before its child b.
            Assert.Equal(new[] { "a", "b" }, root.FindDescendant().Select(g => g.name));
            // Converting to System.Numerics and back keeps all three components.
            Assert.Equal(new Vector3(1, 2, 3), new Vector3(1, 2, 3).ToSystemVector().ToUnityVector());
            UnityEngine.Object.Destroy(root);

            var kv = new KVDictionary<string, int>();
            kv.Add("x", 1);
            kv.Add("y", 1);
            // ForceAdd replaces x's value with 2, so value 1 maps back only to "y", and removing
            // by value 2 removes key "x".
            kv.ForceAdd("x", 2);
            Assert.True(kv.TryGetKeys(1, out var keys));
            Assert.Equal(new[] { "y" }, keys);
            Assert.True(kv.Remove(2));
            Assert.False(kv.ContainsKey("x"));

            var multi = new MultiDictionary<string, int, string>();
            multi.Add("k", 1, "v");
            // TryAdd refuses a key pair that already exists and keeps "v".
            Assert.False(multi.TryAdd("k", 1, "w"));
            Assert.True(multi.TryGetValue("k", 1, out var value) && value == "v");
            Assert.True(multi.Remove("k", 1));
            // Removing the last inner entry also removes the outer key "k", which leaves the
            // dictionary empty.
            Assert.Empty(multi.Dictionary);
        }

        [Fact]
        public void PrintGoesToEngineConsole()
        {
            EngineLoop.Step();
            // The engine ran the start hook once for the process; another test may have swapped
            // Print's output since, so run the hook again as the engine does.
            typeof(FrameWork).Assembly.GetType("RENRINO.Unity.Core.Debug.Debug")
                .GetMethod("LaunchCheck", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            // The hook has just routed Print back to the engine console, so these messages arrive
            // as console entries.
            var logs = Logs(() =>
            {
                Print.Info("fw {0}", 1);
                Print.Warning("fw 2");
                Print.Error("fw 3");
            });
            // Info arrives as type Log, Warning as Warning and Error as Error, with "fw {0}"
            // formatted to "fw 1"; only the first line of each entry is compared.
            Assert.Equal(new[] { "Log:fw 1", "Warning:fw 2", "Error:fw 3" }, logs.Select(l => l.Split('\n')[0]));
        }
    }
}
