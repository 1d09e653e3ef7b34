/*
 * Drives build mode of the running game through simulated clicks and drags, then checks grid
 * contents, part stock, gold, shown stats and tip messages. StartGame brings the game up once per
 * process and subscribes one listener that adds every battleship tip to a shared list. BuildMode
 * switches to build mode and clears that list, so each test's tip checks see only its own
 * messages. Parts are placed by dragging their WinBuild row onto a cell's view and removed or
 * bought through named buttons. All tests share one game and run in sequence, so tests that change
 * the layout or stock put it back at their end.
 */
using System.Collections.Generic;
using System.Linq;
using Battleship;
using ExcelTable;
using Logic.Define;
using RENRINO.Unity.AutoGenerate;
using RENRINO.Unity.FrameWork;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace RENRINO.Tests
{
    /// <summary>Build mode through typed-input clicks and drags on the game the start program puts up.</summary>
    public class BuildModeTests
    {
        /// <summary>
        /// Tip texts received through eShowBattleshipTip since the last clear; static, because
        /// xUnit makes a new class instance for each test while the subscription is made only once.
        /// </summary>
        static readonly List<string> sTips = new List<string>();
        /// <summary>
        /// Guards the one-time wait and subscription; without it each test would add another
        /// listener and each tip would be recorded several times.
        /// </summary>
        static bool sStarted;

        /// <summary>Starts the game once per process through the example's Host and waits for PROCEDURE_GAME.</summary>
        internal static void StartGame()
        {
            // Called on every entry, before the guard, so the engine loop is stepped each time
            // even though the game itself is started only once.
            GameStart.Run();
            if (sStarted) return;
            sStarted = true;
            // The ToBuild button only exists on the game screen in battle mode, so its presence
            // marks the end of the launch; the limit here is 30.
            Assert.True(World.Until(() => Host.Find("ToBuild") != null, 30));
            Assert.IsType<Procedure_Game>(FrameWork.ProcedureMgr.CurProcedureState());
            FrameWork.EventMgr.On<string, int>(EnumUIEvent.eShowBattleshipTip, (msg, type) => sTips.Add(msg));
        }

        static PlayerBattleship Ship => GameController.Instance.PlayerBattleship;
        static M_Battleship Model => MVC.GetModel<M_Battleship>();
        static BattleshipGridView View(BattleshipGrid grid) => (BattleshipGridView)grid.View;
        /// <summary>
        /// Takes the table text and puts the name in place of "{0}"; with the default empty name
        /// the placeholder is simply removed.
        /// </summary>
        static string Tip(int id, string name = "") => TD_warning.Data(id).content.Replace("{0}", name);
        /// <summary>
        /// Tips come through an event and may land in a later frame, so the list is polled with a
        /// limit of 2 rather than checked once.
        /// </summary>
        static bool TipShown(string tip) => World.Until(() => sTips.Contains(tip), 2);

        static void BuildMode()
        {
            StartGame();
            if (Host.Find("ToBattle") == null) BattleTests.Calm();
            // Click returns false when ToBuild is absent, meaning build mode is already on and
            // there is nothing to wait for; the list is cleared afterwards so earlier tips can't
            // satisfy this test's checks.
            if (Host.Click("ToBuild")) Assert.True(World.Until(() => Host.Find("ToBattle") != null, 2));
            sTips.Clear();
        }

        /// <summary>
        /// Each child of the "Content" transform is one row of the build window's part list; a
        /// child without the row behaviour yields null.
        /// </summary>
        static IEnumerable<WinBuild_PartBehaviour> Rows() => Host.Find("Content").transform.Cast<Transform>().Select(row => row.GetComponent<WinBuild_PartBehaviour>());

        /// <summary>The part's row in WinBuild (first page) dragged onto that cell.</summary>
        static void DragPart(int buildId, BattleshipGrid grid)
        {
            // Rows are matched by their shown name from the building table; First throws when the
            // part has no row on the page.
            var row = Rows().First(r => r.Text_Name.text == TD_building.Data(buildId).name);
            // The drag starts on the row's drag node with no offset and ends at the cell view's
            // world position, so the drop lands on that cell.
            PointerDriver.Drag(row.Drag_DrapNode.gameObject, Vector2.zero, View(grid).transform.position);
        }

        [Fact]
        public void ToBuildRefusedUnlessIdleThenBuildModeAndBack()
        {
            StartGame();
            if (Host.Click("ToBattle")) Assert.True(World.Until(() => Host.Find("ToBuild") != null, 2));
            sTips.Clear();
            // The state is set to battle only around the click, so the click is refused with tip
            // 106 and the ship stays in battle model; it is reset to idle straight after so the
            // next click can succeed.
            Ship.BattleshipState = EnumBattleshipState.eBattle;
            Host.Click("ToBuild");
            Ship.BattleshipState = EnumBattleshipState.eIdle;
            Assert.True(TipShown(Tip(106)));
            Assert.True(Ship.IsBattleModel);

            Host.Click("ToBuild");
            Assert.True(World.Until(() => Host.Find("ToBattle") != null && Host.Find("ToBuild") == null, 2));
            Assert.NotNull(Host.Find("GoldCount"));
            Assert.False(Ship.IsBattleModel);
            Assert.True(GameController.Instance.playerView.buildView.enabled);
            Assert.All(Ship.MapGridList, grid => Assert.False(grid.Model.IsBattleModel));
            var camera = GameController.Instance.playerView.camera.transform;
            // The camera moves over several frames, so the test waits until its z reaches the
            // build-mode maximum exactly.
            Assert.True(World.Until(() => camera.position.z == Game.GameDefine.BuildModelCameraMaxPositionZ, 1));

            Host.Click("ToBattle");
            Assert.True(World.Until(() => Host.Find("ToBuild") != null && Host.Find("ToBattle") == null, 2));
            Assert.True(Ship.IsBattleModel);
            Assert.False(GameController.Instance.playerView.buildView.enabled);
        }

        [Fact]
        public void DropPlacesPartOnLegalCellOnly()
        {
            BuildMode();
            var deck = Model.FindBattleshipPart(Game.GameDefine.TerrainId);
            int free = deck.FreeCount;
            // Taken before any drag: its count is the expected number of highlighted cells, and
            // its first cell is the target of the legal drop.
            var legal = Ship.FindCanBuildGridsByBuildId(deck.Building.id).ToList();
            int shown = 0;
            // The highlights are read on every frame of the drag and the largest count is kept,
            // since they need not stay visible after the drop.
            System.Action count = () => shown = System.Math.Max(shown, Ship.MapGridList.Count(g => View(g).Image_CanBuildTerrainTip.gameObject.activeSelf));
            EngineLoop.FrameTick += count;
            // The drop on the cell at MapGridPos.Zero is expected to change nothing: stock stays
            // the same and no tip is shown.
            DragPart(deck.Building.id, Ship.GetMapGrid(MapGridPos.Zero));
            EngineLoop.FrameTick -= count;
            Assert.Equal(legal.Count, shown);
            Assert.Equal(free, deck.FreeCount);
            Assert.Empty(sTips);

            var wight = Host.Find("Wight").GetComponent<Text>();
            // Other tests change the ship outside the game's flow: its shown stats are refreshed first.
            FrameWork.EventMgr.EmitInCurFrame(EnumGameEvent.eRefreshBattleshipProperty);
            // Read after the refresh, so the expected weight starts from the ship's current state.
            int before = (int)Model.PlayerBattleshipProperty.CurWight;
            DragPart(deck.Building.id, legal[0]);
            Assert.Equal(EnumBattleshipGridTerrainType.eGround, legal[0].Model.TerrainType);
            Assert.Equal(free - 1, deck.FreeCount);
            Assert.True(TipShown(Tip(107, deck.Building.name)));
            // The shown weight must become the old value plus the part's weight, for example 100
            // before and a part weight of 5 give "105".
            Assert.True(World.Until(() => wight.text == (before + deck.Building.wight).ToString(), 1));

            // Not enough energy for the shield, and none free of the core: both refused.
            DragPart(4001, legal[0]);
            Assert.True(TipShown(Tip(104)));
            // The core's stock is forced to zero to get a refusal, then restored from
            // FreeBattleshipPartDic, which still holds the unchanged count.
            Model.FindBattleshipPart(2001).FreeCount = 0;
            DragPart(2001, legal[0]);
            Model.FindBattleshipPart(2001).FreeCount = Model.FreeBattleshipPartDic[2001];
            // Neither refused drop put a building on the cell; an id of 0 means the cell holds
            // none.
            Assert.Equal(0, legal[0].Model.ConstructionID);
        }

        [Fact]
        public void ATipSlidesInAndResolvesEachTimeItIsShown()
        {
            StartGame();
            // A separate tip instance is made from the prefab, so the game's own tip is untouched;
            // it is destroyed at the end.
            var tip = Object.Instantiate(Resources.Load<GameObject>(GlobalConst.PREFAB_URL_WIN_TOP_TIP)).GetComponent<WinTop_Tip>();
            var layout = tip.GetComponent<WinTop_TipBehaviour>().Transform_Layout;
            var shown = 0;
            // Show returns a promise that resolves once the tip is done; a second Show must slide
            // the layout back to x = 0 and resolve again.
            tip.Show("a", 1).Then(() => shown++);
            Assert.True(World.Until(() => shown == 1, 5));
            tip.Show("b", 2).Then(() => shown++);
            Assert.True(World.Until(() => layout.localPosition.x == 0, 1));
            Assert.True(World.Until(() => shown == 2, 5));
            Object.Destroy(tip.gameObject);
        }

        [Fact]
        public void DeleteToolRemovesPartAndReturnsItToStock()
        {
            BuildMode();
            var core = Ship.GroundGridList.First(g => g.Model.ConstructionID == 2001);
            // Clicking "Build" at the cell's position selects that cell; the following "Delete"
            // acts on it, and for the core it is refused with tip 105.
            Host.Click("Build", View(core).transform.position);
            Host.Click("Delete");
            Assert.True(TipShown(Tip(105)));
            Assert.Equal(2001, core.Model.ConstructionID);

            var gun = Ship.GroundGridList.First(g => g.Model.ConstructionID == 8001);
            var part = Model.FindBattleshipPart(8001);
            int free = part.FreeCount;
            var attack = Host.Find("Attack").GetComponent<Text>();
            // The shown attack is parsed so the expected value after removal can be computed as
            // the old value minus the part's attack.
            int before = int.Parse(attack.text);
            Host.Click("Build", View(gun).transform.position);
            Host.Click("Delete");
            Assert.Equal(0, gun.Model.ConstructionID);
            Assert.Equal(free + 1, part.FreeCount);
            Assert.True(TipShown(Tip(108, part.Building.name)));
            Assert.True(World.Until(() => attack.text == (before - part.Building.att).ToString(), 1));
            // Puts the gun back through the ship directly, so later tests find the same layout.
            Ship.AddBattleshipGrid(8001, gun.Pos);
        }

        [Fact]
        public void AddBuysPartWhenNoneFreeAndRefusesWithTooLittleGold()
        {
            BuildMode();
            var shield = Model.FindBattleshipPart(4001);
            var items = MVC.GetModel<M_Global>().ItemDic;
            int gold = items[1];
            // Both the dictionary and the part's own count are set to zero, so the row switches to
            // its buy state once the list is refreshed.
            Model.FreeBattleshipPartDic[4001] = shield.FreeCount = 0;
            FrameWork.EventMgr.Emit(EnumUIEvent.eUpdateBattleshipPart);
            Assert.True(World.Until(() => Host.Find("Add") != null, 1));
            // The row in buy state is the one whose wait-add container is visible; its count is
            // shown in red.
            var row = Rows().First(r => r.Transform_WaitAddContainer.gameObject.activeSelf);
            Assert.Equal(GlobalConst.ColorOfRed, row.Text_Count.color);

            Host.Click("Add");
            Assert.Equal(1, shield.FreeCount);
            Assert.Equal(gold - shield.Building.cost, items[1]);
            // Reloading the preferences proves the new gold value was written to storage, not only
            // kept in memory.
            PlayerPrefs.Reload();
            Assert.Equal(gold - shield.Building.cost, FrameWork.LocalStorageMgr.Load<Dictionary<int, int>>("LOCAL_STORAGE_ITEMS")[1]);

            // One gold short of the price: the purchase must be refused with tip 109, leaving
            // stock at zero and gold unchanged.
            items[1] = shield.Building.cost - 1;
            Model.FreeBattleshipPartDic[4001] = shield.FreeCount = 0;
            FrameWork.EventMgr.Emit(EnumUIEvent.eUpdateBattleshipPart);
            Assert.True(World.Until(() => Host.Find("Add") != null, 1));
            Host.Click("Add");
            Assert.True(TipShown(Tip(109)));
            Assert.Equal(0, shield.FreeCount);
            Assert.Equal(shield.Building.cost - 1, items[1]);
            items[1] = gold;
            // Leaves gold as it was and the shield with 50 in stock, so later tests can count on
            // shield stock being available.
            Model.FreeBattleshipPartDic[4001] = shield.FreeCount = 50;
        }

        [Fact]
        public void LayoutAndStockAreSavedAndLoaded()
        {
            BuildMode();
            // Puts terrain on the first legal cell, so the saved layout differs from the starting
            // one.
            DragPart(Game.GameDefine.TerrainId, Ship.FindCanBuildGridsByBuildId(Game.GameDefine.TerrainId).First());
            Assert.True(TipShown(Tip(107, TD_building.Data(Game.GameDefine.TerrainId).name)));
            PlayerPrefs.Reload();
            // Built after the reload, so its grids can only come from what was saved.
            var loaded = new PlayerBattleship();
            // Both sides are sorted by Id, so only the (Id, building) pairs are compared, not the
            // order of the lists.
            Assert.Equal(Ship.GroundGridList.Select(g => (g.Id, g.Model.ConstructionID)).OrderBy(g => g.Id), loaded.GroundGridList.Select(g => (g.Id, g.Model.ConstructionID)).OrderBy(g => g.Id));
            Assert.Equal(Model.FreeBattleshipPartDic, FrameWork.LocalStorageMgr.Load<Dictionary<int, int>>("LOCAL_STORAGE_BATTLESHIP_PART"));
        }
    }
}
