using System.Collections.Generic;
using Battleship;
using ExcelTable;
using UnityEngine;

namespace Game {
/// <summary>
/// Targets, bullets and hits. Lazily created singleton, main thread only.
/// </summary>
public class BattleMgr {
    private static   BattleMgr       sInstance;
    public static BattleMgr Instance => sInstance ??= new BattleMgr();

    private List<Impact> ImpactList { get; } = new List<Impact>();

    /// <summary>
    /// Applies the impacts queued since the last Update, in the order they were added.
    /// </summary>
    public void Update(float dt) {
        foreach (var impact in ImpactList) {
            DoImpact(impact);
        }
        ImpactList.Clear();
    }

    public void AddImpact(Impact impact) {
        ImpactList.Add(impact);
    }

    /// <summary>
    /// A ship grid is damaged through its ship (shields first), any other receiver through
    /// LittleThingsMgr.
    /// </summary>
    private void DoImpact(Impact impact) {
        if (impact.Receiver is IBattleshipReceiver grid) {
            BattleshipMgr.Instance.GetBattleship(grid.BattleshipId)?.Damage(impact.Damage, grid.GridId);
        }
        else if (impact.Receiver is IOtherReceiver other) {
            LittleThingsMgr.Instance.DamageReceiver(other, impact.Damage);
        }
    }

    /// <summary>
    /// Fires the building's bullet (TD_building.bulletId) from the attacker at the target.
    /// </summary>
    public void AddBullet(int buildingId, BattleshipGrid attacker, IReceiver target) {
        var bullet = BulletMgr.Instance.CreateBullet(TD_bullet.Data(TD_building.Data(buildingId).bulletId));
        if (bullet == null) return;
        bullet.SetAttacker(attacker);
        bullet.SetReceiver(target);
        bullet.Emit();
    }

    /// <summary>
    /// The closest live receiver strictly within attackRange of the grid: for the player's grids the
    /// enemies' buildings and the little things, for an enemy's grids the player's buildings. Null if
    /// there is none.
    /// </summary>
    public IReceiver FindAttackTarget(BattleshipGrid grid) {
        var       player  = BattleshipMgr.Instance.GetPlayerBattleship();
        IReceiver target  = null;
        float     minSqr  = TC_global.attackRange * TC_global.attackRange;
        if (grid.BattleshipId == player.Id) {
            foreach (var enemy in BattleshipMgr.Instance.EnemyList) {
                FindClosest(enemy, grid.Position, ref target, ref minSqr);
            }
            var other = LittleThingsMgr.Instance.FindClosestReceiver(grid.Position);
            if (other != null && !other.IsDestroy) {
                Closer(other, grid.Position, ref target, ref minSqr);
            }
        }
        else {
            FindClosest(player, grid.Position, ref target, ref minSqr);
        }
        return target;
    }

    /// <summary>
    /// Hit test for a bullet fired from ship battleshipId: the closest live building of any other
    /// ship, or the closest little thing within attackRange if that is closer. Null if there is none.
    /// </summary>
    public IReceiver FindClosestReceiver(Vector3 position, int battleshipId) {
        IReceiver target = LittleThingsMgr.Instance.FindClosestReceiver(position);
        float     minSqr = target == null ? float.MaxValue : (target.Position - position).sqrMagnitude;
        var       player = BattleshipMgr.Instance.GetPlayerBattleship();
        if (player.Id != battleshipId) FindClosest(player, position, ref target, ref minSqr);
        foreach (var enemy in BattleshipMgr.Instance.EnemyList) {
            if (enemy.Id != battleshipId) FindClosest(enemy, position, ref target, ref minSqr);
        }
        return target;
    }

    private static void FindClosest(Battleship.Battleship ship, Vector3 position, ref IReceiver target, ref float minSqr) {
        if (ship == null) return;
        foreach (var grid in ship.ConstructionGridList) {
            if (!grid.IsDestroy) {
                Closer(grid, position, ref target, ref minSqr);
            }
        }
    }

    private static void Closer(IReceiver receiver, Vector3 position, ref IReceiver target, ref float minSqr) {
        var sqr = (receiver.Position - position).sqrMagnitude;
        if (sqr < minSqr) {
            target = receiver;
            minSqr = sqr;
        }
    }
}
}
