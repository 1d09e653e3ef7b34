/*
 * Spawns, moves and removes wandering receivers around the player. While the player battleship is
 * idle, a timer spawns one receiver from a random table row every spawnOtherEnemyTime_s. Each
 * receiver starts about half a screen away and is aimed roughly at the player. Each Update
 * advances all receivers and collects those whose life time is over, then destroys them after the
 * dictionary loop, because removing entries while enumerating it would throw. Other systems pick
 * targets and deal damage through FindClosestReceiver and DamageReceiver.
 */
using System.Collections.Generic;
using RENRINO.Core.ObjectPool;
using RENRINO.Core.Promise;
using Battleship;
using ExcelTable;
using Bullet;
using Game.OtherReceiver;
using UnityEngine;

namespace Game {
public class LittleThingsMgr {
    private static   LittleThingsMgr       sInstance;
    public static LittleThingsMgr Instance => sInstance ??= new LittleThingsMgr();

    ObjectPool Pool { get; } = new ObjectPool();

    Dictionary<int, OtherReceiver.OtherReceiver> OtherReceiverDic = new Dictionary<int, OtherReceiver.OtherReceiver>();

    List<OtherReceiver.OtherReceiver> AutoDestroyOtherReceiverList=new List<OtherReceiver.OtherReceiver>();

    private float SpawnTimer { get; set; }
    
    public void Update(float dt) {
        // The timer only advances while the player is idle, so time spent in other states does not
        // count toward the next spawn.
        if (CanSpawn()) {
            CheckSpawnReceiver(dt);
        }
        UpdateReceiver(dt);
        CheckAutoDestroyReceiver();
    }

    private bool CanSpawn() {
        var  player = BattleshipMgr.Instance.GetPlayerBattleship();
        // With no player battleship the null-conditional yields null, which is not eIdle, so
        // nothing spawns.
        return player?.BattleshipState == EnumBattleshipState.eIdle;
    }

    private void CheckSpawnReceiver(float dt) {
        SpawnTimer += dt;
        // The comparison is strict and the timer resets to 0, so any leftover time beyond the
        // threshold is discarded.
        if (SpawnTimer > TC_global.spawnOtherEnemyTime_s) {
            SpawnTimer = 0;
            SpawnReceiver();
        }
    }

    private void SpawnReceiver() {
        PlayerBattleship player = BattleshipMgr.Instance.GetPlayerBattleship();
       
        var                          receiver  = Pool.Pop<OtherReceiver.OtherReceiver>();
        // The distance is half the larger screen dimension times the camera scale; for example,
        // 1920 by 1080 at scale 1 gives 960 units from the player.
        Vector3                      position  = player.WorldPosition + (Vector3)UnityEngine.Random.insideUnitCircle.normalized * GameController.Instance.BattleCameraScale * System.Math.Max(Screen.height, Screen.width)/2f;
        // A random offset of up to 2500 units is added before normalising, so receivers do not all
        // head straight at the player.
        Vector3                      direction = ((player.WorldPosition - position)+(Vector3)UnityEngine.Random.insideUnitCircle*2500).normalized;
        var                          tdEnemy   = RENRINO.Core.Util.Util.Random.Range(TD_otherEnemy.AllData());
        receiver.Init(tdEnemy,position, direction);
        // LoadView is not awaited; the receiver is registered and moves before its view arrives.
        receiver.LoadView(GameContainer.Instance.enemyContainer.transform);
        OtherReceiverDic.Add(receiver.Id, receiver);
    }

    private void UpdateReceiver(float dt) {
        foreach (var receiver in OtherReceiverDic.Values) {
            receiver.Update(dt);
            // Receivers with zero hit points but time left stay here and keep updating;
            // FindClosestReceiver skips them.
            if (receiver.IsLifeOver) {
                AutoDestroyOtherReceiverList.Add(receiver);
            }
        }
    }
    
    private void CheckAutoDestroyReceiver() {
        foreach (var receiver in AutoDestroyOtherReceiverList) {
            DestroyReceiver(receiver);
        }
        AutoDestroyOtherReceiverList.Clear();
    }
    

    /// <summary>
    /// Returns the nearest live receiver only if it is strictly within attackRange. With no receivers
    /// the distance stays 0, but closest is null, so null is returned.
    /// </summary>
    public IOtherReceiver FindClosestReceiver(Vector3 position) {
        float             minSqrMagnitude  = 0;
        IOtherReceiver closest = null;

        foreach (var receiver in OtherReceiverDic.Values) {
            if (receiver.IsDestroy) continue;
            float sqrMagnitude=(position - receiver.Position).sqrMagnitude;
            if(closest == null || sqrMagnitude < minSqrMagnitude) {
                closest        = receiver;
                minSqrMagnitude   = sqrMagnitude;
            }
        }
        // Squared distances are compared against the squared range, which avoids a square root.
        if(minSqrMagnitude< TC_global.attackRange*TC_global.attackRange) return closest;
        return null;

    }

    public void DamageReceiver(IOtherReceiver receiver,float damage) {
        if (receiver is not OtherReceiver.OtherReceiver other) return;
        other.Damage(damage);
    }

    /// <summary>
    /// Anything that is not an OtherReceiver, or is no longer in the dictionary, is ignored, so a
    /// second call for the same receiver returns early.
    /// </summary>
    public void DestroyReceiver(IOtherReceiver receiver) {
        if (receiver is not OtherReceiver.OtherReceiver other) return;
        if(!OtherReceiverDic.ContainsKey(other.Id))return;
        other.Destroy();
        other.UnloadView();
        OtherReceiverDic.Remove(other.Id);
        Pool.Push(other);
    }
}
}
