using UnityEngine;

namespace RENRINO.Unity.Project.Load
{
    /// <summary>
    /// Shared settings for the loader and the GameObject pool; the values are static and read at
    /// call time.
    /// </summary>
    internal class Constant
    {
        /// <summary>
        /// Name of the hidden scene root that holds cached pool objects, looked up with
        /// GameObject.Find.
        /// </summary>
        public static string GameObjectPoolGoOfRoot => "[GameObjectPool]";

        /// <summary>
        /// 单个界面加载数量超过该个数启用分帧生成
        /// </summary>
        public static int MaxCreateGameObjectCount = 100;

        /// <summary>
        /// 缓存对象最大个数
        /// </summary>
        public static int MaxLimitCacheGameObjectCount = 200;

        /// <summary>
        /// 窗口连续打开小于该时间则在第一次打开前开始缓存
        /// </summary>
        public static int InfiniteCacheOffsetSeconds = 60;

        /// <summary>
        /// 从Resources加载资源的路径标记
        /// eg: res:prefab/testgo
        /// </summary>
        public static string LoadResourceKey = "res:";

        /// <summary>
        /// 从Addressable加载资源的路径标记
        /// eg: add:prefab/testgo
        /// </summary>
        public static string LoadAddressKey = "add:";

        /// <summary>
        /// 从Assetbundle加载资源路径标记
        /// eg: ab:1001
        /// </summary>
        public static string LoadAssetBundleKey = "ab:";
    }
}
