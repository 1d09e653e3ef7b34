/*
 * Connects game events and UI input to the player battleship and its spare parts. On init it loads
 * free part counts per building from local storage into M_Battleship. It then listens for game
 * events: stat refreshes are copied from the player ship into PlayerBattleshipProperty, part add
 * and remove events change the free counts and save them, and combat or energy events become tip
 * messages from the warning table. UI windows call its public methods to buy parts, switch modes
 * and pass drag and joystick input to the player ship. FreeBattleshipPartDic is shared state, and
 * each change to it is saved back to storage.
 */
using RENRINO.Unity.FrameWork;
using ExcelTable;
using Logic;
using static MVC;
using Game;
using static RENRINO.Unity.FrameWork.FrameWork;

[Register]
public class C_Battleship : Control
{
    /// <summary>
    /// Storage key under which the building id to free count dictionary is saved and loaded.
    /// </summary>
    private const string FREE_BATTLESHIP_PART = "LOCAL_STORAGE_BATTLESHIP_PART";

    private M_Battleship mBattleship => MVC.GetModel<M_Battleship>();
    private C_Global cGlobal => MVC.GetControl<C_Global>();

    protected override RENRINO.Core.Promise.Promise OnInit()
    {
        // Free counts are loaded before handing off to the base init promise.
        LoadFreeBattleshipPart();
        return base.OnInit();
    }

    protected override void OnInitFinish()
    {
        EventMgr.On(EnumGameEvent.eRefreshBattleshipProperty, HandlerUpdatePlayerBattleshipProperty);
        EventMgr.On(EnumGameEvent.eInitPlayerBattleshipGrid, HandlerInitPlayerBattleshipConstruction);
        EventMgr.On<int>(EnumGameEvent.eAddPlayerBattleshipGrid, HandlerAddPlayerBattleshipConstruction);
        EventMgr.On<int>(EnumGameEvent.eRemovePlayerBattleshipGrid, HandlerRemovePlayerBattleshipConstruction);

        EventMgr.On<int>(EnumGameEvent.eDestroyPlayerBattleshipConstruction, HandlerDestroyPlayerBattleshipConstruction);

        EventMgr.On<int>(EnumGameEvent.eCreateEnemyBattleship, HandlerCreateEnemyBattleship);
        EventMgr.On(EnumGameEvent.eEnterBattleRange, HandlerEnemyBattleshipEnterBattleRange);
        EventMgr.On(EnumGameEvent.eEnterAttackRange, HandlerEnemyBattleshipEnterAttackRange);
        EventMgr.On<int>(EnumGameEvent.eDestroyEnemyBattleship, HandlerDestroyEnemyBattleship);

        EventMgr.On(EnumGameEvent.eNotEnoughEnergyToAddConstruction, HandlerNotEnoughEnergyToAddConstruction);
        EventMgr.On(EnumGameEvent.eNotEnoughEnergyToRemoveConstruction, HandlerNotEnoughEnergyToRemoveConstruction);
    }

    protected override void OnDispose()
    {
        // Unsubscribes this control's handlers registered in OnInitFinish.
        EventMgr.Off(this);
    }

    /// <summary>
    /// Fills FreeBattleshipPartDic from storage, or on first run gives every building 50 free
    /// parts. It then copies each count onto the matching BattleshipPart, and buildings absent from
    /// the dictionary get 0. It walks BattleshipPartList, so that list must already be built by
    /// M_Battleship or no part receives a count.
    /// </summary>
    private void LoadFreeBattleshipPart()
    {
        mBattleship.FreeBattleshipPartDic = LocalStorageMgr.Load<System.Collections.Generic.Dictionary<int, int>>(FREE_BATTLESHIP_PART, null);
        if (mBattleship.FreeBattleshipPartDic is null)
        {
            mBattleship.FreeBattleshipPartDic = new System.Collections.Generic.Dictionary<int, int>();
            foreach (TD_building build in TD_building.AllData())
            {
                // Add throws on a repeated key, so building ids from the table must be unique.
                mBattleship.FreeBattleshipPartDic.Add(build.id, 50);
            }
        }

        foreach (BattleshipPart part in mBattleship.BattleshipPartList)
        {
            int buildId = part.Building.id;
            part.FreeCount = mBattleship.FreeBattleshipPartDic.ContainsKey(buildId) ? mBattleship.FreeBattleshipPartDic[buildId] : 0;
        }
    }

    /// <summary>
    /// Refreshes every part's free count and used count, reading the used count from the player
    /// ship's BuildingDic, then saves only the free dictionary. Used counts are not stored here and
    /// are rebuilt from the ship each time.
    /// </summary>
    private void SaveFreeBattleshipPart()
    {
        foreach (BattleshipPart part in mBattleship.BattleshipPartList)
        {
            int buildId = part.Building.id;
            part.FreeCount = mBattleship.FreeBattleshipPartDic.ContainsKey(buildId) ? mBattleship.FreeBattleshipPartDic[buildId] : 0;
            part.UseCount = mBattleship.Player.BuildingDic.ContainsKey(buildId) ? mBattleship.Player.BuildingDic[buildId] : 0;
        }

        LocalStorageMgr.Save<System.Collections.Generic.Dictionary<int, int>>(FREE_BATTLESHIP_PART, mBattleship.FreeBattleshipPartDic);
    }

    /// <summary>
    /// Copies the ship's initial energy and HP as totals and its running stats as current values,
    /// then tells the UI to redraw. Example: initial energy 100 and running energy 40 give
    /// EnergyProgress 0.4.
    /// </summary>
    private void HandlerUpdatePlayerBattleshipProperty()
    {
        Battleship.Battleship player = Game.BattleshipMgr.Instance.GetPlayerBattleship();

        mBattleship.PlayerBattleshipProperty.TotalEnergy = player.InitProperty.Energy;
        mBattleship.PlayerBattleshipProperty.TotalHp = player.InitProperty.Hp;
        mBattleship.PlayerBattleshipProperty.CurEnergy = player.RunProperty.Energy;
        mBattleship.PlayerBattleshipProperty.CurPower = player.RunProperty.Power;
        mBattleship.PlayerBattleshipProperty.CurAttack = player.RunProperty.Attack;
        mBattleship.PlayerBattleshipProperty.CurDefense = player.RunProperty.Defense;
        mBattleship.PlayerBattleshipProperty.CurWight = player.RunProperty.Wight;
        mBattleship.PlayerBattleshipProperty.CurHp = player.RunProperty.Hp;

        EventMgr.Emit(EnumUIEvent.eUpdateBattleshipProperty);
    }

    private void HandlerInitPlayerBattleshipConstruction()
    {
        // Sets only UseCount from the player's BuildingDic; FreeCount keeps whatever was last
        // loaded or saved.
        foreach (BattleshipPart part in mBattleship.BattleshipPartList)
        {
            int buildId = part.Building.id;
            part.UseCount = mBattleship.Player.BuildingDic.ContainsKey(buildId) ? mBattleship.Player.BuildingDic[buildId] : 0;
        }
    }

    private void HandlerDestroyPlayerBattleshipConstruction(int destroyBuildId)
    {
        // The warning lookup is null-guarded, but the building row is dereferenced directly, so
        // destroyBuildId must exist in the building table.
        var warning = TD_warning.DataOrNull(TD_building.DataOrNull(destroyBuildId).warnningId);
        if (!string.IsNullOrEmpty(warning?.content))
        {
            EventMgr.EmitInCurFrame(EnumUIEvent.eShowBattleshipTip, warning.content, warning.type);
        }
    }

    /// <summary>
    /// Placing a part spends one free copy: a stored 50 becomes 49 and is saved. If the id has no
    /// entry, nothing is decremented or saved, yet the tip and the UI refresh still fire.
    /// </summary>
    private void HandlerAddPlayerBattleshipConstruction(int buildId)
    {
        if (mBattleship.FreeBattleshipPartDic.ContainsKey(buildId))
        {
            mBattleship.FreeBattleshipPartDic[buildId] -= 1;
            SaveFreeBattleshipPart();
        }

        var build = TD_building.DataOrNull(buildId);
        var warning = TD_warning.DataOrNull((int)TE_warning.eAddConstruction);
        if (!string.IsNullOrEmpty(warning?.content))
        {
            // The tip template's {0} placeholder is replaced by the building's name.
            string tip = warning.content.Replace("{0}", build.name);
            EventMgr.EmitInCurFrame(EnumUIEvent.eShowBattleshipTip, tip, warning.type);
        }

        EventMgr.Emit(EnumUIEvent.eUpdateBattleshipPart);
    }

    private void HandlerRemovePlayerBattleshipConstruction(int buildId)
    {
        // TryAdd inserts 1 for an id never seen before; otherwise the existing count is raised, so
        // 49 becomes 50.
        if (!mBattleship.FreeBattleshipPartDic.TryAdd(buildId, 1))
        {
            mBattleship.FreeBattleshipPartDic[buildId] += 1;
        }

        // Saved every time, since this path always changes the dictionary.
        SaveFreeBattleshipPart();

        var build = TD_building.DataOrNull(buildId);
        var warning = TD_warning.DataOrNull((int)TE_warning.eRemoveConstruction);
        if (!string.IsNullOrEmpty(warning?.content))
        {
            string tip = warning.content.Replace("{0}", build.name);
            EventMgr.EmitInCurFrame(EnumUIEvent.eShowBattleshipTip, tip, warning.type);
        }

        EventMgr.Emit(EnumUIEvent.eUpdateBattleshipPart);
    }

    private void HandlerCreateEnemyBattleship(int count)
    {
        // Data, unlike DataOrNull, is used with no null check, so these warning rows are expected
        // to exist.
        var warning = TD_warning.Data((int)TE_warning.eAppearEnemyBattleship);
        EventMgr.EmitInCurFrame(EnumUIEvent.eShowBattleshipTip, warning.content, warning.type);
    }

    private void HandlerEnemyBattleshipEnterBattleRange()
    {
        var warning = TD_warning.Data((int)TE_warning.eEnemyBattleshipEnterBattleRange);
        EventMgr.EmitInCurFrame(EnumUIEvent.eShowBattleshipTip, warning.content, warning.type);
    }

    private void HandlerEnemyBattleshipEnterAttackRange()
    {
        var warning = TD_warning.Data((int)TE_warning.eEnemyBattleshipEnterAttackRange);
        EventMgr.EmitInCurFrame(EnumUIEvent.eShowBattleshipTip, warning.content, warning.type);
    }

    private void HandlerDestroyEnemyBattleship(int count)
    {
        var warning = TD_warning.Data((int)TE_warning.eDestroyEnemyBattleship);
        EventMgr.EmitInCurFrame(EnumUIEvent.eShowBattleshipTip, warning.content, warning.type);
    }

    private void HandlerNotEnoughEnergyToAddConstruction()
    {
        var warning = TD_warning.Data((int)TE_warning.eNotEnoughEnergyToAddConstruction);
        EventMgr.EmitInCurFrame(EnumUIEvent.eShowBattleshipTip, warning.content, warning.type);
        // Besides the battleship tip event, energy shortages also show a centered NormalTips
        // message with the same text.
        FrameWork.UIMgr.ShowTipInCenter<Logic.Tips.NormalTips, string>(warning.content);
    }

    private void HandlerNotEnoughEnergyToRemoveConstruction()
    {
        var warning = TD_warning.Data((int)TE_warning.eNotEnoughEnergyToRemoveConstruction);
        EventMgr.EmitInCurFrame(EnumUIEvent.eShowBattleshipTip, warning.content, warning.type);
        FrameWork.UIMgr.ShowTipInCenter<Logic.Tips.NormalTips, string>(warning.content);

    }

    /// <summary>
    /// Only shows the warning and leaves the mode unchanged; WinBattle calls this while the ship is
    /// not idle.
    /// </summary>
    public void CantSwitchToBuildMode()
    {
        var warning = TD_warning.Data((int)TE_warning.eCantSwitchToBuildMode);
        EventMgr.EmitInCurFrame(EnumUIEvent.eShowBattleshipTip, warning.content, warning.type);

    }

    public void SwitchToBattleMode()
    {
        GameController.Instance.SwitchToBattleMode();
    }

    public void SwitchToBuildMode()
    {
        GameController.Instance.SwitchToBuildMode();
    }

    /// <summary>
    /// The drag handlers pass the part id and pointer data to the player ship's drag callbacks with
    /// no null check, unlike the joystick handlers below.
    /// </summary>
    public void BeginDragPartHandler(int battleshipPartId, UnityEngine.EventSystems.PointerEventData eventData)
    {
        Game.BattleshipMgr.Instance.GetPlayerBattleship().OnBeginDrag.Invoke(battleshipPartId, eventData);
    }

    public void DragPartHandler(int battleshipPartId, UnityEngine.EventSystems.PointerEventData eventData)
    {
        Battleship.PlayerBattleship battleship = Game.BattleshipMgr.Instance.GetPlayerBattleship();
        battleship.OnDrag.Invoke(battleshipPartId, eventData);
    }

    public void EndDragPartHandler(int battleshipPartId, UnityEngine.EventSystems.PointerEventData eventData)
    {
        Battleship.PlayerBattleship battleship = Game.BattleshipMgr.Instance.GetPlayerBattleship();
        battleship.OnEndDrag.Invoke(battleshipPartId, eventData);
    }

    public void OnRockerDragHandler(UnityEngine.Vector2 direction, UnityEngine.Vector2 power)
    {
        Battleship.PlayerBattleship battleship = Game.BattleshipMgr.Instance.GetPlayerBattleship();
        // Only the power vector drives movement and direction is not used; the null-conditional
        // call skips movement when no player ship is returned.
        battleship?.Move(power);
    }

    public void OnRockerEndDragHandler()
    {
        Battleship.PlayerBattleship battleship = Game.BattleshipMgr.Instance.GetPlayerBattleship();
        // Releasing the stick sends a zero vector in place of the last power.
        battleship?.Move(UnityEngine.Vector3.zero);
    }

    /// <summary>
    /// Buys one free copy of a part with gold. Example: a cost of 200 with 150 gold makes
    /// ReduceItem fail, so the tip is shown and the counts stay as they were. With 500 gold, 200 is
    /// deducted and saved by C_Global, and the part's free count goes up by one.
    /// </summary>
    public void AddBattleshipPart(int battleshipPartId)
    {
        var build = TD_building.Data(battleshipPartId);
        if (!cGlobal.ReduceItem(Logic.Define.Item.Get((int)TE_item.金币, build.cost)))
        {
            var warning = TD_warning.Data((int)TE_warning.eNotEnoughGoldOfAddConstruction);
            if (!string.IsNullOrEmpty(warning?.content))
            {
                string tip = warning.content.Replace("{0}", build.name);
                EventMgr.EmitInCurFrame(EnumUIEvent.eShowBattleshipTip, tip, warning.type);
                FrameWork.UIMgr.ShowTipInCenter<Logic.Tips.NormalTips, string>(tip);
            }
            return;
        }

        // Same insert-or-increment rule as removal: a missing id starts at 1.
        if (!mBattleship.FreeBattleshipPartDic.TryAdd(battleshipPartId, 1))
        {
            mBattleship.FreeBattleshipPartDic[battleshipPartId] += 1;
        }

        // Saves the new free count and refreshes the part counts before the UI is told to redraw
        // the part list.
        SaveFreeBattleshipPart();
        EventMgr.Emit(EnumUIEvent.eUpdateBattleshipPart);
    }
}
