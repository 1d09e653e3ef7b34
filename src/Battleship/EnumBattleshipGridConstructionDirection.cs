namespace Battleship
{
    /// <summary>
    /// Rotation of a construction on the grid, relative to eNormal.
    /// </summary>
    public enum EnumBattleshipGridConstructionDirection
    {
        /// <summary>
        /// 正常朝向
        /// </summary>
        eNormal = 0,
        /// <summary>
        /// 逆时针90度
        /// </summary>
        eTurnLeft = 1,
        /// <summary>
        /// 顺时针90度
        /// </summary>
        eTurnRight = 2,
        /// <summary>
        /// 180度
        /// </summary>
        eTurnBack = 3
    }
}
