/*
 * Front end for loading and unloading assets; every public method forwards to a static Do*
 * counterpart, so all Loader instances share one registry. Each URL gets one IAssetSolver, created
 * on first load or preload and wired with the load and unload callbacks of the solution chosen for
 * that URL. Every asset handed out is also mapped back to its solver, which is how the
 * object-based unloads find it. An instance passes its hash code as the load id to the solvers'
 * allot and recycle calls.
 */
using System.Collections.Generic;
using RENRINO.Core.Promise;
using RENRINO.Unity.Project.Load.AssetSolver;
using RENRINO.Unity.Project.Load.LoadSolution;
using UnityEngine;

namespace RENRINO.Unity.Project.Load
{
    public class Loader
    {
        /// <summary>
        /// Loader does not override GetHashCode, so this is the object's identity hash, passed as
        /// the load id wherever a solver call takes one.
        /// </summary>
        private int ID => GetHashCode();

        /// <summary>
        /// 预加载
        /// </summary>
        /// <param name="assetUrl"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public Promise PreLoad<T>(string assetUrl) where T : Object
        {
            // Creates the solver if needed and starts loading without allotting, so no load id is
            // passed and nothing enters the object map.
            return DoPreLoad<T>(assetUrl);
        }

        /// <summary>
        /// 已经从该加载器加载
        /// </summary>
        /// <param name="assetUrl"></param>
        /// <returns></returns>
        public bool HasAsset(string assetUrl)
        {
            return DoHasAsset(assetUrl);
        }

        /// <summary>
        /// 引用计数
        /// </summary>
        /// <returns></returns>
        public int ReferenceCount(string assetUrl)
        {
            return DoReferenceCount(assetUrl);
        }

        public int CacheCount(string assetUrl)
        {
            return DoCacheCount(assetUrl);
        }

        /// <summary>
        /// 加载
        /// </summary>
        /// <param name="assetUrl"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public Promise<T> Load<T>(string assetUrl) where T : Object
        {
            return DoLoad<T>(ID, assetUrl);
        }

        /// <summary>
        /// 卸载
        /// </summary>
        /// <param name="asset"></param>
        /// <typeparam name="T"></typeparam>
        public void Unload<T>(T asset) where T : Object
        {
            DoUnload<T>(ID, asset);
        }

        /// <summary>
        /// 卸载Url资源
        /// </summary>
        /// <param name="assetUrl"></param>
        public void Unload(string assetUrl)
        {
            DoUnload(ID, assetUrl);
        }

        /// <summary>
        /// 卸载从加载器加载的资源
        /// </summary>
        public void Unload()
        {
            DoUnload(ID);
        }

        /// <summary>
        /// 加载GameObject
        /// </summary>
        /// <param name="prefabUrl"></param>
        /// <returns></returns>
        public Promise<GameObject> LoadGameObject(string prefabUrl)
        {
            return DoLoadGameObject(ID, prefabUrl);
        }

        /// <summary>
        /// 加载Object
        /// </summary>
        /// <param name="prefabUrl"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public Promise<GameObject[]> LoadGameObject(string prefabUrl, int count)
        {
            return DoLoadGameObject(ID, prefabUrl, count);
        }

        /// <summary>
        /// 卸载GameObject
        /// </summary>
        /// <param name="prefabUrl"></param>
        public void UnloadGameObject(string prefabUrl)
        {
            UnloadGameObject(false, prefabUrl);
        }

        /// <summary>
        /// 卸载GameObject
        /// </summary>
        /// <param name="isCache">是否缓存</param>
        /// <param name="prefabUrl"></param>
        public void UnloadGameObject(bool isCache, string prefabUrl)
        {
            DoUnloadGameObject(ID, isCache, prefabUrl);
        }

        /// <summary>
        /// 卸载GameObject
        /// </summary>
        /// <param name="gameObjects"></param>
        public void UnloadGameObject(params GameObject[] gameObjects)
        {
            UnloadGameObject(false, gameObjects);
        }

        /// <summary>
        /// 卸载GameObject
        /// </summary>
        /// <param name="isCache">是否缓存</param>
        /// <param name="gameObjects"></param>
        public void UnloadGameObject(bool isCache, params GameObject[] gameObjects)
        {
            DoUnloadGameObject(ID, isCache, gameObjects);
        }

        /// <summary>
        /// 卸载指定Url资源缓存
        /// </summary>
        /// <param name="assetUrl"></param>
        public void UnloadCache(string assetUrl)
        {
            // UnloadCache and ForceUnload pass no load id, so they act on the solver shared by all
            // loaders, not only on what this instance loaded.
            DoUnloadCache(assetUrl);
        }

        /// <summary>
        /// 卸载所有资源缓存
        /// </summary>
        public void UnloadCache()
        {
            DoUnloadCache();
        }

        /// <summary>
        /// 强制卸载所有资源
        /// </summary>
        /// <param name="assetUrl"></param>
        public void ForceUnload(string assetUrl)
        {
            DoForceUnload(assetUrl);
        }

        /// <summary>
        /// 强制卸载所有资源
        /// </summary>
        public void ForceUnload()
        {
            DoForceUnload();
        }

        /// <summary>
        /// HasAsset, ReferenceCount and CacheCount share this lookup: a URL never loaded or
        /// preloaded has no solver and gives false or 0 without creating one.
        /// </summary>
        private static bool DoHasAsset(string assetUrl)
        {
            var assetSolver = GetAssetSolver(assetUrl);
            return assetSolver != null && assetSolver.HasAsset();
        }

        private static int DoReferenceCount(string assetUrl)
        {
            var assetSolver = GetAssetSolver(assetUrl);
            return assetSolver?.ReferenceCount ?? 0;
        }

        private static int DoCacheCount(string assetUrl)
        {
            var assetSolver = GetAssetSolver(assetUrl);
            return assetSolver?.CacheCount ?? 0;
        }

        private static Promise DoPreLoad<TAssetType>(string assetUrl) where TAssetType : Object
        {
            var assetSolver = GetOrAddAssetSolver<TAssetType>(assetUrl);
            return assetSolver.Load();
        }

        private static async Promise<TAssetType> DoLoad<TAssetType>(int loadId, string assetUrl)
            where TAssetType : Object
        {
            var assetSolver = GetOrAddAssetSolver<TAssetType>(assetUrl);
            var asset = await assetSolver.AllotAsset(loadId);
            // Only non-null results are mapped; TryAdd keeps an existing entry, so an object
            // returned again keeps its first solver.
            if (null != asset) ObjToAssetSolverDic.TryAdd(asset, assetSolver);
            return (TAssetType) asset;
        }

        private static void DoUnload<TAssetType>(int loadId, TAssetType asset)
            where TAssetType : Object
        {
            if (null == asset) return;
            // Looks up the object map that DoLoad filled, then recycles that exact asset with
            // isCache false.
            var assetSolver = GetAssetSolver(asset);
            if (assetSolver == null)
            {
                DebugError($"asset:<{asset}>未从加载器加载不能进行卸载");
                return;
            }

            assetSolver.RecycleAsset(loadId, false, asset);
        }

        private static void DoUnload(int loadId, string assetUrl)
        {
            var assetSolver = GetAssetSolver(assetUrl);
            if (assetSolver == null)
            {
                DebugError("url:<" + assetUrl + ">不是从该Loader实例加载处理的方法不能进行卸载");
                return;
            }

            assetSolver.RecycleAsset(loadId, false);
        }

        private static void DoUnload(int loadId)
        {
            // Visits every registered solver, including ones this loader never used, passing this
            // loader's id to each.
            foreach (var assetSolver in UrlToAssetSolverDic.Values)
            {
                assetSolver.RecycleAsset(loadId, false);
            }
        }

        private static Promise<GameObject> DoLoadGameObject(int loadId, string prefabUrl)
        {
            // Single GameObject loads reuse the generic path, so they are mapped like any other
            // asset.
            return DoLoad<GameObject>(loadId, prefabUrl);
        }

        private static async Promise<GameObject[]> DoLoadGameObject(int loadId, string prefabUrl, int count)
        {
            var assetSolver = GetOrAddAssetSolver<GameObject>(prefabUrl);
            var assets = await assetSolver.AllotAsset(loadId, count);
            // Each returned object is mapped to the solver so the object-based UnloadGameObject
            // overloads can find it later.
            if (null != assets) foreach (var asset in assets) ObjToAssetSolverDic.TryAdd(asset, assetSolver);
            return (GameObject[]) assets;
        }

        private static void DoUnloadGameObject(int loadId, bool isCache, string prefabUrl)
        {
            var assetSolver = GetAssetSolver(prefabUrl);
            if (assetSolver == null)
            {
                DebugError("gameobject url:<" + prefabUrl + ">不是从该Loader实例加载处理的方法不能进行卸载");
                return;
            }

            // Same as unloading by URL, except that isCache is forwarded.
            assetSolver.RecycleAsset(loadId, isCache);
        }

        private static void DoUnloadGameObject(int loadId, bool isCache, params Object[] gameObjects)
        {
            // Groups objects by solver so each solver gets one RecycleAsset call with its whole
            // set; the HashSet also drops duplicates passed in the same call.
            var recycleDic = new Dictionary<IAssetSolver, HashSet<GameObject>>();
            foreach (GameObject go in gameObjects)
            {
                var assetSolver = GetAssetSolver(go);
                if (assetSolver == null)
                {
                    DebugError($"gameObject:<{go}>不是从该Loader实例加载处理的方法不能进行卸载");
                    // An unknown object is skipped; the objects after it are still recycled.
                    continue;
                }

                if (!recycleDic.ContainsKey(assetSolver)) recycleDic.Add(assetSolver, new HashSet<GameObject>());
                recycleDic[assetSolver].Add(go);
            }

            foreach (var recycle in recycleDic)
            {
                recycle.Key.RecycleAsset(loadId, isCache, recycle.Value);
            }
        }

        private static void DoUnloadCache(string assetUrl)
        {
            var assetSolver = GetAssetSolver(assetUrl);
            // An unknown URL is ignored without logging, unlike the unload paths.
            if (assetSolver == null) return;
            assetSolver.UnloadCache();
        }

        private static void DoUnloadCache()
        {
            foreach (var assetSolver in UrlToAssetSolverDic.Values)
            {
                assetSolver.UnloadCache();
            }
        }

        private static void DoForceUnload(string assetUrl)
        {
            var assetSolver = GetAssetSolver(assetUrl);
            if (assetSolver == null) return;

            assetSolver.Unload();
        }

        private static void DoForceUnload()
        {
            foreach (var assetSolver in UrlToAssetSolverDic.Values)
            {
                assetSolver.Unload();
            }
        }

        /// <summary>
        /// Keyed by the exact URL string, so URLs differing in any character get separate solvers.
        /// </summary>
        private static Dictionary<string, IAssetSolver> UrlToAssetSolverDic { get; } =
            new Dictionary<string, IAssetSolver>();

        /// <summary>
        /// Filled by the allot paths; its lookups drive the object-based unloads.
        /// </summary>
        private static Dictionary<Object, IAssetSolver> ObjToAssetSolverDic { get; } =
            new Dictionary<Object, IAssetSolver>();

        private static LoadSolution.LoadSolution LoadSolution { get; } = new LoadSolution.LoadSolution();

        /// <summary>
        /// Solvers are keyed by URL alone, so TAssetType matters only on the first call for a URL;
        /// later calls reuse that solver whatever type they ask for.
        /// </summary>
        private static IAssetSolver GetOrAddAssetSolver<TAssetType>(string assetUrl) where TAssetType : Object
        {
            var assetSolver = GetAssetSolver(assetUrl);
            if (assetSolver == null)
            {
                var loadSolution = LoadSolution.GetLoadSolution(assetUrl);
                assetSolver = AssetSolver.AssetSolver.CreateAssetSolver(typeof(TAssetType));
                assetSolver.AssetUrl = assetUrl;
                // Binding Load to TAssetType fixes the type this solver loads for every later call
                // on this URL.
                assetSolver.LoadFunc = loadSolution.Load<TAssetType>;
                assetSolver.UnloadAction = loadSolution.Unload;
                assetSolver.ErrorMsgAction = DebugError;

                UrlToAssetSolverDic.TryAdd(assetUrl, assetSolver);
            }

            return assetSolver;
        }

        private static IAssetSolver GetAssetSolver(string assetUrl)
        {
            if (!UrlToAssetSolverDic.TryGetValue(assetUrl, out var assetSolver))
            {
                return null;
            }

            return assetSolver;
        }

        private static IAssetSolver GetAssetSolver(Object asset)
        {
            if (!ObjToAssetSolverDic.TryGetValue(asset, out var assetSolver))
            {
                return null;
            }

            return assetSolver;
        }

        /// <summary>
        /// 报告错误日志
        /// </summary>
        /// <param name="msg"></param>
        private static void DebugError(string msg)
        {
            Debug.LogError(msg);
        }
    }
}
