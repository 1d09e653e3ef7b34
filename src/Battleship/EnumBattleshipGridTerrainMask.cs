/*
 * Bit flags for eight positions around a grid cell, which combine with bitwise OR.
 */
namespace Battleship
{
    using System;

    [Flags]
    public enum EnumBattleshipGridTerrainMask
    {
        eNone = 0,

        /// <summary>
        /// Bits start at 1 &lt;&lt; 1, so eLeftTop is 2 and eLeft is 256.
        /// </summary>
        eLeftTop = 1 << 1,
        eTop = 1 << 2,
        eRightTop = 1 << 3,
        eRight = 1 << 4,
        eRightBottom = 1 << 5,
        eBottom = 1 << 6,
        eLeftBottom = 1 << 7,
        eLeft = 1 << 8
    }
}
