/*
 * Loads one asset on demand through the caller-supplied LoadFunc, hands it out to loaders
 * identified by id, and releases it once both ReferenceCount and CacheCount reach zero. Callers
 * set AssetUrl, LoadFunc and ErrorMsgAction before allotting; ErrorMsgAction is called without a
 * null check, so it must be set. AllotAsset loads at most once and asks the subclass for an asset
 * through DoAllotAsset. It then records the handout per loader, and RecycleAsset checks that
 * record before calling DoRecycleAsset and possibly Unload. CreateAssetSolver picks the subclass
 * from a registry built from FocusAssetTypeAttribute.
 */
using RENRINO.Core.Promise;
using RENRINO.Core.Promise.Core;
using System;
using System.Collections.Generic;
using System.Reflection;
using RENRINO.Unity.Project.Load.GameObjectPoolSolution;

namespace RENRINO.Unity.Project.Load.AssetSolver
{
    /// <summary> 资源求解器 </summary>
    abstract class AssetSolver : IAssetSolver
    {
        /// <summary> 关注的资源类型 </summary>
        [AttributeUsage(AttributeTargets.Class)]
        public class FocusAssetTypeAttribute : Attribute
        {
            /// <summary>
            /// The asset type the attributed solver class handles; ObtainAssetSolverType uses it as
            /// the registry key.
            /// </summary>
            public System.Type focusAssetType = null;

            public FocusAssetTypeAttribute(Type type)
            {
                focusAssetType = type;
            }
        }

        /// <summary> 资源求解器类型 关注资源类型字典 </summary>
        private static readonly Dictionary<Type, Type> sAssetSolverTypeDic = new Dictionary<Type, Type>();

        /// <summary>
        /// 资源引用计数
        /// </summary>
        public abstract int ReferenceCount { get; }
        /// <summary>
        /// 资源缓存计数
        /// </summary>
        public abstract int CacheCount { get; }

        /// <summary>
        /// 是否需要卸载加载的资源
        /// </summary>
        protected abstract bool IsNeedUnload { get; }

        #region 加载卸载
        /// <summary> 资源路径 </summary>
        public string AssetUrl { get; set; }

        /// <summary> 加载函数 </summary>
        public Func<string, Promise<UnityEngine.Object>> LoadFunc { get; set; }
        /// <summary> 卸载函数 </summary>
        public Action<UnityEngine.Object> UnloadAction { get; set; }

        /// <summary> 错误日志函数 </summary>
        public Action<string> ErrorMsgAction { get; set; }

        /// <summary>
        /// Non-null only between a successful load and an unloading Unload; HasAsset and AllotAsset
        /// test it to decide whether a load is needed.
        /// </summary>
        protected UnityEngine.Object OriginAsset { get; private set; } = null;

        /// <summary>
        /// Cached so repeated or overlapping Load calls share one load; reset to null on failure or
        /// unload so the next Load starts again.
        /// </summary>
        private Promise mLoadPromise = null;

        /// <summary> LoadId和正在使用的资源字典的字典 使用中在此处的对象引用计数 非0时不回收 为0则表示在Cache缓存中或已被释放 </summary>
        private readonly Dictionary<int, Dictionary<UnityEngine.Object, uint>> mLoadIdToUsingAssetDicDic = new Dictionary<int, Dictionary<UnityEngine.Object, uint>>();

        /// <summary>
        /// The first call starts LoadFunc(AssetUrl), and later calls return the same chained
        /// promise. On rejection the Catch clears both the asset and the promise and reports the
        /// message, so a later call retries the load.
        /// </summary>
        public virtual Promise Load()
        {
            // 加载的promise只能创建一次 使用提供者会根据是否进行过加载判断 可能还会获取assets数组 根据传出参数是否为null判断加载失败
            if (null == mLoadPromise)
            {
                mLoadPromise = (LoadFunc(AssetUrl))
                    .Then(obj => { OriginAsset = obj; })
                    .Catch(exception =>
                    {
                        OriginAsset = null;
                        mLoadPromise = null;
                        ErrorMsgAction(exception.Message);
                    });
            }
            return mLoadPromise;
        }

        /// <summary>
        /// Only when IsNeedUnload holds are the asset passed to UnloadAction and the promise
        /// dropped, so the next AllotAsset reloads. The per-loader records are always cleared, so
        /// recycling an earlier handout afterwards is reported as already recycled.
        /// </summary>
        public virtual void Unload()
        {
            // 根据PromiseBuilder中执行的结果或异常判断是否释放？ 释放意味着不可继续使用
            if (IsNeedUnload)
            {
                // 有的资源必须使用引擎提供的对象释放方法进行释放
                UnloadAction?.Invoke(OriginAsset);
                mLoadPromise = null;
                OriginAsset = null;
            }
            mLoadIdToUsingAssetDicDic.Clear();
        }

        /// <summary>
        /// Unloads only when nothing is in use or cached; subclasses empty their cache before
        /// calling this so the check can pass.
        /// </summary>
        public virtual void UnloadCache()
        {
            if (CanUnload()) {
                Unload();
            }
        }

        protected bool CanUnload()
        {
            // For example, a Normal solver with 2 handouts out and 1 cached recycle gives 3, so it
            // stays loaded.
            return (ReferenceCount + CacheCount == 0);
        }

        public bool HasAsset()
        {
            return null != OriginAsset;
        }
        #endregion 加载卸载

        #region 资源请求管理
        /// <summary>
        /// Loads lazily when no asset is held. If the load fails, OriginAsset stays null, the
        /// subclass returns null, and the error is reported and null returned. A successful handout
        /// is recorded under loaderId so only that loader can recycle it.
        /// </summary>
        public async Promise<UnityEngine.Object> AllotAsset(int loaderId)
        {
            // 获取资源也应该取决于是否加载过了 只加载一次
            if(null == OriginAsset)
            {
                await Load();
            }
            UnityEngine.Object asset = DoAllotAsset();
            if (null == asset) {
                ErrorMsgAction($"无法加载<{AssetUrl}>资源");
            }
            else {
                AddLoadIdToUsingAssetDicDic(loaderId, new UnityEngine.Object[] { asset });
            }
            return asset;
        }

        /// <summary>
        /// Batch form of AllotAsset with the same lazy load; every element of the returned array is
        /// recorded under loaderId.
        /// </summary>
        public async Promise<UnityEngine.Object[]> AllotAsset(int loaderId, int count)
        {
            if (null == OriginAsset)
            {
                await Load();
            }
            // The base DoAllotAsset(count) gives null, so only solvers that override it support
            // batch allotment.
            UnityEngine.Object[] assets = await DoAllotAsset(count);
            if (null == assets) {
                ErrorMsgAction($"无法加载<{AssetUrl}>资源数组");
            }
            else{
                AddLoadIdToUsingAssetDicDic(loaderId, assets);
            }
            return assets;
        }

        /// <summary>
        /// 登记正在使用中的资源
        /// </summary>
        /// <param name="loaderId">资源加载器Id</param>
        /// <param name="assets">资源</param>
        private void AddLoadIdToUsingAssetDicDic(int loaderId, params UnityEngine.Object[] assets)
        {
            // Counts handouts per asset per loader. Normal returns the same object each time, so
            // three allots by one loader give {asset: 3}; pooled prefab instances each count 1.
            if (!mLoadIdToUsingAssetDicDic.TryGetValue(loaderId, out var assetDic)) {
                assetDic = new Dictionary<UnityEngine.Object, uint>();
                mLoadIdToUsingAssetDicDic.Add(loaderId, assetDic);
            }
            foreach (var asset in assets) {
                if (assetDic.ContainsKey(asset)) {
                    assetDic[asset]++;
                }
                else {
                    assetDic.Add(asset, 1);
                }
            }
        }

        protected virtual Promise<UnityEngine.Object[]> DoAllotAsset(int count)
        {
            return Promise.Resolve<UnityEngine.Object[]>(null);
        }

        /// <summary>
        /// Recycles only an asset recorded for this loader with a count above zero; anything else
        /// is reported and ignored. This stops a second recycle or a recycle by the wrong loader
        /// from changing the counts.
        /// </summary>
        public void RecycleAsset(int loaderId, bool isCache, UnityEngine.Object asset)
        {
            if (null == asset) {
                ErrorMsgAction("无法卸载空资源");
            }
            else {

                mLoadIdToUsingAssetDicDic.TryGetValue(loaderId, out var usingAssetDic);
                if (null == usingAssetDic || !usingAssetDic.ContainsKey(asset) || 0 == usingAssetDic[asset]) {
                    // 不算做编程错误
                    ErrorMsgAction($"已经卸载过了，无法卸载{asset}资源");
                }
                else {
                    // Entries are removed at zero so the inner dictionary only holds assets still
                    // in use.
                    if (0 == --usingAssetDic[asset]) {
                        usingAssetDic.Remove(asset);
                    }
                    DoRecycleAsset(isCache, asset);
                    // May unload right after the last handout returns. For Normal with one
                    // reference recycled with isCache false, both counts become 0 and Unload runs;
                    // with isCache true the cache count is 1 and the asset stays until
                    // UnloadCache.
                    if (CanUnload()) {
                        Unload();
                    }
                }
            }

        }

        /// <summary>
        /// Returns everything the loader still holds, calling DoRecycleAsset once per recorded
        /// count, so {asset: 3} gives three calls. The loader's inner dictionary is emptied but
        /// kept. The unload check runs even for an unknown loader id.
        /// </summary>
        public void RecycleAsset(int loaderId, bool isCache)
        {
            if (mLoadIdToUsingAssetDicDic.TryGetValue(loaderId, out var usingAssetDic)) {
                foreach (var kvPair in usingAssetDic) {
                    for (uint i = 0; i < kvPair.Value; i++) {
                        DoRecycleAsset(isCache, kvPair.Key);
                    }
                }
                usingAssetDic.Clear();
            }

            if (CanUnload()) {
                Unload();
            }
        }

        /// <summary>
        /// Goes through the single-asset overload so each element is checked against the loader's
        /// record and errors are reported one by one.
        /// </summary>
        public void RecycleAsset(int loaderId, bool isCache, IEnumerable<UnityEngine.Object> assets)
        {
            if (null == assets) {
                ErrorMsgAction("无法卸载空资源");
            }
            else {
                foreach (var asset in assets) {
                    RecycleAsset(loaderId, isCache, asset);
                }
            }

        }

        protected virtual void DoRecycleAsset(bool isCache, IEnumerable<UnityEngine.Object> assets)
        {
        }

        /// <summary>
        /// Subclass hook that produces one asset from OriginAsset, or null when it cannot.
        /// </summary>
        protected abstract UnityEngine.Object DoAllotAsset();

        protected abstract
        void DoRecycleAsset(bool isCache, UnityEngine.Object asset);
        #endregion 资源请求管理


        /// <summary>
        /// 获取资源解析器类型
        /// </summary>
        private static void ObtainAssetSolverType()
        {
            // The registry is built once, on the first CreateAssetSolver; a non-empty dictionary
            // means the scan already ran.
            if (0 != sAssetSolverTypeDic.Count) {
                return ;
            }

            var assetSolverTypes = RENRINO.Core.Assembly.Assembly.AssemblyData.GetClassTypesFromCustomAttribute<FocusAssetTypeAttribute>();
            foreach (var assetSolveType in assetSolverTypes) {
                FocusAssetTypeAttribute attr = RENRINO.Core.Assembly.Assembly.AssemblyData.GetCustomAttributeFromClassType<FocusAssetTypeAttribute>(assetSolveType);
                var focusAssetType = attr.focusAssetType;
                // TryAdd keeps the first solver found for an asset type and ignores later ones for
                // the same type.
                sAssetSolverTypeDic.TryAdd(focusAssetType, assetSolveType);
            }

        }

        /// <summary>
        /// Looks up the exact asset type, then falls back to the solver registered for
        /// UnityEngine.Object. For example, GameObject maps to Prefab, while Texture2D has no entry
        /// and gets Normal, since base types are not searched. The new solver has no AssetUrl or
        /// LoadFunc set yet.
        /// </summary>
        public static AssetSolver CreateAssetSolver(Type assetType)
        {
            ObtainAssetSolverType();
            sAssetSolverTypeDic.TryGetValue(assetType, out Type solverType);
            // 默认使用normal推退
            if (null == solverType) {
                sAssetSolverTypeDic.TryGetValue(typeof(UnityEngine.Object), out solverType);
            }
            return (AssetSolver)Activator.CreateInstance(solverType);
        }


        /// <summary> 通用资源解析器 </summary>
        [FocusAssetTypeAttribute(typeof(UnityEngine.Object))]
        internal class Normal : AssetSolver
        {
            /// <summary>
            /// Counts the shared object's handouts itself: each allot adds a reference, and each
            /// cached recycle adds to the cache count.
            /// </summary>
            public override int ReferenceCount => mReferenceCount;
            public override int CacheCount => mCacheCount;

            protected override bool IsNeedUnload => true;

            private int mReferenceCount = 0;
            private int mCacheCount = 0;

            /// <summary>
            /// The counts are zeroed because the single shared object is released and no handout
            /// can remain valid.
            /// </summary>
            public override void Unload()
            {
                mCacheCount = 0;
                mReferenceCount = 0;
                base.Unload();
            }

            /// <summary>
            /// Dropping the cache count first lets CanUnload pass whenever no references remain.
            /// </summary>
            public override void UnloadCache()
            {
                mCacheCount = 0;
                base.UnloadCache();
            }

            protected override UnityEngine.Object DoAllotAsset()
            {
                // Every handout returns the same object and only raises the count; a failed load
                // hands out nothing.
                if (null != OriginAsset) mReferenceCount++;

                return OriginAsset;
            }

            protected override void DoRecycleAsset(bool isCache, UnityEngine.Object asset)
            {
                // With isCache true and 2 references, the cache goes 0 to 1 and the references 2
                // to 1; Math.Max keeps the references from going below 0.
                mCacheCount = isCache ? ++mCacheCount : mCacheCount;
                mReferenceCount = Math.Max(0, --mReferenceCount);
            }

        }

        [FocusAssetTypeAttribute(typeof(UnityEngine.GameObject))]
        internal class Prefab : AssetSolver
        {
            /// <summary>
            /// Counts come from the pool, with active instances as references and inactive ones as
            /// cache; both are 0 before the pool exists.
            /// </summary>
            public override int ReferenceCount => (GameObjectPoolSolution?.ActiveCount ?? 0);
            public override int CacheCount => (GameObjectPoolSolution?.UnActiveCount ?? 0);

            /// <summary>
            /// Base Unload then neither calls UnloadAction nor drops the prefab or promise, so
            /// HasAsset stays true and later allots reuse the loaded prefab.
            /// </summary>
            protected override bool IsNeedUnload => false;
            /// <summary> 游戏对象池解决方案 </summary>
            RENRINO.Unity.Project.Load.GameObjectPoolSolution.GameObjectPoolSolution GameObjectPoolSolution { get; set; }

            /// <summary>
            /// Base Load returns the cached promise, so repeated calls do not reload; the pool is
            /// created once from the loaded prefab and then kept.
            /// </summary>
            public override async Promise Load()
            {
                await base.Load();

                // 由于游戏模块是单体 所以只作为一个游戏物体池解决方案携带者
                if (null != OriginAsset && null == GameObjectPoolSolution) {
                    // 方便使用 在此处只进行封装使用
                    GameObjectPoolSolution = new RENRINO.Unity.Project.Load.GameObjectPoolSolution.GameObjectPoolSolution((UnityEngine.GameObject)OriginAsset);
                }
            }

            public override void Unload()
            {
                // The pool's instances are cleared before the base Unload, which clears the loader
                // records.
                GameObjectPoolSolution?.ClearAll();
                base.Unload();
            }

            public override void UnloadCache()
            {
                // Emptying the pool's inactive instances first brings CacheCount to 0 before the
                // unload check.
                GameObjectPoolSolution?.ClearCache();
                base.UnloadCache();
            }

            protected override UnityEngine.Object DoAllotAsset()
            {
                // Null before the pool exists, which AllotAsset reports as a load error.
                return GameObjectPoolSolution?.Allot();
            }

            protected override async Promise<UnityEngine.Object[]> DoAllotAsset(int count)
            {
                // Null before a successful load, which AllotAsset reports as an error.
                return null == GameObjectPoolSolution ? null : await GameObjectPoolSolution.Allot(count);
            }

            protected override void DoRecycleAsset(bool isCache, UnityEngine.Object asset)
            {
                // The asset is cast to GameObject, and isCache is passed on so the pool decides
                // how the instance is kept.
                this.GameObjectPoolSolution?.Recycle(isCache, (UnityEngine.GameObject)asset);
            }

            protected override void DoRecycleAsset(bool isCache, IEnumerable<UnityEngine.Object> assets)
            {
                this.GameObjectPoolSolution?.Recycle(isCache, (IEnumerable<UnityEngine.GameObject>)assets);
            }

        }
    }
}
