/*
 * Keeps a pool of copies of one prefab. Allot hands out a queued copy or a new one and records it
 * as active. Recycle moves a copy back into the queue or destroys it, and ClearCache and ClearAll
 * destroy what the pool holds. Queued copies sit under a per-prefab child of one shared, inactive
 * root that survives scene loads, so they stay hidden between uses. The batch Allot also tracks
 * how often allotments arrive, and that can raise the cap on how many recycled copies are kept.
 */
using System;
using System.Collections.Generic;
using RENRINO.Core.Promise;
using RENRINO.Core.TimeTask;
using UnityEngine;

namespace RENRINO.Unity.Project.Load.GameObjectPoolSolution
{
    internal class GameObjectPoolSolution : IGameObjectPoolSolution
    {
        /// <summary>
        /// Static, so every pool parents its cache under the same root object.
        /// </summary>
        private static GameObject sCacheRootGo;

        private static GameObject CacheRootGo
        {
            get
            {
                if (null == sCacheRootGo)
                {
                    // A scene object with the root name is reused before a new one is made;
                    // deactivating it makes every cached child inactive in the hierarchy.
                    sCacheRootGo = GameObject.Find(Constant.GameObjectPoolGoOfRoot) ?? new GameObject(Constant.GameObjectPoolGoOfRoot);
                    sCacheRootGo.SetActive(false);
                    UnityEngine.Object.DontDestroyOnLoad(sCacheRootGo);
                }

                return sCacheRootGo;
            }
        }

        private uint Id { get; set; }

        private GameObject OriginAsset { get; set; }

        /// <summary>
        /// 固定数量显示数量
        /// </summary>
        protected int LimitGameObjectCount { get; private set; } = 0;

        /// <summary>
        /// 使用中的对象个数
        /// </summary>
        public int ActiveCount => ActiveGameObjectSet.Count;

        /// <summary>
        /// 缓存对象个数
        /// </summary>
        public int UnActiveCount => UnActiveGameObjectQueue.Count;

        /// <summary>
        /// 使用中的对象队列
        /// </summary>
        protected HashSet<GameObject> ActiveGameObjectSet { get; } = new HashSet<GameObject>();

        /// <summary>
        /// 缓存集合
        /// </summary>
        protected Queue<GameObject> UnActiveGameObjectQueue { get; } = new Queue<GameObject>();

        /// <summary>
        /// 被分配次数
        /// </summary>
        private int AllotCounter { get; set; }

        /// <summary>
        /// 被回收次数
        /// </summary>
        private int RecycleCounter { get; set; }

        /// <summary>
        /// 上一次被使用的时间
        /// </summary>
        private long AllotTime { get; set; }

        /// <summary>
        /// 平均被使用时间
        /// </summary>
        private long AvgAllotOffset { get; set; }

        private Transform mRootTransform = null;

        private Transform RootTransform
        {
            get
            {
                if (null == mRootTransform)
                {
                    // Named after the prefab, e.g. "[Enemy]"; an existing child with that name is
                    // reused, so pools whose origin assets share a name share one child.
                    var name = $"[{OriginAsset.name}]";
                    mRootTransform = CacheRootGo.transform.Find(name);
                    if (null == mRootTransform)
                    {
                        mRootTransform = new GameObject(name).transform;
                        mRootTransform.transform.SetParent(CacheRootGo.transform);
                    }
                }

                return mRootTransform;
            }
        }

        public GameObjectPoolSolution(GameObject originAsset)
        {
            OriginAsset = originAsset;
        }

        public GameObject Allot()
        {
            GameObject allotGo = null;
            while (null == allotGo)
            {
                try
                {
                    if (UnActiveGameObjectQueue.Count == 0)
                    {
                        allotGo = CreateGo();
                    }
                    else
                    {
                        allotGo = UnActiveGameObjectQueue.Dequeue();
                        // Detaching from the inactive root lets the copy show again; a queued
                        // object destroyed elsewhere throws MissingReferenceException here, and
                        // the loop then tries the next entry or a new copy.
                        allotGo.transform.SetParent(null);
                    }
                }
                catch (UnityEngine.MissingReferenceException)
                {
                    allotGo = null;
                }
                catch (Exception)
                {
                    throw;
                }
            }

            ActiveGameObjectSet.Add(allotGo);
            return allotGo;
        }

        /// <summary>
        /// Counts below 1 become 1. Queued objects are reused first, without the destroyed-object
        /// check that the single-object Allot performs.
        /// </summary>
        public async Promise<GameObject[]> Allot(int count)
        {
            count = Math.Max(1, count);
            // This is the only call to CheckAllotCount, so single-object Allot never raises the
            // cache cap.
            CheckAllotCount(count);
            GameObject[] gos = new GameObject[count];
            var cacheCount = Math.Min(count, UnActiveGameObjectQueue.Count);
            for (int i = 0; i < cacheCount; i++)
            {
                gos[i] = UnActiveGameObjectQueue.Dequeue();
                gos[i].transform.SetParent(null);
                ActiveGameObjectSet.Add(gos[i]);
            }

            var needCreateCount = cacheCount;
            // needCreateCount is the next free slot after the reused ones; e.g. count 5 with 2
            // queued fills slots 2, 3 and 4 with new copies.
            for (int createdIndex = 0; needCreateCount < count; needCreateCount++, createdIndex++)
            {
                gos[needCreateCount] = CreateGo();
                ActiveGameObjectSet.Add(gos[needCreateCount]);
                // With the default of 100 this waits one frame once, after the 101st new copy;
                // later creations in the same call do not wait again.
                if (createdIndex == Constant.MaxCreateGameObjectCount)
                {
                    await RENRINO.Core.TimeTask.TimeTask.WaitFrame();
                }
            }

            return gos;
        }

        public void Recycle(bool isCache, GameObject go)
        {
            ActiveGameObjectSet.Remove(go);
            // LimitGameObjectCount starts at 0, so until CheckAllotCount raises it only isCache
            // true keeps an object; once it is 100, objects are queued until the queue holds 100.
            if (isCache || (LimitGameObjectCount >= 0 && UnActiveCount < LimitGameObjectCount))
            {
                UnActiveGameObjectQueue.Enqueue(go);
                go.transform.SetParent(RootTransform);
            }
            else
            {
                UnityEngine.Object.Destroy(go);
            }
        }

        public void Recycle(bool isCache, IEnumerable<GameObject> gos)
        {
            foreach (var go in gos)
            {
                Recycle(isCache, go);
            }
        }

        public void ClearCache()
        {
            var count = UnActiveGameObjectQueue.Count;
            for (int i = 0; i < count; i++)
            {
                GameObject go = UnActiveGameObjectQueue.Dequeue();
                GameObject.Destroy(go);
            }
        }

        public void ClearAll()
        {
            foreach (var go in ActiveGameObjectSet)
            {
                UnityEngine.Object.Destroy(go);
            }

            ActiveGameObjectSet.Clear();
            ClearCache();
        }

        private void CheckAllotCount(int allotCount)
        {
            var unixTimeSeconds = DateTimeOffset.Now.ToUnixTimeSeconds();
            var checkTime = unixTimeSeconds - AllotTime;
            // On the first call, or within one second of the last, the average is kept, or set to
            // twice InfiniteCacheOffsetSeconds (120 by default) if not yet positive.
            if (AllotTime == 0 || checkTime <= 1)
            {
                AvgAllotOffset = AvgAllotOffset > 0 ? AvgAllotOffset : Constant.InfiniteCacheOffsetSeconds * 2;
            }
            else
            {
                // Moving average with 10% weight on the new gap, truncated per term: average 120
                // and gap 10 s give 1 + 108 = 109.
                AvgAllotOffset = (long) (checkTime * 0.1f) + (long) (AvgAllotOffset * 0.9);
            }

            AllotTime = unixTimeSeconds;
            // The cap rises when allotments average under 60 s apart or one request asks for at
            // least 50; nothing here lowers it again.
            if (AvgAllotOffset < Constant.InfiniteCacheOffsetSeconds || allotCount >= Constant.MaxCreateGameObjectCount / 2)
            {
                LimitGameObjectCount = Constant.MaxCreateGameObjectCount;
            }
        }

        internal GameObject CreateGo()
        {
            var newGo = UnityEngine.Object.Instantiate(OriginAsset);
            // Id is per pool and pre-incremented, so copies are named e.g. "Enemy_1", "Enemy_2".
            newGo.name = $"{OriginAsset.name}_{++Id}";
            return newGo;
        }
    }
}
