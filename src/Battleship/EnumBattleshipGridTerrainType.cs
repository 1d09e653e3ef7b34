namespace Battleship
{
    public enum EnumBattleshipGridTerrainType
    {
        /// <summary>
        /// eNone is 0; ePeripheral is 1 and eGround is 2 by implicit numbering.
        /// </summary>
        eNone = 0,
        /// <summary>
        /// 障碍物
        /// </summary>
        ePeripheral,
        /// <summary>
        /// 地面
        /// </summary>
        eGround
    }
}
