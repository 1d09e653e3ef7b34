using System.Collections.Generic;
using Battleship;
using ExcelTable;
using RENRINO.Unity.FrameWork;
using UnityEngine;

namespace Game {
/// <summary>
/// Owns the player's ship and the enemy ships: updates them, spawns enemies, removes destroyed
/// ones and keeps the player's battle state. Lazily created singleton, main thread only.
/// </summary>
public class BattleshipMgr {
    private static   BattleshipMgr       sInstance;
    public static BattleshipMgr Instance => sInstance ??= new BattleshipMgr();

    private PlayerBattleship Player { get; set; }

    internal List<EnemyBattleship> EnemyList { get; } = new List<EnemyBattleship>();

    private List<IRadar> mRadarList = new List<IRadar>();
    public IEnumerable<IRadar> RadarList => mRadarList;

    private float SpawnTimer { get; set; }

    public void CreatePlayerBattleship(PlayerBattleshipView view) {
        Player = new PlayerBattleship();
        Player.SetView(view);
    }

    public PlayerBattleship GetPlayerBattleship() {
        return Player;
    }

    /// <summary>
    /// The player's ship or the enemy with this id; null when there is none.
    /// </summary>
    internal Battleship.Battleship GetBattleship(int battleshipId) {
        if (Player?.Id == battleshipId) return Player;
        return EnemyList.Find(enemy => enemy.Id == battleshipId);
    }

    /// <summary>
    /// Null when no enemy is alive.
    /// </summary>
    public EnemyBattleship GetCloseEnemyBattleship() {
        EnemyBattleship closest = null;
        float           minSqr  = float.MaxValue;
        foreach (var enemy in EnemyList) {
            var sqr = (enemy.WorldPosition - Player.WorldPosition).sqrMagnitude;
            if (sqr < minSqr) {
                closest = enemy;
                minSqr  = sqr;
            }
        }
        return closest;
    }

    /// <summary>
    /// float.MaxValue when no enemy is alive.
    /// </summary>
    public float GetCloseEnemyBattleshipDistance() {
        var enemy = GetCloseEnemyBattleship();
        return enemy == null ? float.MaxValue : (enemy.WorldPosition - Player.WorldPosition).magnitude;
    }

    /// <summary>
    /// Spawning first, then the ships move and fight, then the destroyed enemies go, then the state
    /// follows the closest enemy left.
    /// </summary>
    public void Update(float dt) {
        if (Player.BattleshipState == EnumBattleshipState.eIdle) {
            CheckSpawnEnemy(dt);
        }
        Player.Update(dt);
        foreach (var enemy in EnemyList) {
            enemy.Update(dt);
        }
        CheckDestroyEnemy();
        UpdateBattleshipState();
    }

    /// <summary>
    /// Like LittleThingsMgr: the timer runs only while the player is idle and resets to 0, so at
    /// most one enemy comes per interval.
    /// </summary>
    private void CheckSpawnEnemy(float dt) {
        SpawnTimer += dt;
        if (SpawnTimer <= TC_global.spawnBattleshipEnemyTime_s) return;
        SpawnTimer = 0;

        // Appears at a corner of the radar square around the player and flies at the player.
        var enemy = new EnemyBattleship();
        enemy.SetSpawnPosition(Player.WorldPosition, TC_global.RadarRange);
        enemy.SetArriveTarget(Player.Kinematic);
        enemy.EnterBattleMode();
        // Places the ship (and its grids) at the spawn point before its view or turrets use it.
        enemy.Update(0);
        enemy.LoadView(GameContainer.Instance.enemyContainer.transform);
        EnemyList.Add(enemy);
        mRadarList.Add(new Radar(enemy));
        FrameWork.EventMgr.Emit(EnumGameEvent.eCreateEnemyBattleship, EnemyList.Count);
    }

    private void CheckDestroyEnemy() {
        for (var i = EnemyList.Count - 1; i >= 0; i--) {
            var enemy = EnemyList[i];
            if (!enemy.IsDestroy) continue;
            EnemyList.RemoveAt(i);
            mRadarList.RemoveAll(radar => radar.Enemy == enemy);
            enemy.Destroy();
            enemy.UnloadView();
            EffectMgr.Instance.PlayBattleshipDestroyEffect(enemy.WorldPosition);
            FrameWork.EventMgr.Emit(EnumGameEvent.eDestroyEnemyBattleship, EnemyList.Count);
        }
    }

    /// <summary>
    /// eAttack within attackRange of the closest enemy, eBattle within battleRange, else eIdle; each
    /// range crossed emits its enter or exit event (idle to attack emits both enters).
    /// </summary>
    private void UpdateBattleshipState() {
        var distance = GetCloseEnemyBattleshipDistance();
        var state = distance <= TC_global.attackRange ? EnumBattleshipState.eAttack
            : distance <= TC_global.battleRange ? EnumBattleshipState.eBattle
            : EnumBattleshipState.eIdle;
        var old = Player.BattleshipState;
        if (state == old) return;

        Player.BattleshipState = state;
        if (old == EnumBattleshipState.eIdle) FrameWork.EventMgr.Emit(EnumGameEvent.eEnterBattleRange);
        if (state == EnumBattleshipState.eAttack) FrameWork.EventMgr.Emit(EnumGameEvent.eEnterAttackRange);
        if (old == EnumBattleshipState.eAttack) FrameWork.EventMgr.Emit(EnumGameEvent.eExitAttackRange);
        if (state == EnumBattleshipState.eIdle) FrameWork.EventMgr.Emit(EnumGameEvent.eExitBattleRange);
    }

    /// <summary>
    /// Radar dot of one enemy, read live: the offset from the player in world units and the enemy's
    /// heading.
    /// </summary>
    private class Radar : IRadar {
        public Radar(EnemyBattleship enemy) {
            Enemy = enemy;
        }

        public EnemyBattleship Enemy     { get; }
        public Vector2         Offset    => Enemy.WorldPosition - Instance.Player.WorldPosition;
        public float           Distance  => Offset.magnitude;
        public Vector2         Direction => Offset.normalized;
        public Quaternion      Rotation  => Enemy.WorldRotation;
    }
}
}
