/*
 * For a building id, returns the grids where that building may be placed, chosen by the row's
 * locationType. Each rule reads a grid list from the Battleship's TerrainBuilder. It then filters
 * with one of two checks: the grid is not banned, or the grid is unbanned ground with no
 * construction on it. Each rule except eNotLimit builds a new list. An unknown location type logs
 * an error and returns an empty array.
 */
namespace Battleship.Helper
{
    using ExcelTable;
    using System.Collections.Generic;
    using UnityEngine;
	
	
	// 找到要建造建筑对应的网格集
	internal class BattleshipFindGrids
	{
		private Battleship Battleship { get; }
		
		
		public BattleshipFindGrids(Battleship battleship)
        {
			this.Battleship = battleship;
		}
		
		
		public IEnumerable<BattleshipGrid> FindCanBuildGridsByBuildId(int buildingId)
        {
			var build = ExcelTable.TD_building.Data(buildingId);
			
			// eNotLimit returns the battleship's own MapGridList unfiltered, so banned and
			// occupied grids are included.
			switch(build.locationType)
            {
				case (int)TE_buildingLocationType.eNotLimit:
					return this.Battleship.MapGridList;
				case (int)TE_buildingLocationType.ePeripheral:
					return FindPeripheral();
				case (int)TE_buildingLocationType.eEdge:
					return FindEdge();
				case (int)TE_buildingLocationType.eEmptyPlace:
					return FindEmptyPlace();
				case (int)TE_buildingLocationType.eBottomEdge:
				    return FindBottomEdge();
			}

            Debug.LogError($"无法找到建筑id<{build.id}>的位置类型");
            return System.Array.Empty<BattleshipGrid>();
			
			// Keeps peripheral grids that are not banned. Terrain and construction are not checked
			// here.
			IEnumerable<BattleshipGrid> FindPeripheral()
			{
				var rets = new List<BattleshipGrid>();
					foreach(var item in this.Battleship.TerrainBuilder.PeripheralGridList)
					{
						if (IsNotBanBattleshipGrid(item)) {
							rets.Add(item);
				    	}
					}
					
				return rets;
			}
			
			// Collects the empty ground neighbours, in four directions, of every peripheral grid.
			// A grid next to two peripheral grids is added twice.
			IEnumerable<BattleshipGrid> FindEdge()
			{
				var rets = new List<BattleshipGrid>();
					foreach(var item in this.Battleship.TerrainBuilder.PeripheralGridList)
                    {
						foreach(var closeItem in this.Battleship.GetCloseMapGridsBy4Direction(item.Pos)) {
							if (IsEmptyBattleshipGrid(closeItem)) {
							    rets.Add(closeItem);
				    		}
						}
					}
					
				return rets;
			}
			
			// Keeps every ground grid that passes the empty check.
			IEnumerable<BattleshipGrid> FindEmptyPlace()
			{
				var rets = new List<BattleshipGrid>();
					foreach (var item in this.Battleship.TerrainBuilder.GroundGridList)
					{
						if (IsEmptyBattleshipGrid(item)) {
							rets.Add(item);
				    	}
					}
					
				return rets;
			}

            // For each peripheral grid, it takes the neighbour at the MapGridPos.Top offset and
            // keeps that neighbour if it is empty. A null neighbour is dropped by the null check.
            IEnumerable<BattleshipGrid> FindBottomEdge()
            {
                var rets = new List<BattleshipGrid>();
                foreach (var item in this.Battleship.TerrainBuilder.PeripheralGridList)
                {
                    var targetPosItem = this.Battleship.GetCloseMapGridsByOffset(item.Pos, MapGridPos.Top);
                    if (IsEmptyBattleshipGrid(targetPosItem)) {
                        rets.Add(targetPosItem);
                    }
                }
					
                return rets;    
            }
        }

        // 是否是非禁止打地基的网格
        private bool IsNotBanBattleshipGrid(BattleshipGrid battleshipGrid)
        {
            // Null grids are rejected before Model is read.
            return null != battleshipGrid && !battleshipGrid.Model.IsBanBuild;
        }

        // 是否是可以打地基的网格
        private bool IsEmptyBattleshipGrid(BattleshipGrid battleshipGrid)
        {
            // Short-circuiting means Model is read only after the null check has passed.
            return IsNotBanBattleshipGrid(battleshipGrid) 
                   && EnumBattleshipGridTerrainType.eGround == battleshipGrid.Model.TerrainType
                   && EnumBattleshipGridConstructionType.eNone == battleshipGrid.Model.ConstructionType;
        }
    }
}
