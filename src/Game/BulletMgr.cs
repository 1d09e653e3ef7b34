/*
 * Keeps every live bullet in one array: bullets are built from a table row using type-specific
 * pools, advanced each frame, turned into impacts for the battle manager, and returned to the pool
 * when they expire or hit. New bullets wait in a temporary list until the next Update or
 * ClearBullet merges them into the array, so a bullet is not updated until the Update after it was
 * created. Views load asynchronously, and a bullet destroyed before its view arrives has that view
 * unloaded instead of attached.
 */
using System;
using System.Collections.Generic;
using RENRINO.Core.ObjectPool;
using RENRINO.Core.Promise;
using RENRINO.Unity.FrameWork;
using ExcelTable;
using Bullet;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Game {
public class BulletMgr {
    private static   BulletMgr       sInstance;
    public static BulletMgr Instance => sInstance ??= new BulletMgr();

    
    ObjectPool         BulletPool { get; } = new ObjectPool();
    private Bullet.Bullet[] BulletArray = Array.Empty<Bullet.Bullet>();
    private List<Bullet.Bullet> TempBulletList = new List<Bullet.Bullet>();

    public Bullet.Bullet CreateBullet(TD_bullet tBullet) {
        Bullet.Bullet bullet=null;
        var           prefab = tBullet.prefab;

        // bullletType 3, 2 and 1 select track, laser and ejection bullets; any other value leaves
        // bullet null, so nothing is initialised or tracked and null is returned.
        if (tBullet.bullletType == 3) {
            bullet = BulletPool.Pop<TrackBullet>();
        }
        else if (tBullet.bullletType == 2) {
            bullet = BulletPool.Pop<LaserBullet>();
        }
        else if (tBullet.bullletType == 1) {
            bullet = BulletPool.Pop<EjectionBullet>();
        }

        if (bullet != null) {
            bullet.Init(tBullet);
            // SetBulletView is not awaited, so the bullet is returned and tracked before its view
            // exists.
            SetBulletView(bullet, prefab);
            TempBulletList.Add(bullet);
        }

        return bullet;
    }

    public void ClearBullet() {
        // Merges bullets created since the last Update with the live ones, so both are destroyed
        // and pooled.
        TempBulletList.AddRange(BulletArray);
        BulletArray = TempBulletList.ToArray();
        foreach (var bullet in BulletArray) {
            if (bullet != null) {
                Destroy(bullet);
            }
        }

        BulletArray = Array.Empty<Bullet.Bullet>();
        TempBulletList.Clear();
    }


    async Promise SetBulletView(Bullet.Bullet bullet, string bulletPrefab) {
        // A bullet's IsDestroy is checked after the await because it may have been destroyed while
        // the prefab was loading.
        if (null != bullet.View) {
            FrameWork.LoadMgr.UnloadGameObject(true, bullet.View.gameObject);
        }
        GameObject prefab = await FrameWork.LoadMgr.LoadGameObject(bulletPrefab);
        if (!bullet.IsDestroy) {
            prefab.transform.SetParent(GameContainer.Instance.bulletContainer.transform);
            prefab.transform.localScale =Vector3.one;
            var bv = prefab.GetComponent<BulletView>();
            bullet.SetView(bv);
        }
        else {
            FrameWork.LoadMgr.UnloadGameObject(true, prefab);
        }
    }

    void Destroy(Bullet.Bullet bullet) {
        if (null != bullet.View) {
            FrameWork.LoadMgr.UnloadGameObject(true, bullet.View.gameObject);
        }
        bullet.Destroy();
        BulletPool.Push(bullet);
    }
    
    public void Update(float dt) {
        // Checks run in a fixed order: auto-destroy, then impact, then impact-destroy. A bullet
        // that reports an impact adds a new Impact on every frame it does so. IsDestroy is read
        // again after AddImpact, and a bullet marked destroyed by then is dropped without being
        // pooled here.
        foreach (var bullet in BulletArray) {
            if(bullet  == null) continue;
            if(bullet.IsDestroy) continue;
            //销毁
            if (bullet.IsAutoDestroy()) {
                Destroy(bullet);
                continue;
            }
            
            if (bullet.IsImpact()) {
                Impact impact = new Impact(bullet.Damage, bullet.Attacker, bullet.Receiver);
                BattleMgr.Instance.AddImpact(impact);
            }
             
            if(bullet.IsDestroy) continue;
            
            if(bullet.IsImpactDestroy()) { 
                Destroy(bullet);
                continue;
            }
            
            bullet.Update(dt);
            // Survivors are appended after any bullets created since the last frame; that list
            // becomes the new array and is then cleared for reuse.
            TempBulletList.Add(bullet);
        }

        BulletArray = TempBulletList.ToArray();
        TempBulletList.Clear();
    }
}
}
