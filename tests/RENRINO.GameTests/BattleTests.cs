/*
 * Checks battle behaviour end to end through the game's own singleton managers. Each test calls
 * Launch, which starts the game, reaches the battle window and hands over to Calm, so every test
 * begins with no enemy, small target or bullet near a repaired player. A test spawns what it needs
 * by passing a manager's spawn interval to its Update, moves time by calling the Update methods
 * itself, and calls Frames so asynchronously loaded views exist before Win looks them up. The
 * managers are shared between tests, so each test relies on Calm rather than on a fresh world.
 */
using System.Collections.Generic;
using System.Linq;
using Battleship;
using ExcelTable;
using Game;
using RENRINO.Unity.FrameWork;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace RENRINO.Tests
{
    /// <summary>
    /// Battle through the start program's scenes; the managers are driven with a dt as GameController
    /// drives them, so nothing waits on the clock.
    /// </summary>
    public class BattleTests
    {
        static BattleshipMgr Ships => BattleshipMgr.Instance;
        /// <summary>
        /// Read afresh on each use, so it follows the ship the manager holds now and can be null
        /// until the battle scene has made one.
        /// </summary>
        static PlayerBattleship Player => Ships.GetPlayerBattleship();

        /// <summary>The game screen once per process, through the program's own start; no enemies or small targets near.</summary>
        static PlayerBattleship Launch()
        {
            GameStart.Run();
            // Only when Host.Click reports true is there a short wait here; the longer wait below
            // covers both routes.
            if (Host.Click("ToBattle")) World.Until(() => Win("") != null, 2);
            Assert.True(World.Until(() => Win("") != null && Player != null, 30));
            return Calm();
        }

        /// <summary>No enemies or small targets near, no bullets in flight, the player repaired.</summary>
        internal static PlayerBattleship Calm()
        {
            // From here the tests drive the managers with a dt, as GameController's Update does.
            GameController.Instance.enabled = false;
            // The cap of 9 rounds makes a manager that keeps returning an enemy fail the assert
            // below instead of looping forever.
            for (var i = 0; i < 9 && Ships.GetCloseEnemyBattleship() is { } enemy; i++) Destroy(enemy);
            Assert.Null(Ships.GetCloseEnemyBattleship());
            // Capped at 99 for the same reason; each round removes the closest small target to the
            // player.
            for (var i = 0; i < 99 && LittleThingsMgr.Instance.FindClosestReceiver(Player.WorldPosition) is { } small; i++) LittleThingsMgr.Instance.DestroyReceiver(small);
            // Bullets from before the test could otherwise land during it and spoil the Hp sums.
            BulletMgr.Instance.ClearBullet();
            Player.Repair();
            return Player;
        }

        /// <summary>An active object of the battle window (wherever the UI root is), or null.</summary>
        static GameObject Win(string path)
        {
            // The window is looked up anew on each call, so a rebuilt window is found. An empty
            // path means the window itself. An object that is inactive in the hierarchy counts as
            // absent, which lets World.Until wait for it to appear or disappear.
            var win = Object.FindObjectOfType<RENRINO.Unity.AutoGenerate.WinBattleBehaviour>();
            var t = win == null ? null : path == "" ? win.transform : win.transform.Find(path);
            return t != null && t.gameObject.activeInHierarchy ? t.gameObject : null;
        }

        static void Destroy(EnemyBattleship enemy)
        {
            // Works on a copy of the grid list, so the loop is unaffected if Damage changes that
            // list; 1e6 on every grid leaves no grid standing.
            foreach (var grid in enemy.ConstructionGridList.ToList()) enemy.Damage(1e6f, grid.GridId);
            // A dt of 0 lets the manager act on the destroyed ship with no time passing.
            Ships.Update(0);
            Frames();
        }

        /// <summary>Frames for the views the game loads asynchronously.</summary>
        static void Frames() { for (var i = 0; i < 3; i++) EngineLoop.Step(); }

        /// <summary>
        /// Summing every grid counts damage wherever it lands, shield cells included.
        /// </summary>
        static float Hp(Battleship.Battleship ship) => ship.ConstructionGridList.Sum(g => g.Model.ConstructionRunProperty.Hp);

        /// <summary>The first enemy, moved to distance from the player along x.</summary>
        static EnemyBattleship Enemy(float distance)
        {
            // A dt just over spawnBattleshipEnemyTime_s makes the manager spawn an enemy at once.
            Ships.Update(TC_global.spawnBattleshipEnemyTime_s + 0.01f);
            Frames();
            var enemy = Ships.GetCloseEnemyBattleship();
            // Only x differs from the player, and z is 0, so the distance equals the argument:
            // Enemy(1500) puts the ship 1500 units along +x.
            enemy.Kinematic.Position = new System.Numerics.Vector3(Player.WorldPosition.x + distance, Player.WorldPosition.y, 0);
            // A dt of 0 lets the ship take up the new position with no time passing.
            enemy.Update(0);
            return enemy;
        }

        [Fact]
        public void JoystickSteersThePlayerAtItsPower()
        {
            var player = Launch();
            var rocker = Win("Rocker").GetComponent<Rocker>();
            // Built without an EventSystem; the rocker only reads the position.
            var data = new PointerEventData(null) { position = Vector2.zero };
            rocker.OnPointerDown(data);
            // The existing comment below treats this 50-pixel drag along +x as half of
            // powerRadius.
            data.position = new Vector2(50, 0);
            rocker.OnDrag(data);
            var x = player.WorldPosition.x;
            // 100 steps of 0.1 give 10 time units, enough to reach speed and cover more than 1000
            // units.
            for (var i = 0; i < 100; i++) player.Update(0.1f);
            // Half of powerRadius is half of the ship's speed, heading along +x.
            Assert.Equal(GameDefine.BattleshipSpeed / 2, player.Kinematic.Velocity.X, 1);
            Assert.True(player.WorldPosition.x > x + 1000 && player.WorldPosition.z == 0);
            // A rotation of 0 means the ship heads along +x.
            Assert.Equal(0, player.Kinematic.Rotation, 1);
            // A drag that has not moved stops the ship instead of sending NaN.
            data.position = Vector2.zero;
            rocker.OnDrag(data);
            // 20 steps of 0.1 give the ship time to come to a full stop.
            for (var i = 0; i < 20; i++) player.Update(0.1f);
            Assert.Equal(0, player.Kinematic.Velocity.Length());
            rocker.OnPointerUp(data);
            // With full screen off, a touch on the background away from the stick's origin starts a drag.
            var direction = Vector2.zero;
            // Keeps the last direction the rocker reports.
            rocker.OnDragEvent += (d, _) => direction = d;
            rocker.isFullScreenValid = false;
            // Moving the background 300 units right puts the touch away from the stick's origin.
            rocker.Background.transform.localPosition = new Vector3(300, 0, 0);
            data.position = rocker.Background.transform.position;
            rocker.OnPointerDown(data);
            // A drag of 50 straight up must come out as the unit vector Vector2.up.
            data.position += new Vector2(0, 50);
            rocker.OnDrag(data);
            rocker.OnPointerUp(data);
            // Restores the rocker so later tests see it as before.
            rocker.Background.transform.localPosition = Vector3.zero;
            rocker.isFullScreenValid = true;
            Assert.Equal(Vector2.up, direction);
        }

        [Fact]
        public void EnemiesSpawnOnTheRadarArriveAndFaceThePlayer()
        {
            var player = Launch();
            var created = 0;
            // Records the enemy count carried by the event.
            FrameWork.EventMgr.On<int>(EnumGameEvent.eCreateEnemyBattleship, n => created = n);
            // Two full spawn intervals give two enemies.
            Ships.Update(TC_global.spawnBattleshipEnemyTime_s + 0.01f);
            Ships.Update(TC_global.spawnBattleshipEnemyTime_s + 0.01f);
            Assert.True(World.Until(() => created == 2, 1));
            var radars = Ships.RadarList.ToList();
            Assert.Equal(2, radars.Count);
            var closest = radars.OrderBy(r => r.Distance).First();
            Assert.Same(closest.Enemy, Ships.GetCloseEnemyBattleship());
            Assert.Equal(closest.Distance, Ships.GetCloseEnemyBattleshipDistance(), 2);
            Assert.True(Win("Map/enemy1") != null && Win("Map/enemy2") != null);
            // The label reads like "2000km". With a closest distance of 2000, any number from 1950
            // to 2050 passes.
            var km = Win("Arrow/Distance").GetComponent<UnityEngine.UI.Text>().text;
            Assert.InRange(int.Parse(km.Replace("km", "")), closest.Distance - 50, closest.Distance + 50);
            // An enemy on the player's spot leaves the arrow on the edge, not at NaN.
            var at = closest.Enemy.WorldPosition;
            closest.Enemy.WorldPosition = player.WorldPosition;
            Frames();
            Assert.False(float.IsNaN(Win("Arrow/Icon").transform.localPosition.y));
            // Puts the enemy back so the approach below starts from its spawn point.
            closest.Enemy.WorldPosition = at;

            // 300 steps of 0.1 give 30 time units for the enemies to close in.
            for (var i = 0; i < 300; i++) Ships.Update(0.1f);
            var enemy = Ships.GetCloseEnemyBattleship();
            var distance = Ships.GetCloseEnemyBattleshipDistance();
            // The closest enemy must stop within 200 units inside battleshipEnemyStopMoveRange.
            Assert.InRange(distance, TC_global.battleshipEnemyStopMoveRange - 200, TC_global.battleshipEnemyStopMoveRange);
            var toPlayer = player.WorldPosition - enemy.WorldPosition;
            // Atan2 gives radians, turned into degrees by ×180/π. DeltaAngle handles wrap-around,
            // so the heading may be off by at most 10 degrees either way.
            Assert.InRange(Mathf.DeltaAngle(enemy.Kinematic.Rotation, (float)(System.Math.Atan2(toPlayer.y, toPlayer.x) * 180 / System.Math.PI)), -10, 10);
            Assert.Equal(EnumBattleshipState.eAttack, player.BattleshipState);
            // Inside attack range the arrow to the closest enemy is hidden.
            Assert.True(World.Until(() => Win("Arrow") == null, 1));
        }

        [Fact]
        public void BattleCirclesSitOnThePlayerAndTheClosestEnemy()
        {
            var player = Launch();
            // Moving the player off the origin makes a circle left at the origin fail.
            player.Kinematic.Position = new System.Numerics.Vector3(600, 0, 0);
            player.Update(0);
            var enemy = Enemy(3000);
            var go = new GameObject("Circles");
            // The controller is added while inactive, so its circle fields are set before it
            // starts running.
            go.SetActive(false);
            var circles = go.AddComponent<BattleshipCircleController>();
            circles.playerBattleshipCircle = new GameObject("PlayerCircle").AddComponent<BattleshipCircle>();
            circles.enemyBattleshipCircle = new GameObject("EnemyCircle").AddComponent<BattleshipCircle>();
            go.SetActive(true);
            Frames();
            Assert.Equal(player.WorldPosition, circles.playerBattleshipCircle.transform.position);
            Assert.Equal(enemy.WorldPosition, circles.enemyBattleshipCircle.transform.position);
            // Removes the test's objects so none stay for later tests.
            Object.Destroy(circles.playerBattleshipCircle.gameObject);
            Object.Destroy(circles.enemyBattleshipCircle.gameObject);
            Object.Destroy(go);
        }

        [Fact]
        public void TurretsFindATargetInRangeAndFireOnCooldown()
        {
            var player = Launch();
            // The gun with BuildingId 8001 is the one aimed here.
            var gun = player.AttackGridList.First(g => g.BuildingId == 8001);
            Assert.Null(BattleMgr.Instance.FindAttackTarget(gun));
            // Just outside attackRange, so no target is found.
            var enemy = Enemy(TC_global.attackRange + 500);
            Assert.Null(BattleMgr.Instance.FindAttackTarget(gun));
            enemy = Enemy(1500);
            var target = (IBattleshipReceiver)BattleMgr.Instance.FindAttackTarget(gun);
            Assert.Equal(enemy.Id, target.BattleshipId);
            // The target must be the enemy grid nearest the gun.
            Assert.True(enemy.ConstructionGridList.All(g => (g.Position - gun.Position).sqrMagnitude >= (target.Position - gun.Position).sqrMagnitude));

            var hp = Hp(enemy);
            // 60 steps of 0.05 give 3 time units. Each step updates the player, then bullets, then
            // the battle.
            for (var i = 0; i < 60; i++)
            {
                player.Update(0.05f);
                BulletMgr.Instance.Update(0.05f);
                BattleMgr.Instance.Update(0.05f);
            }
            // Three guns of 10 damage every 0.5 s for 3 s, less the time to turn and fly.
            var lost = hp - Hp(enemy);
            // The bounds are at least 30, three hits, and at most 3 × 10 × 6 = 180.
            Assert.InRange(lost, 30, 3 * 10 * (3 / 0.5f));
            // Damage arrives in whole hits of 10.
            Assert.Equal(0, lost % 10);
        }

        [Fact]
        public void EachBulletTypeAndAnImpactDamageTheHitCell()
        {
            var player = Launch();
            var enemy = Enemy(1500);
            // A cell that is not a defence cell, so no shield absorbs the hits.
            var cell = enemy.ConstructionGridList.First(g => !g.Model.IsDefense);
            var hp = cell.Model.ConstructionRunProperty.Hp;
            BattleMgr.Instance.AddImpact(new Impact(7, player.AttackGridList.First(), cell));
            // A dt of 0 is enough to apply the queued impact of 7.
            BattleMgr.Instance.Update(0);
            Assert.Equal(hp - 7, cell.Model.ConstructionRunProperty.Hp);

            foreach (var type in new[] { 1, 2, 3 })
            {
                hp = Hp(enemy);
                var bullet = BulletMgr.Instance.CreateBullet(TD_bullet.Data(type));
                bullet.SetAttacker(player.AttackGridList.First());
                bullet.SetReceiver(cell);
                bullet.Emit();
                // Stops at the first drop in Hp, or after 300 steps of 0.02 (6 time units).
                for (var i = 0; i < 300 && Hp(enemy) == hp; i++)
                {
                    BulletMgr.Instance.Update(0.02f);
                    BattleMgr.Instance.Update(0.02f);
                }
                // Exactly one hit of the bullet's damage must land.
                Assert.Equal(hp - bullet.Damage, Hp(enemy));
            }
        }

        [Fact]
        public void AShieldTakesTheFirstHitThenBreaks()
        {
            Launch();
            EnemyBattleship ship;
            // Ships are created until one with TId 3 comes up; this test needs its defended cell.
            do ship = new EnemyBattleship(); while (ship.TId != 3);
            var cell = ship.ConstructionGridList.First(g => g.Model.IsDefense);
            // The shield is the grid whose DefenseGridIdSet covers the cell.
            var shield = ship.ConstructionGridList.First(g => g.Model.DefenseGridIdSet.Contains(cell.GridId));
            float cellHp = cell.Model.ConstructionRunProperty.Hp, shieldHp = shield.Model.ConstructionRunProperty.Hp;
            ship.Damage(10, cell.GridId);
            // First hit: the cell keeps its Hp and the shield drops by 10.
            Assert.Equal((cellHp, shieldHp - 10), (cell.Model.ConstructionRunProperty.Hp, shield.Model.ConstructionRunProperty.Hp));
            ship.Damage(10, cell.GridId);
            // Second hit: the shield stays at its reduced Hp and the cell loses 10.
            Assert.Equal((cellHp - 10, shieldHp - 10), (cell.Model.ConstructionRunProperty.Hp, shield.Model.ConstructionRunProperty.Hp));
        }

        [Fact]
        public void ADestroyedEnemyIsRemoved()
        {
            Launch();
            var enemy = Enemy(5000);
            int left = -1;
            // Records how many enemies are left.
            FrameWork.EventMgr.On<int>(EnumGameEvent.eDestroyEnemyBattleship, n => left = n);
            Destroy(enemy);
            Assert.True(enemy.IsDestroy);
            Assert.True(World.Until(() => left == 0, 1));
            Assert.Null(Ships.GetCloseEnemyBattleship());
            Assert.Empty(Ships.RadarList);
        }

        [Fact]
        public void SmallTargetsSpawnAroundTheIdlePlayerDieOrExpire()
        {
            var player = Launch();
            var things = LittleThingsMgr.Instance;
            things.Update(TC_global.spawnOtherEnemyTime_s + 0.01f);
            var killed = things.FindClosestReceiver(player.WorldPosition);
            Assert.NotNull(killed);
            // 1e6 damage is far beyond any small target's Hp.
            things.DamageReceiver(killed, 1e6f);
            Assert.True(killed.IsDestroy);
            Assert.Null(things.FindClosestReceiver(player.WorldPosition));

            things.Update(TC_global.spawnOtherEnemyTime_s + 0.01f);
            var expiring = things.FindClosestReceiver(player.WorldPosition);
            var position = expiring.Position;
            things.Update(0.1f);
            // A small target keeps moving over 0.1 of time.
            Assert.NotEqual(position, expiring.Position);
            Assert.False(expiring.IsDestroy);
            // Advancing by the longest lifeTime of all types expires whichever type was spawned.
            things.Update(TD_otherEnemy.AllData().Max(t => t.lifeTime));
            Assert.True(expiring.IsDestroy);
        }

        [Fact]
        public void FindGridsByLocationType()
        {
            var player = Launch();
            // Asking with TerrainId lists the rim places where deck can be built.
            var peripheral = player.FindCanBuildGridsByBuildId(GameDefine.TerrainId).ToList();
            Assert.All(peripheral, g => Assert.Equal(EnumBattleshipGridTerrainType.ePeripheral, g.Model.TerrainType));
            // An empty deck on the rim with no deck below it: an empty place, an edge and a bottom edge.
            var deck = peripheral.First(g => player.GetCloseMapGridsByOffset(g.Pos, MapGridPos.Bottom)?.Model.TerrainType != EnumBattleshipGridTerrainType.eGround);
            // Building deck there turns the place into empty ground at the rim.
            player.AddBattleshipGrid(GameDefine.TerrainId, deck.Pos);
            bool Empty(BattleshipGrid g) => g.Model.TerrainType == EnumBattleshipGridTerrainType.eGround && g.Model.ConstructionType == EnumBattleshipGridConstructionType.eNone;
            var empty = player.FindCanBuildGridsByBuildId(2001).ToList();
            // Building 2001 may go on every empty ground cell, in the player's own order.
            Assert.Equal(player.GroundGridList.Where(Empty), empty);
            var edge = player.FindCanBuildGridsByBuildId(8001).ToList();
            // Building 8001 needs a rim cell among the four neighbours.
            Assert.All(edge, g => Assert.True(Empty(g) && player.GetCloseMapGridsBy4Direction(g.Pos).Any(n => n?.Model.TerrainType == EnumBattleshipGridTerrainType.ePeripheral)));
            var bottom = player.FindCanBuildGridsByBuildId(3001).ToList();
            // Building 3001 needs a rim cell directly below.
            Assert.All(bottom, g => Assert.True(Empty(g) && player.GetCloseMapGridsByOffset(g.Pos, MapGridPos.Bottom)?.Model.TerrainType == EnumBattleshipGridTerrainType.ePeripheral));
            Assert.Contains(deck, edge);
            // The new deck is the only bottom-edge place.
            Assert.Equal(new[] { deck }, bottom);
        }
    }
}
