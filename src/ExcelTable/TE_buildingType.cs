namespace ExcelTable
{
    /// <summary>
    /// 建筑类型
    /// </summary>
    public enum TE_buildingType
    {
        /// <summary>
        /// 甲板
        /// </summary>
        eDeck = 1,
        /// <summary>
        /// 能量
        /// </summary>
        eEnergy = 2,
        /// <summary>
        /// 动力
        /// </summary>
        ePower = 3,
        /// <summary>
        /// 防御
        /// </summary>
        eDefense = 4,
        /// <summary>
        /// 人员
        /// </summary>
        ePeople = 5,
        /// <summary>
        /// 机器人
        /// </summary>
        eRobot = 6,
        /// <summary>
        /// 仓库
        /// </summary>
        eWarehouse = 7,
        /// <summary>
        /// 攻击
        /// </summary>
        eAttack = 8,
        /// <summary>
        /// 禁止
        /// </summary>
        eBan = 9,
    }

}
