using RENRINO.Core.Promise;
using System;
using System.Collections.Generic;

namespace RENRINO.Unity.Project.Load.AssetSolver
{
    /// <summary>
    /// Contract for one resource: load once, hand out per loader Id, recycle, then unload.
    /// </summary>
    interface IAssetSolver
    {
        #region 加载卸载
        /// <summary> 资源路径 </summary>
        string AssetUrl { get; set; }

        /// <summary> 加载函数 </summary>
        Func<string, Promise<UnityEngine.Object>> LoadFunc { get; set; }

        /// <summary> 卸载函数 </summary>
        Action<UnityEngine.Object> UnloadAction { get; set; }

        /// <summary> 错误日志函数 </summary>
        Action<string> ErrorMsgAction { get; set; }

        /// <summary>
        /// 加载
        /// </summary>
        /// <returns>加载中Promise对象</returns>
        Promise Load();
        /// <summary>
        /// 是否已经加载
        /// 增加api 防止多次加载 此处不应该属于使用方法接口的一部份
        /// 使用者如果比较特殊的话 可以强转解析器
        /// </summary>
        /// <returns>true：已经加载 false还未加载</returns>
        bool HasAsset();
        #endregion 加载卸载

        /// <summary> 资源引用计数 </summary>
        int ReferenceCount { get; }
        /// <summary> 资源缓存计数 </summary>
        int CacheCount { get; }
        /// <summary>
        /// 取得资源（取决于是否加载成功）
        /// 对比原接口 增加一个加载器Id 防止两次释放-会有隐藏的BUG
        /// </summary>
        /// <param name="loaderId">加载器Id</param>
        /// <returns>资源</returns>
        Promise<UnityEngine.Object> AllotAsset(int loaderId);

        /// <summary>
        /// 取得资源数组（该方式由GameObjectPool番衍 可做性能优化 取决于是否加载成功）
        /// 对比原接口 增加一个加载器Id 防止两次释放-会有隐藏的BUG
        /// </summary>
        /// <param name="loaderId">加载器Id</param>
        /// <param name="count">获取的数量</param>
        /// <returns>资源数组-有可能为null</returns>
        Promise<UnityEngine.Object[]> AllotAsset(int loaderId, int count);

        /// <summary>
        /// 卸载资源
        /// </summary>
        /// <param name="loaderId">加载器Id 对应所请求的加载器Id</param>
        /// <param name="asset">资源</param>
        /// <param name="isCache">回收时是否缓存 取决于使用频率和广播层级以及实际用户选择的不同而不同</param>
        void RecycleAsset(int loaderId, bool isCache, UnityEngine.Object asset);

        /// <summary>
        /// 卸载资源
        /// </summary>
        /// <param name="loaderId">加载器Id 对应所请求的加载器Id</param>
        /// <param name="isCache">回收时是否缓存 取决于使用频率和广播层级以及实际用户选择的不同而不同</param>
        void RecycleAsset(int loaderId, bool isCache);

        /// <summary>
        /// 卸载资源
        /// </summary>
        /// <param name="loaderId">加载器Id 对应所请求的加载器Id</param>
        /// <param name="isCache">回收时是否缓存 取决于使用频率和广播层级以及实际用户选择的不同而不同</param>
        /// <param name="assets">资源</param>
        void RecycleAsset(int loaderId, bool isCache, IEnumerable<UnityEngine.Object> assets);

        /// <summary>
        /// 卸载资源的缓存
        /// </summary>
        void UnloadCache();
        /// <summary>
        /// 卸载资源
        /// </summary>
        void Unload();
    }
}
