/*
 * Pool contract behind prefab handouts: the active and inactive counts feed the reference and
 * cache counts, and Allot, Recycle and ClearCache serve the handouts.
 */
using RENRINO.Core.Promise;
using System.Collections.Generic;
using UnityEngine;

namespace RENRINO.Unity.Project.Load.GameObjectPoolSolution
{
    interface IGameObjectPoolSolution
    {
        int ActiveCount { get; }
        int UnActiveCount { get; }

        GameObject Allot();
        Promise<GameObject[]> Allot(int count);

        void Recycle(bool isCache, GameObject go);
        void Recycle(bool isCache, IEnumerable<GameObject> gos);
        void ClearCache();
    }
}
