/*
 * Holds battleship state for the UI. The player ship, nearest enemy and radars are read from
 * GameController on each access. It also keeps the player's visible stats and one BattleshipPart
 * per building table row, sorted for display.
 */
using DG.Tweening;
using Logic;
using static MVC;
using System.Collections.Generic;
using Game;

[Register]
public class M_Battleship : Model
{
    public Battleship.Battleship Player => GameController.Instance.PlayerBattleship;
    public Battleship.Battleship CloseEnemy => GameController.Instance.CloseEnemyBattleship;
    public float CloseEnemyDistance => GameController.Instance.CloseEnemyDistance;

    public BattleshipVisibleProperty PlayerBattleshipProperty { get; } = new BattleshipVisibleProperty();

    public IEnumerable<IRadar> Radars => GameController.Instance.RadarList;
    /// <summary>
    /// True whenever the player ship is in any state other than eIdle; WinBattle blocks switching
    /// to build mode in that case.
    /// </summary>
    public bool IsReadyBattleRange => Player.BattleshipState != Battleship.EnumBattleshipState.eIdle;

    public List<BattleshipPart> BattleshipPartList { get; } = new List<BattleshipPart>();

    /// <summary>
    /// Stays null until C_Battleship loads it or fills it with defaults during its init.
    /// </summary>
    public Dictionary<int, int> FreeBattleshipPartDic { get; set; } = null;

    protected override RENRINO.Core.Promise.Promise OnInit()
    {
        InitBattleshipPartList();
        return base.OnInit();
    }

    private void InitBattleshipPartList()
    {
        foreach (var build in ExcelTable.TD_building.AllData())
        {
            BattleshipPart part = new BattleshipPart();
            part.Building = build;
            part.FreeCount = 0;
            part.UseCount = 0;
            BattleshipPartList.Add(part);
        }

        // Sorts ascending by the table's sort field, so sort 2 comes before sort 5.
        BattleshipPartList.Sort((a, b) => a.Building.sort - b.Building.sort);
    }

    public BattleshipPart FindBattleshipPart(int buildId)
    {
        // Returns null when no part has this building id.
        return BattleshipPartList.Find(v => v.Building.id == buildId);
    }
}
