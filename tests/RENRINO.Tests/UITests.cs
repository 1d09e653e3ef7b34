/*
 * Tests the UI window manager, tips, reward ads, SDK setup and MVC registration by driving each
 * one through the engine loop. The window subclasses register keys 901–905 with a prefab path, a
 * layer key and an optional group, and they count update ticks. TestWinSlow and TestTip store
 * their callbacks in static fields, so a test can finish a show or a tip action by hand. Each test
 * that needs the framework calls Launch first, then uses Wait or World.Until to step the loop
 * until a promise or condition settles. The static fields, including the cached canvas, keep their
 * values across tests in the process.
 */
using System;
using System.Linq;
using RENRINO.Core.Promise;
using RENRINO.Unity.Component;
using RENRINO.Unity.FrameWork;
using RENRINO.Unity.Project.AD;
using RENRINO.Unity.Project.UI;
using RENRINO.Unity.Project.UI.Layer;
using RENRINO.Unity.Project.UI.Tip;
using RENRINO.Unity.Project.UI.View;
using RENRINO.Unity.SDK;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace RENRINO.Tests
{
    /// <summary>
    /// Counts OnUpdate and OnFixedUpdate calls, so a test can tell whether the framework ticks an
    /// open window.
    /// </summary>
    public class TestWin : WindowView<BehaviourBinder>
    {
        public int Updates, FixedUpdates;
        protected override void OnUpdate(float dt) => Updates++;
        protected override void OnFixedUpdate(float dt) => FixedUpdates++;
    }
    /// <summary>
    /// The third argument is the layer key: windows with 1 are parented under the layer-1 transform
    /// and windows with 2 under layer 2, as the window test asserts. 901 and 902 share layer 1 and
    /// the default group, so opening one hides the other.
    /// </summary>
    [RegisterWindow(901, "UITest/Win", 1)] public class TestWinA : TestWin { }
    [RegisterWindow(902, "UITest/Win", 1)] public class TestWinB : TestWin { }
    /// <summary>
    /// The Fixed group lets 903 stay active next to whichever layer-1 window is on top.
    /// </summary>
    [RegisterWindow(903, "UITest/Win", 2, EnumWindowGroup.Fixed)] public class TestWinFixed : TestWin { }
    /// <summary>
    /// The test expects this higher group to be closed when a lower-group window opens.
    /// </summary>
    [RegisterWindow(904, "UITest/Win", 2, EnumWindowGroup.eLevel1)] public class TestWinPop : TestWin { }
    [RegisterWindow(905, "UITest/Win", 1)] public class TestWinSlow : TestWin
    {
        public static System.Action Go;
        /// <summary>
        /// The show promise settles only when a test invokes Go, so an open of 905 stays pending
        /// and holds the queue.
        /// </summary>
        protected override Promise OnPreShow(object data) => new Promise(resolve => Go = resolve);
    }

    [TipUrl("UITest/Tip")]
    public class TestTip : MonoBehaviour, ITip
    {
        /// <summary>
        /// Both fields are static and hold only the latest values, so tests reset Finish to null
        /// before waiting for a new tip's callback.
        /// </summary>
        public static System.Action Finish;
        public static TestTip Shown;
        public Vector3 InitPosition { get => transform.position; set => transform.position = value; }
        public void Hide() => gameObject.SetActive(false);
        public void Show<TMsg>(TMsg msg) { Shown = this; gameObject.SetActive(true); GetComponent<Text>().text = msg.ToString(); }
        /// <summary>
        /// Nothing plays; the callback is stored so the test chooses when the action ends.
        /// </summary>
        public void PlayAction(System.Action finishCb) => Finish = finishCb;
        public void StopAction() { }
    }

    public class TestAdPlayer : VideoAdPlayer
    {
        public bool Loaded, Skip;
        public string Msg;
        protected override void Load() => Loaded = true;
        /// <summary>
        /// Emits begin, then finish unless Skip is set, then close. The ad test expects OnClose to
        /// receive true only when finish was emitted.
        /// </summary>
        protected override void Watch()
        {
            EmitBeginEvent();
            if (!Skip) EmitFinishEvent();
            EmitCloseEvent();
        }
        protected override void OnCustomMsg(string msg) => Msg = msg;
    }
    public class TestAd : Ad
    {
        /// <summary>
        /// Public so tests can set Skip and read Loaded and Msg; RewardAdPlayer returns this same
        /// instance.
        /// </summary>
        public TestAdPlayer Player = new TestAdPlayer();
        protected override VideoAdPlayer RewardAdPlayer => Player;
    }

    /// <summary>
    /// The Init getter sets the static Inited, which the SDK test reads after CreateSDK to see that
    /// initialisation was reached.
    /// </summary>
    public class TestSdk : ISDK.IInit.IPackage, ISDK.ILogin.IPackage, ISDK.IRealName.IPackage
    {
        /// <summary>
        /// Empty subclasses of the abstract bases. The test expects their login, user data and
        /// real-name calls to resolve without further code.
        /// </summary>
        class I : ABS_Init { }
        class L : ABS_Login { }
        class R : ABS_RealName { }
        public static bool Inited;
        public string DeviceID => "dev";
        public ISDK.IInit Init { get { Inited = true; return new I(); } }
        public ISDK.ILogin Login { get; } = new L();
        public ISDK.IRealName RealName { get; } = new R();
    }

    [RENRINO.Unity.MVC.MVC.Register]
    public class TestModel : RENRINO.Unity.MVC.MVC.Model
    {
        public int Value;
        /// <summary>
        /// Sets 7. TestControl copies the value in OnInitFinish, so Seen == 7 shows the model was
        /// initialised before the control finished.
        /// </summary>
        protected override Promise OnInit() { Value = 7; return Promise.Resolve(); }
    }
    [RENRINO.Unity.MVC.MVC.Register]
    public class TestControl : RENRINO.Unity.MVC.MVC.Control
    {
        public int Seen, Updates;
        protected override void OnInitFinish() => Seen = RENRINO.Unity.MVC.MVC.GetModel<TestModel>().Value;
        protected override void OnUpdate(float dt) => Updates++;
    }
    /// <summary>
    /// Not marked Register, so it is created only when a TestBatch listing it is passed in later.
    /// </summary>
    public class LateControl : RENRINO.Unity.MVC.MVC.Control { }
    /// <summary>The registered classes of an assembly loaded after launch.</summary>
    public class TestBatch : RENRINO.Core.Assembly.IAssemblyData
    {
        /// <summary>
        /// Returned only for RegisterAttribute queries; every other lookup gives an empty array or
        /// null.
        /// </summary>
        readonly Type[] mTypes;
        public TestBatch(params Type[] types) => mTypes = types;
        public Attribute[] GetCustomAttributesFromClassType(Type classType) => new Attribute[0];
        public Attribute[] GetCustomAttributesFromClassType<TClass>() => new Attribute[0];
        public TAttribute GetCustomAttributeFromClassType<TAttribute>(Type classType) where TAttribute : Attribute => null;
        public TAttribute GetCustomAttributeFromClassType<TClass, TAttribute>() where TAttribute : Attribute => null;
        public Type[] GetClassTypesFromCustomAttribute<TAttribute>() where TAttribute : Attribute =>
            typeof(TAttribute) == typeof(RENRINO.Unity.MVC.MVC.RegisterAttribute) ? mTypes : new Type[0];
    }

    public class UITests
    {
        /// <summary>
        /// Cached for the process, so the root and layers are built once even though each test
        /// calls Launch.
        /// </summary>
        static GameObject sCanvas;

        /// <summary>The framework through the game's own launch, and the UI root the start program puts up.</summary>
        internal static GameObject Launch()
        {
            // Calling the empty Init runs World's static constructor, so persistentDataPath points
            // at the temp folder before the framework starts.
            World.Init();
            GameFrameWork.Launch();
            if (sCanvas != null) return sCanvas;
            sCanvas = new GameObject("Canvas");
            // Unity delays Awake on inactive objects, so the root and layer behaviours wake at
            // SetActive(true), after each LayerKey has been assigned.
            sCanvas.SetActive(false);
            sCanvas.AddComponent<RectTransform>().sizeDelta = new Vector2(1080, 1920);
            // Centre of the 1080×1920 rect; the tip test expects a centred tip at exactly this
            // position.
            sCanvas.transform.position = new Vector3(540, 960, 0);
            sCanvas.AddComponent<WindowLayerBehavior_Root>();
            // Creates layers 1 and 2, the two keys used by the RegisterWindow attributes above.
            for (uint key = 1; key <= 2; key++)
            {
                var layer = new GameObject("Layer" + key);
                layer.AddComponent<RectTransform>();
                layer.transform.SetParent(sCanvas.transform);
                layer.AddComponent<WindowLayerBehavior_Normal>().LayerKey = key;
            }
            sCanvas.SetActive(true);
            return sCanvas;
        }

        /// <summary>
        /// Steps the loop for up to 5 seconds and fails the test if the promise has not completed
        /// by then.
        /// </summary>
        static void Wait(Promise p) => Assert.True(World.Until(() => p.IsCompleted, 5));

        /// <summary>
        /// Throws InvalidCastException if the view for that key is not a TestWin.
        /// </summary>
        static TestWin View(int key) => (TestWin)FrameWork.UIMgr.GetWindowView<BehaviourBinder>(key);

        [Fact]
        public void LaunchCreatesManagersRunsInitAndTicks()
        {
            Launch();
            // Every manager from both frameworks must exist after Launch.
            Assert.All(new object[] { FrameWork.CoroutineMgr, FrameWork.TimeStampMgr, FrameWork.AudioMgr, FrameWork.EventMgr,
                FrameWork.LoadMgr, FrameWork.LocalStorageMgr, FrameWork.ProcedureMgr, FrameWork.UIMgr, FrameWork.ApplicationEventMgr,
                GameFrameWork.LaunchMgr, GameFrameWork.ExcelTableMgr, GameFrameWork.SDKMgr, GameFrameWork.ADManager,
                GameFrameWork.ReportMgr, GameFrameWork.ItemChangeEventMgr }, Assert.NotNull);
            Assert.NotNull(GameObject.Find("[FrameWorkBehavior]"));
            // Reporting needs the reporters that GameReportManager.Init creates at the behaviour's Awake.
            GameFrameWork.ReportMgr.ReportCustom("launch");

            // A Fixed window on layer 2; opening it in this test does not disturb other windows.
            Wait(FrameWork.UIMgr.Open(903));
            var view = View(903);
            int updates = view.Updates;
            EngineLoop.RunFor(0.1f);
            // After 0.1 s of loop, both update kinds must have ticked the open window.
            Assert.True(view.Updates > updates && view.FixedUpdates > 0);
            Wait(FrameWork.UIMgr.Close(903));
        }

        [Fact]
        public void WindowsOpenCloseAndGoBackAmongGroupsOnLayers()
        {
            var canvas = Launch();
            var ui = FrameWork.UIMgr;
            UnityEngine.Object.Destroy(UnityEngine.Object.Instantiate(canvas));   // a second root is refused, and its end leaves the first
            // Unity performs Destroy at the end of a frame, so one step lets the copy's teardown
            // run before checking the canvas.
            EngineLoop.Step();
            Assert.NotNull(ui.Canvas);
            // "a" is the show data; the assertion after closing 902 checks that 901 still carries
            // it.
            Wait(ui.Open(901, "a"));
            Assert.True(ui.IsActive(901));
            Assert.Same(ui.GetWindowLayerRectTransform(1), View(901).Transform.parent);

            Wait(ui.Open(902));                      // same group: hides the one below
            Assert.True(ui.IsShowing(901) && !ui.IsActive(901) && ui.IsActive(902));
            Wait(ui.Open(903));                      // a Fixed window stays beside
            Assert.True(ui.IsActive(902) && ui.IsActive(903));
            Assert.Same(ui.GetWindowLayerRectTransform(2), View(903).Transform.parent);

            Wait(ui.Close(902));                     // back to the one below
            Assert.True(ui.IsActive(901) && !ui.IsShowing(902));
            Assert.Equal("a", View(901).ShowData);

            Wait(ui.Open(904));                      // a higher group over it, closed by a lower open
            Assert.True(ui.IsActive(904) && ui.IsActive(901));
            Assert.Equal(ui.GetWindowLayerRectTransform(2).childCount - 1, View(904).Transform.GetSiblingIndex());   // drawn on top
            Wait(ui.Open(902));
            Assert.False(ui.IsShowing(904));
            // Filtering to keys above 900 counts only the windows registered here, whatever else
            // is showing.
            Assert.Equal(new[] { 901, 902, 903 }, ui.FindShowingWindowViewKeyArray().Where(k => k > 900).OrderBy(k => k));
            // Closes everything so later tests start with no test windows open.
            Wait(ui.Close(902)); Wait(ui.Close(901)); Wait(ui.Close(903));

            ui.ShowTipInCenter<TestTip, string>("first");   // both load at once: the first gives way to the second
            ui.ShowTipInCenter<TestTip, string>("second");
            // Waits until the latest shown tip displays the second text.
            Assert.True(World.Until(() => TestTip.Shown?.GetComponent<Text>().text == "second", 5));
            // Exactly one TestTip child may sit directly under the canvas after the two
            // overlapping requests.
            Assert.Single(canvas.transform.Cast<Transform>(), t => t.GetComponent<TestTip>() != null);
            EngineLoop.RunFor(0.1f);                 // both actions have started
            // Cleared so the wait below sees only the callback set by the "hello" tip.
            TestTip.Finish = null;
            ui.ShowTipInCenter<TestTip, string>("hello");
            Assert.True(World.Until(() => TestTip.Finish != null, 5));
            var tip = TestTip.Shown;
            Assert.Same(canvas.transform, tip.transform.parent);
            Assert.Equal("hello", tip.GetComponent<Text>().text);
            // The centred tip takes the canvas position (540, 960, 0).
            Assert.Equal(canvas.transform.position, tip.transform.position);
            // Ending the action must hide the tip.
            TestTip.Finish();
            Assert.False(tip.gameObject.activeInHierarchy);

            TestTip.Finish = null;
            ui.ShowTipInCenter<TestTip, string>("a");
            Assert.True(World.Until(() => TestTip.Finish != null, 5));
            // Kept so the first tip's action can be ended after the second tip has replaced it.
            var finishA = TestTip.Finish;
            TestTip.Finish = null;
            ui.ShowTipInCenter<TestTip, string>("b");
            Assert.True(World.Until(() => TestTip.Finish != null, 5));
            finishA();                               // the replaced tip's action ends late
            // The late callback must not hide the tip that is now showing.
            Assert.True(TestTip.Shown.gameObject.activeInHierarchy);
            TestTip.Finish();
        }

        [Fact]
        public void QueuedOperationThatThrowsDoesNotLockTheQueue()
        {
            Launch();
            var ui = FrameWork.UIMgr;
            bool failed = false;
            // 999 has no window registered here; the test expects this queued open to be rejected
            // and caught.
            ui.OpenByQueue(999).Catch(e => { failed = true; });
            Assert.True(World.Until(() => failed, 5));
            // The next queued operation must still run after the failure.
            Wait(ui.OpenByQueue(901));
            Assert.True(ui.IsActive(901));
            Wait(ui.CloseByQueue(901));

            failed = false;
            ui.OpenByQueue(905);
            Assert.True(World.Until(() => TestWinSlow.Go != null, 5));   // 905 is opening, so the next two wait in the queue
            ui.OpenByQueue(999).Catch(e => { failed = true; });
            // Runs the loop while 905 is held, to check that neither queued request gets ahead of
            // it.
            EngineLoop.RunFor(0.1f);
            var open = ui.OpenByQueue(901);
            EngineLoop.RunFor(0.1f);
            // Releases 905's show; the queue then rejects 999 and opens 901.
            TestWinSlow.Go();
            Wait(open);
            Assert.True(failed && ui.IsActive(901));
            Wait(ui.CloseByQueue(905)); Wait(ui.CloseByQueue(901));
        }

        [Fact]
        public void BinderLooksUpBoundComponents()
        {
            // The same prefab the windows load. The binder maps child names to their bound
            // components.
            var go = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("UITest/Win"));
            var binder = go.GetComponent<BehaviourBinder>();
            Assert.Same(go.transform.Find("Title").GetComponent<Text>(), binder["Title"]);
            // An unbound name gives null, not an exception.
            Assert.Null(binder["None"]);
        }

        [Fact]
        public void GridViewRefreshedWhileItsPrefabsLoadKeepsOneViewEach()
        {
            Launch();
            // Table data is loaded before the grid model is set up and given construction ids.
            Wait(GameFrameWork.ExcelTableMgr.Load());
            var grid = new Battleship.BattleshipGrid { Model = new Battleship.BattleshipGridModel(0) };
            grid.Model.OnSet();
            grid.Model.TerrainType = Battleship.EnumBattleshipGridTerrainType.eGround;
            grid.Model.ConstructionID = 8001;
            var view = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Grid")).GetComponent<Battleship.BattleshipGridView>();
            GameObject terrain = new GameObject("Terrain"), construction = new GameObject("Construction");
            // The child counts of these containers are checked at the end.
            view.SetContainer(terrain, construction);
            view.MapGrid = grid;
            // A prefab's first load takes a frame: the ground cell is refreshed twice meanwhile.
            view.RefreshTerrain();
            view.RefreshTerrain();
            view.RefreshConstruction();
            // Two steps give the pending prefab loads time to finish.
            EngineLoop.Step(); EngineLoop.Step();
            // Another building: refreshed twice while its prefab loads.
            grid.Model.ConstructionID = 8002;
            view.RefreshConstruction();
            view.RefreshConstruction();
            EngineLoop.Step(); EngineLoop.Step();
            // One terrain view and one construction view, despite the repeated refreshes and the
            // construction change.
            Assert.Equal((1, 1), (terrain.transform.childCount, construction.transform.childCount));
        }

        [Fact]
        public void RockerDragGivesDirection()
        {
            var go = new GameObject("Rocker");
            go.AddComponent<RectTransform>().sizeDelta = new Vector2(400, 400);
            // The knob's z is recorded during the drag to check that it stays on the z=50 plane.
            go.transform.position = new Vector3(0, 0, 50);   // a canvas plane away from depth zero
            var rocker = go.AddComponent<RENRINO.Unity.Component.Rocker>();
            Vector2 dir = default, power = default;
            float knobZ = 0;
            rocker.OnDragEvent += (d, p) => { dir = d; power = p; knobZ = go.transform.Find("[point]").position.z; };
            // The drag moves from (10,10) to (10,60), a change of (0,50) straight up, so the
            // expected direction is (0,1). The test expects a power of 0.5 for that move.
            PointerDriver.Drag(go, new Vector2(10, 10), new Vector2(10, 60));
            Assert.Equal(new Vector2(0, 1), dir);
            Assert.Equal(0.5f, power.y, 3);
            Assert.Equal(50f, knobZ);
        }

        [Fact]
        public void ArrowPointsAtTarget()
        {
            var go = new GameObject("Arrow");
            go.AddComponent<RectTransform>().sizeDelta = new Vector2(100, 100);
            var arrow = new GameObject("Head");
            arrow.transform.SetParent(go.transform);
            var ctl = go.AddComponent<ArrowControllerOfCircle>();
            ctl.arrowGo = arrow;
            // The head's rest direction points along +x.
            ctl.arrowOriginVector = new Vector2(1, 0);
            ctl.SetArrowActive(true);
            ctl.UpdateOriginPos(Vector2.zero);
            // Origin (0,0) to target (0,5) points along +y. Turning from the +x rest vector gives
            // 90° about z, and the head is placed at radius 50, half the 100-unit width, so it
            // sits at (0, 50).
            ctl.UpdateTargetPos(new Vector2(0, 5));
            // Two steps let the controller apply the new positions.
            EngineLoop.Step(); EngineLoop.Step();
            Assert.Equal(90f, arrow.transform.rotation.eulerAngles.z, 2);
            Assert.Equal(50f, arrow.transform.localPosition.y, 2);   // on the edge of the 100 wide control
            Assert.Equal(0f, arrow.transform.localPosition.x, 2);
        }

        [Fact]
        public void AdapterKeepsFullSafeAreaAndMovesAnchorsInPlace()
        {
            var parent = new GameObject("Screen");
            parent.AddComponent<RectTransform>().sizeDelta = new Vector2(1080, 1920);
            var go = new GameObject("Bar");
            var rt = go.AddComponent<RectTransform>();
            rt.SetParent(parent.transform);
            rt.sizeDelta = new Vector2(100, 100);
            // Near the top edge of the 1920-high parent.
            rt.localPosition = new Vector3(0, 900, 0);
            var before = rt.position;
            go.AddComponent<Adapter>();
            Assert.Equal(before, rt.position);   // the whole screen is safe
            var adapter = go.GetComponent<Adapter>();
            // Anchoring to the top sets anchorMax.y to 1, yet the bar's world position must not
            // move.
            adapter.IsAdapterTop = true;
            Assert.True(adapter.IsAdapterTop);
            Assert.Equal(1f, rt.anchorMax.y);
            Assert.Equal(before, rt.position);
        }

        [Fact]
        public void MvcLaunchCreatesRegisteredModelsAndControls()
        {
            World.Init();
            // Launch builds every class marked Register; Wait steps the loop until their
            // initialisation completes.
            Wait(RENRINO.Unity.MVC.MVC.Launch());
            var control = RENRINO.Unity.MVC.MVC.GetControl<TestControl>();
            Assert.Equal(7, control.Seen);
            // One step is enough for the control's OnUpdate to run.
            EngineLoop.Step();
            Assert.True(control.Updates > 0);

            // A later batch that fails (a class that is neither Model nor Control) leaves the next one free to start.
            var loaded = (Action<RENRINO.Core.Assembly.IAssemblyData>)typeof(RENRINO.Core.Assembly.Assembly)
                .GetField("OnAssemblyLoadEvent", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null);
            // The event field is read by reflection and invoked directly, as if an assembly had
            // loaded. A batch holding string, which is neither model nor control, must throw.
            Assert.ThrowsAny<Exception>(() => loaded(new TestBatch(typeof(string))));
            loaded(new TestBatch(typeof(LateControl)));
            // GetControl may throw before LateControl is registered, so an exception is treated as
            // not ready yet.
            Assert.True(World.Until(() => { try { return RENRINO.Unity.MVC.MVC.GetControl<LateControl>() != null; } catch { return false; } }, 5));
        }

        [Fact]
        public void RewardOnlyWhenTheVideoIsFinished()
        {
            // Both stay null until OnClose runs; Assert.True and Assert.False on a bool? fail on
            // null, so they also check that the callback fired.
            bool? watched = null, skipped = null;
            var ad = new TestAd();
            ad.LoadRewardAd();
            Assert.True(ad.Player.Loaded);
            // The player emits all its events synchronously, so watched is set by the time this
            // call returns.
            ad.WatchRewardAd(new VideoAdData(1) { OnClose = f => watched = f });
            var skip = new TestAd();
            skip.Player.Skip = true;
            skip.WatchRewardAd(new VideoAdData(1) { OnClose = f => skipped = f });
            Assert.True(watched);
            Assert.False(skipped);
            // The skipped watch is expected to send a custom message to the player.
            Assert.NotNull(skip.Player.Msg);
        }

        [Fact]
        public void SdkFromConfigLogsInAndAnswersAdult()
        {
            // The config names TestSdk by its assembly's and type's full names.
            var config = new SDKConfig { assemblyFullName = typeof(TestSdk).Assembly.FullName, classIdFullName = typeof(TestSdk).FullName };
            Wait(RENRINO.Unity.SDK.SDK.CreateSDK(config));
            Assert.True(TestSdk.Inited);
            string code = null; User.Data user = null; User.EnumRealNameResult? age = null;
            RENRINO.Unity.SDK.SDK.Login().Then(c => { code = c; });
            RENRINO.Unity.SDK.SDK.UserData().Then(u => { user = u; });
            // Run<TestSdk> hands the callback the package typed as TestSdk, so its RealName can be
            // reached directly.
            RENRINO.Unity.SDK.SDK.Run<TestSdk>(s => s.RealName.CheckRealName().Then(r => { age = r; }));
            // Waits until the login code, user data and real-name result have all arrived.
            Assert.True(World.Until(() => code != null && user != null && age != null, 5));
            Assert.Equal(User.EnumRealNameResult.eAdult, age);
        }
    }
}
