namespace ExcelTable
{
    /// <summary>
    /// Starts at 100; each later member counts up by one from the one before, so inserting or
    /// reordering members shifts every following value and breaks table lookups.
    /// </summary>
    public enum TE_warning
    {
        /// <summary>
        /// 出现敌人战舰
        /// </summary>
        eAppearEnemyBattleship=100,
        /// <summary>
        /// 敌人战舰进入战斗范围
        /// </summary>
        eEnemyBattleshipEnterBattleRange,
        /// <summary>
        /// 敌人战舰进入攻击范围
        /// </summary>
        eEnemyBattleshipEnterAttackRange,
        /// <summary>
        /// 消灭敌人战舰
        /// </summary>
        eDestroyEnemyBattleship,
        /// <summary>
        /// 建设的时候能量不足
        /// </summary>
        eNotEnoughEnergyToAddConstruction,
        /// <summary>
        /// 拆卸的时候能源不足
        /// </summary>
        eNotEnoughEnergyToRemoveConstruction,
        /// <summary>
        /// 切换建设模式失败了
        /// </summary>
        eCantSwitchToBuildMode,
        /// <summary>
        /// 建造
        /// </summary>
        eAddConstruction,
        /// <summary>
        /// 移除
        /// </summary>
        eRemoveConstruction,
        /// <summary>
        /// 添加建筑的时候金币不足
        /// </summary>
        eNotEnoughGoldOfAddConstruction,
    }

}
