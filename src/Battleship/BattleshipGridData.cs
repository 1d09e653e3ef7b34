/*
 * Holds a building id and its construction direction for one grid.
 */
using ExcelTable;
using UnityEngine;

namespace Battleship
{
    public class BattleshipGridData
    {
        public int buildingId;
        public EnumBattleshipGridConstructionDirection constructionDirection;
    }
}
