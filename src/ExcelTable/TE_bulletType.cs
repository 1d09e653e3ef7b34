namespace ExcelTable
{
    /// <summary>
    /// 枪口类型
    /// </summary>
    public enum TE_bulletType
    {
        /// <summary>
        /// 抛射炮
        /// </summary>
        eEjection = 1,
        /// <summary>
        /// 激光
        /// </summary>
        eLaser = 2,
        /// <summary>
        /// 追踪导弹
        /// </summary>
        eTrack = 3,
    }

}
