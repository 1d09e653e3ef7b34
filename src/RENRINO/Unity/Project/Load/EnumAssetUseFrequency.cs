namespace RENRINO.Unity.Project.Load
{
    /// <summary>
    /// 资源使用频率 决定缓存问题
    /// </summary>
    enum EnumAssetUseFrequency
    {
        /// <summary>
        /// eLess is 0, so it is the value of a new or default instance.
        /// </summary>
        eLess = 0,
        eOrdinary,
        eFrequent,
    }
}
