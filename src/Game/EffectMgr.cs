/*
 * Plays one-shot visual effects by loading prefabs into the effect container, placing and scaling
 * them, and unloading them when done. Animator effects stay loaded until their AnimatorEffect
 * finishes playing. Reward effects instead fly each loaded object along a tween path and unload it
 * when the tween completes. Battleship and repair effects use the battle camera scale, while
 * bullet effects stay at unit scale.
 */
using RENRINO.Core.Promise;
using RENRINO.Unity.FrameWork;
using DG.Tweening;
using UnityEngine;

namespace Game {
public class EffectMgr {
    private static   EffectMgr       sInstance;
    public static EffectMgr Instance => sInstance ??= new EffectMgr();


    private const string REWARD_EFFECT_PREFAB          = "Prefabs/Games/Effects/RewardEffect";
    private const string BATTLESHIP_DESTROY_EFFECT_PREFAB = "Prefabs/Games/Effects/DestroyBattleshipEffect";
    private const string BULLET_DESTROY_EFFECT_PREFAB = "Prefabs/Games/Effects/DestroyBulletEffect";
    private const string REPAIR_EFFECT_PREFAB = "Prefabs/Games/Effects/RepairEffect";
    private const string SMOKE_EFFECT_PREFAB         = "Prefabs/Games/Effects/SmokeEffect";
    
    public Promise PlayBattleshipDestroyEffect(Vector3 position) {
        return LoadAndPlayAnimatorEffect(position, GameController.Instance.BattleCameraScaleVector, BATTLESHIP_DESTROY_EFFECT_PREFAB);
    }
    
    public Promise PlayBulletDestroyEffect(Vector3 position) {
        return LoadAndPlayAnimatorEffect(position, Vector3.one, BULLET_DESTROY_EFFECT_PREFAB);
    }
    
    public Promise PlayRepairEffect(Vector3 position) {
        return LoadAndPlayAnimatorEffect(position, GameController.Instance.BattleCameraScaleVector, REPAIR_EFFECT_PREFAB);
    }

    /// <summary>
    /// Each of the count objects first moves for 0.5 s to a random point 1000 units from
    /// spawnPosition, then follows a 1 s quadratic Bezier to targetPosition. The returned promise
    /// completes once loading ends, not when the tweens finish.
    /// </summary>
    public async Promise PlayRewardEffect(Vector3 spawnPosition,Vector3 targetPosition, int count) {
        GameObject[] gos = await FrameWork.LoadMgr.LoadGameObject(REWARD_EFFECT_PREFAB,count);
        for (var i = 0; i < gos.Length; i++) {
            var       go = gos[i];
            Vector2   v  = UnityEngine.Random.insideUnitCircle.normalized * 1000;
            Vector3   p1 = spawnPosition+new Vector3(v.x,v.y, 0);
            Vector3   p2 = targetPosition;
            Vector2 dir  = (p2 - p1).normalized;
            // Rotating (x, y) by 90 degrees gives (-y, x); for example dir (1, 0) becomes (0, 1).
            // The sign is flipped half the time, so arcs bend to a random side.
            Vector2 cdir = new Vector2(-dir.y, dir.x) * (UnityEngine.Random.value > 0.5f ?1:-1);
            // The control point sits 1000 units off the midpoint along the perpendicular, which
            // makes the curved flight path.
            Vector3 p3   = (p1 + p2) / 2 + new Vector3(cdir.x,cdir.y, 0) * 1000;
          
            go.transform.SetParent(GameContainer.Instance.effectContainer.transform);
            go.transform.localScale =Vector3.one*GameController.Instance.BattleCameraScale;
            go.transform.position = spawnPosition;
            go.SetActive(true);
            Sequence s = DOTween.Sequence();
            s.Append(go.transform.DOMove(p1, 0.5f));
            s.Append(go.transform.DOPath(Bezier2Path(p1,p3,p2,30), 1f));
            s.onComplete = () => {
                FrameWork.LoadMgr.UnloadGameObject(go);
            };
            s.Play();
        }
    }

    private async Promise LoadAndPlayAnimatorEffect(Vector3 position,Vector3 scale , string prefabUrl) {
        GameObject go = await FrameWork.LoadMgr.LoadGameObject(prefabUrl);
        go.transform.SetParent(GameContainer.Instance.effectContainer.transform);
        go.transform.position = position;
        go.transform.localScale = scale;
        go.SetActive(true);
        await go.GetComponent<AnimatorEffect>().WaitPlay();
        FrameWork.LoadMgr.UnloadGameObject(go);
    }

    /// <summary>
    /// Samples t = i / pointCount for i from 1 to pointCount, so the start point is left out and
    /// the last sample is exactly endPos; with 30 points t runs from 1/30 to 1. DOMove has already
    /// brought the object to the start.
    /// </summary>
    private Vector3[] Bezier2Path(Vector3 startPos, Vector3 controlPos, Vector3 endPos,int pointCount) {
        Vector3[] points = new Vector3[pointCount];
        for (int i = 1; i <= pointCount; i++) {
            float t = (float)i / pointCount;
            points[i - 1] = Bezier2(startPos,controlPos,endPos,t);
        }
        return points;
    }
    
    /// <summary>
    /// Quadratic Bezier: t = 0 gives startPos and t = 1 gives endPos, while t = 0.5 gives 0.25
    /// start + 0.5 control + 0.25 end.
    /// </summary>
    public static Vector3 Bezier2(Vector3 startPos,Vector3 controlPos,Vector3 endPos, float t) {
        return (1 - t) * (1 - t) * startPos + 2 * t * (1 - t) * controlPos + t * t * endPos;
    }
    
    
}
}
