/*
 * Keeps the battleship's terrain and building layout in step as cells are built or cleared, and
 * reports which cells need a redraw. Terrain and Construction both derive from Builder, whose
 * RefreshGridSet collects the cells touched during one call and is flushed into the returned set
 * at the end. Terrain tracks the ground cells, the peripheral cells beside ground with a count of
 * ground neighbours for each, and the edge mask of each cell. Construction runs each create or
 * destroy through three pipeline stages in a fixed order: it bans nearby cells, links defense
 * coverage, and finally records the building on the cell and in its per-type sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ExcelTable;
using Unity.VisualScripting;
using UnityEngine;


namespace Battleship
{
    public class BattleshipBuilder
    {

        /// <summary>
        /// Places and removes buildings on cells. Callers use CreateGrid and DestroyGrid, each of
        /// which returns the cells to redraw; the per-type and all-building sets here are filled
        /// and emptied only through the base-class helpers that LastConstruction calls.
        /// </summary>
        internal class Construction : Builder
        {
            /// <summary>
            /// Exposes the live set itself rather than a copy, so it reflects later changes, and
            /// enumerating it while a create or destroy call changes it throws.
            /// </summary>
            public IEnumerable<BattleshipGrid> AllConstructionGridList => AllConstructionGridSet;
            /// <summary>
            /// Gives an empty array when no attack building has ever been added; once the key
            /// exists its set stays in the dictionary even after it empties.
            /// </summary>
            public IEnumerable<BattleshipGrid> AttackConstructionGridList =>
                ConstructionGridSetDic.TryGetValue(TE_buildingType.eAttack, out var gridSet) ? gridSet : Array.Empty<BattleshipGrid>();

            
            /// <summary>
            /// Keyed by the cell's BuildingType read at the moment the building is added; a key is
            /// created on first use and never removed.
            /// </summary>
            private Dictionary<TE_buildingType, HashSet<BattleshipGrid>> ConstructionGridSetDic { get; } =
                new Dictionary<TE_buildingType, HashSet<BattleshipGrid>>();

            private HashSet<BattleshipGrid> AllConstructionGridSet { get; } =
                new HashSet<BattleshipGrid>();
            
            private List<Pipeline> ConstructionPipelineList { get; } = new List<Pipeline>();
            
            public Construction(Battleship battleship) : base(battleship)
            {
                //构建顺序: 屏蔽物 防御 其他
                ConstructionPipelineList.Add(new BanConstruction(this));
                ConstructionPipelineList.Add(new DefenseConstruction(this));
                // LastConstruction must stay last: on destroy it clears ConstructionID and
                // ConstructionDirection, and the ban and defense stages still read the stored
                // direction to find the same offset cells.
                ConstructionPipelineList.Add(new LastConstruction(this));
            }
            
            /// <summary>
            /// Loads the building row for constructionId and hands it to every stage in order. The
            /// ban and defense stages return early for other building types, while the last stage
            /// records the building for any type. Example: for a defense building the covered cells
            /// are linked first, then the building is stored under its type.
            /// </summary>
            public HashSet<BattleshipGrid> CreateGrid(BattleshipGrid grid, int constructionId, EnumBattleshipGridConstructionDirection direction)
            {
                var building = TD_building.Data(constructionId);
                
                foreach (var item in ConstructionPipelineList)
                {
                    item.DoCreateGrid(grid, building, direction);
                }
                
                return FlushRefreshGridSet();
            }

            /// <summary>
            /// The building row is looked up from the cell's current ConstructionID before any
            /// stage runs, because the last stage resets that id to 0.
            /// </summary>
            public HashSet<BattleshipGrid> DestroyGrid(BattleshipGrid grid)
            {
                var building = TD_building.Data(grid.Model.ConstructionID);
                foreach (var item in ConstructionPipelineList)
                {
                    item.DoDestroyGrid(grid, building);
                }
                return FlushRefreshGridSet();
            }
            
            /// <summary>
            /// Base of one construction step. It reaches the owning Construction's sets and refresh
            /// set through mConstruction, so all stages write into the same shared state.
            /// </summary>
            internal abstract class Pipeline
            {
                private Construction mConstruction;

                protected Battleship Battleship => mConstruction.Battleship;
                
                public Pipeline(Construction construction) { mConstruction = construction; }
                internal abstract void DoCreateGrid(BattleshipGrid grid, TD_building building,
                    EnumBattleshipGridConstructionDirection direction);
                internal abstract void DoDestroyGrid(BattleshipGrid grid, TD_building building);
                
                /// <summary>
                /// The id and direction are written onto the cell model before its BuildingType is
                /// read for the per-type key. Both collections are sets, so adding a cell that is
                /// already present does not duplicate it, and the cell is queued for redraw either
                /// way.
                /// </summary>
                protected void AddBattleshipGridConstruction(BattleshipGrid battleshipGrid, int constructionId, EnumBattleshipGridConstructionDirection direction)
                {
                    battleshipGrid.Model.ConstructionID = constructionId;
                    battleshipGrid.Model.ConstructionDirection = direction;
                    
                    if (!mConstruction.ConstructionGridSetDic.TryGetValue(battleshipGrid.Model.BuildingType,
                            out var gridSet))
                    {
                        gridSet = new HashSet<BattleshipGrid>();
                        mConstruction.ConstructionGridSetDic.Add(battleshipGrid.Model.BuildingType, gridSet);
                    }
                    gridSet.Add(battleshipGrid); 
                    mConstruction.AllConstructionGridSet.Add(battleshipGrid);
                    
                    mConstruction.RefreshGridSet.Add(battleshipGrid);
                }
                
                /// <summary>
                /// The per-type set is found with the BuildingType read while ConstructionID still
                /// holds the old building; only afterwards are the id reset to 0 and the direction
                /// to eNormal. A missing key is skipped without error, and the cell is queued for
                /// redraw.
                /// </summary>
                protected void RemoveBattleshipGridConstruction(BattleshipGrid battleshipGrid)
                {
                    mConstruction.AllConstructionGridSet.Remove(battleshipGrid);
                    if (mConstruction.ConstructionGridSetDic.TryGetValue(battleshipGrid.Model.BuildingType,
                            out var gridSet))
                    {
                        gridSet.Remove(battleshipGrid);
                    }
                    battleshipGrid.Model.ConstructionID = 0;
                    battleshipGrid.Model.ConstructionDirection = EnumBattleshipGridConstructionDirection.eNormal;
                    
                    mConstruction.RefreshGridSet.Add(battleshipGrid);
                }

                /// <summary>
                /// Queues a cell for redraw without touching the building sets; stages use it for
                /// the neighbouring cells they change.
                /// </summary>
                protected void ReadyRefreshGrid(BattleshipGrid battleshipGrid)
                {
                    mConstruction.RefreshGridSet.Add(battleshipGrid);
                }

                /// <summary>
                /// Turns each offset entry into a MapGridPos, reading x from index 0 and y from
                /// index 1. The result has one entry per offset entry, so an empty table yields an
                /// empty array, which every caller treats as nothing to do; an entry with fewer
                /// than two numbers throws IndexOutOfRangeException.
                /// </summary>
                protected MapGridPos[] GetGridPosList(EnumBattleshipGridConstructionDirection direction, int[][] offset)
                {
                    var result = new MapGridPos[offset.Length];
                    for (int i = 0; i < offset.Length; i++)
                    {
                        var item = offset[i];
                        int x = item[0];
                        int y = item[1];
                        int cos = 1;
                        int sin = 0;
                        int newX = x * cos + y * sin;
                        int newY = x * -sin + y * cos;
                        result[i] = new MapGridPos(newX, newY);
                    }
                    return result;
                }
            }
        }
       

        /// <summary>
        /// Sets IsBanBuild on the cells at the building's special offsets while a ban-type building
        /// stands there, and clears it again when that building is destroyed; other building types
        /// pass through untouched.
        /// </summary>
        internal class BanConstruction : Construction.Pipeline
        {
            public BanConstruction(Construction construction) : base(construction)
            {
            }

            internal override void DoCreateGrid(BattleshipGrid grid, TD_building building, EnumBattleshipGridConstructionDirection direction)
            {
                if (building.type != (int)TE_buildingType.eBan)
                {
                    return;
                }
                var offsetPosList = GetGridPosList(direction, building.specialOffsetGridPos);
                if (offsetPosList.Length == 0)
                {
                    return;
                }
                // Each marked cell is queued for redraw; the building's own cell is queued later
                // by the last stage.
                foreach (var item in Battleship.GetCloseMapGridsByOffset(grid.Pos, offsetPosList))
                {
                    item.Model.IsBanBuild = true;
                    ReadyRefreshGrid(item);
                }
            }

            internal override void DoDestroyGrid(BattleshipGrid grid, TD_building building)
            {
                if (building.type != (int)TE_buildingType.eBan)
                {
                    return;
                }
                // Destroy uses the direction stored on the cell at build time, because no
                // direction is passed in here.
                var offsetPosList = GetGridPosList(grid.Model.ConstructionDirection, building.specialOffsetGridPos);
                if (offsetPosList.Length == 0)
                {
                    return;
                }
                foreach (var item in Battleship.GetCloseMapGridsByOffset(grid.Pos, offsetPosList))
                {
                    item.Model.IsBanBuild = false;
                    ReadyRefreshGrid(item);
                }
            }
        }

        /// <summary>
        /// Links a defense building to the cells its offsets cover, in both directions: the
        /// building's DefenseGridIdSet lists the covered cell ids, and each covered cell records
        /// the building's id as a provider. Destroy undoes both links.
        /// </summary>
        internal class DefenseConstruction : Construction.Pipeline
        {
            public DefenseConstruction(Construction construction) : base(construction)
            {
            }

            internal override void DoCreateGrid(BattleshipGrid grid, TD_building building, EnumBattleshipGridConstructionDirection direction)
            {
                if (building.type != (int)TE_buildingType.eDefense)
                {
                    return;
                }
                var offsetPosList = GetGridPosList(direction, building.specialOffsetGridPos);
                if (offsetPosList.Length == 0)
                {
                    return;
                }

                foreach (var item in Battleship.GetCloseMapGridsByOffset(grid.Pos, offsetPosList))
                {
                    // Both links are written for every covered cell, including cells with no
                    // building yet, so coverage is already present when a building is later placed
                    // there.
                    grid.Model.DefenseGridIdSet.Add(item.Id);
                    item.Model.AddProvideDefenseGridId(grid.Id);
                    
                    //只刷表现
                    if (item.Model.ConstructionType == EnumBattleshipGridConstructionType.eBuild)
                    {
                        ReadyRefreshGrid(item);
                    }
                }
            }

            internal override void DoDestroyGrid(BattleshipGrid grid, TD_building building)
            {
                if (building.type != (int)TE_buildingType.eDefense)
                {
                    return;
                }
                var offsetPosList = GetGridPosList(grid.Model.ConstructionDirection, building.specialOffsetGridPos);
                if (offsetPosList.Length == 0)
                {
                    return;
                }
                foreach (var item in Battleship.GetCloseMapGridsByOffset(grid.Pos, offsetPosList))
                {
                    // Removal uses the stored direction and the same offset table, so it reaches
                    // the cells that creation linked as long as the table row is unchanged.
                    grid.Model.DefenseGridIdSet.Remove(item.Id);
                    item.Model.RemoveProvideDefenseGridId(grid.Id);
                    //只刷表现
                    if (item.Model.ConstructionType == EnumBattleshipGridConstructionType.eBuild)
                    {
                        ReadyRefreshGrid(item);
                    }
                }
            }
        }
        
        /// <summary>
        /// Runs for every building type and is the only stage that records or clears the building
        /// on the cell and in the Construction sets.
        /// </summary>
        internal class LastConstruction : Construction.Pipeline
        {
            public LastConstruction(Construction construction) : base(construction)
            {
            }

            internal override void DoCreateGrid(BattleshipGrid grid, TD_building building, EnumBattleshipGridConstructionDirection direction)
            {
                AddBattleshipGridConstruction(grid, building.id, EnumBattleshipGridConstructionDirection.eNormal);
            }

            internal override void DoDestroyGrid(BattleshipGrid grid, TD_building building)
            {
                RemoveBattleshipGridConstruction(grid);
            }
        }
        
        /// <summary>
        /// Shared base holding the battleship and the set of cells touched during one call.
        /// Subclasses add to RefreshGridSet while they work and call FlushRefreshGridSet once at
        /// the end.
        /// </summary>
        internal abstract class Builder
        {
            protected Battleship Battleship { get; }
            protected HashSet<BattleshipGrid> RefreshGridSet { get; }
            private HashSet<BattleshipGrid> TempRefreshGridSet { get; }

            
            public Builder(Battleship battleship)
            {
                Battleship = battleship;
                
                RefreshGridSet = new HashSet<BattleshipGrid>();
                TempRefreshGridSet = new HashSet<BattleshipGrid>();
            }

            /// <summary>
            /// Moves the collected cells into TempRefreshGridSet and empties RefreshGridSet for the
            /// next call. The same TempRefreshGridSet instance is returned each time and is cleared
            /// by the next flush, so a caller must finish with the result, or copy it, before
            /// calling CreateGrid or DestroyGrid again.
            /// </summary>
            protected HashSet<BattleshipGrid> FlushRefreshGridSet()
            {
                TempRefreshGridSet.Clear();
                TempRefreshGridSet.AddRange(RefreshGridSet);
                RefreshGridSet.Clear();
                return TempRefreshGridSet;
            }
        }
        
        
        /// <summary>
        /// Turns cells into ground or back while keeping three derived facts in step: the ground
        /// set, the peripheral cells beside ground with how many ground neighbours each has, and
        /// the edge mask of each cell.
        /// </summary>
        internal class Terrain : Builder
        {
            /// <summary>
            /// Both lists build a new array on every read, so they are snapshots that later changes
            /// do not affect.
            /// </summary>
            public BattleshipGrid[] GroundGridList => mGroundGridSet.ToArray();
            public BattleshipGrid[] PeripheralGridList => mPeripheralGridDic.Keys.ToArray();

            //中心离格子最远是几格
            public BattleshipGrid FarthestGrid
            {
                get
                {
                    // Distance is the larger of |x| and |y|, so (3,-5) scores 5. The strict
                    // comparison keeps the first grid met on a tie, and an empty ground set
                    // returns null.
                    BattleshipGrid gridRet = null;
                    foreach (var item in mGroundGridSet)
                    {
                        if (gridRet == null ||
                            Math.Max(Math.Abs(item.Pos.x), Math.Abs(item.Pos.y)) > Math.Max(Math.Abs(gridRet.Pos.x), Math.Abs(gridRet.Pos.y)))
                        {
                            gridRet = item;
                        }
                    }
                    return gridRet;
                }
            }
            
            /// <summary>
            /// Maps a neighbour offset to a pair of bits: the cell's own bit on the side facing
            /// that neighbour, and the neighbour's bit on the side facing back. Example: Top gives
            /// eTop for the cell and eBottom for the neighbour at Top.
            /// </summary>
            private Dictionary<MapGridPos , EnumBattleshipGridTerrainMask[]> mOppositeDirectionMaskListDic;

            
            //陆地
            private HashSet<BattleshipGrid> mGroundGridSet;
            //周边
            private Dictionary<BattleshipGrid, int> mPeripheralGridDic;

            
            /// <summary>
            /// The direction table must hold every offset that GetCloseMapGridsBy4Direction can
            /// return, because UpdateGroundMask indexes it directly and a missing key throws
            /// KeyNotFoundException.
            /// </summary>
            public Terrain(Battleship battleship) : base(battleship)
            {
                var oppositeDirectionMaskListDic = new Dictionary<MapGridPos , EnumBattleshipGridTerrainMask[]>();
                oppositeDirectionMaskListDic.Add(MapGridPos.LeftTop, new []{EnumBattleshipGridTerrainMask.eLeftTop, EnumBattleshipGridTerrainMask.eRightBottom});
                oppositeDirectionMaskListDic.Add(MapGridPos.Top, new[]{EnumBattleshipGridTerrainMask.eTop, EnumBattleshipGridTerrainMask.eBottom});
                oppositeDirectionMaskListDic.Add(MapGridPos.RightTop, new[]{EnumBattleshipGridTerrainMask.eRightTop, EnumBattleshipGridTerrainMask.eLeftBottom});
                oppositeDirectionMaskListDic.Add(MapGridPos.Right, new[]{EnumBattleshipGridTerrainMask.eRight, EnumBattleshipGridTerrainMask.eLeft});
                oppositeDirectionMaskListDic.Add(MapGridPos.RightBottom, new[]{EnumBattleshipGridTerrainMask.eRightBottom, EnumBattleshipGridTerrainMask.eLeftTop});
                oppositeDirectionMaskListDic.Add(MapGridPos.Bottom, new[]{EnumBattleshipGridTerrainMask.eBottom, EnumBattleshipGridTerrainMask.eTop});
                oppositeDirectionMaskListDic.Add(MapGridPos.LeftBottom, new[]{EnumBattleshipGridTerrainMask.eLeftBottom, EnumBattleshipGridTerrainMask.eRightTop});
                oppositeDirectionMaskListDic.Add(MapGridPos.Left, new []{EnumBattleshipGridTerrainMask.eLeft, EnumBattleshipGridTerrainMask.eRight});
                
                
                mOppositeDirectionMaskListDic = oppositeDirectionMaskListDic;
     
                
                    
                mGroundGridSet = new HashSet<BattleshipGrid>();
                mPeripheralGridDic = new Dictionary<BattleshipGrid, int>();

            }
            
            /// <summary>
            /// Returns the cells whose terrain or mask changed; calling it on a cell that is
            /// already ground changes nothing and returns an empty set.
            /// </summary>
            public HashSet<BattleshipGrid> CreateGrid(BattleshipGrid grid)
            {
                DoCreateGrid(grid);
              
                return FlushRefreshGridSet();
            }

            public HashSet<BattleshipGrid> DestroyGrid(BattleshipGrid grid)
            {
                DoDestroyGrid(grid);
                
                return FlushRefreshGridSet();
            }
            
            /// <summary>
            /// The cell joins the ground set and has its edge bits updated, then leaves the
            /// peripheral dictionary, which never holds ground cells. UpdatePeripheralGridDic then
            /// counts it for each non-ground neighbour. Example: ground at (0,0) surrounded by
            /// water makes its four neighbours peripheral, each with count 1.
            /// </summary>
            protected void DoCreateGrid(BattleshipGrid grid)
            {
                if (EnumBattleshipGridTerrainType.eGround == grid.Model.TerrainType)
                {
                    return;
                }
                
                grid.Model.TerrainType = EnumBattleshipGridTerrainType.eGround;
                RefreshGridSet.Add(grid);
                
                mGroundGridSet.Add(grid);
                UpdateGroundMask(grid, true);
                
                //计算周边
                mPeripheralGridDic.Remove(grid);
                UpdatePeripheralGridDic(grid, true);
            }

            /// <summary>
            /// Ground neighbours are counted before the cell leaves the ground set. Example:
            /// destroying (1,0) beside ground at (0,0) gives count 1, so (1,0) becomes peripheral
            /// with count 1, while its water neighbours each drop by one and return to eNone when
            /// they reach zero.
            /// </summary>
            protected void DoDestroyGrid(BattleshipGrid grid)
            {
                if (EnumBattleshipGridTerrainType.eGround != grid.Model.TerrainType)
                {
                    return;
                }
                // A destroyed ground grid stays peripheral while it has ground neighbours, counted.
                var count = Battleship.GetCloseMapGridsBy4Direction(grid.Pos).Count(mGroundGridSet.Contains);
                grid.Model.TerrainType = count > 0 ? EnumBattleshipGridTerrainType.ePeripheral : EnumBattleshipGridTerrainType.eNone;
                RefreshGridSet.Add(grid);
                
                mGroundGridSet.Remove(grid);
                UpdateGroundMask(grid, false);
                
                // Add cannot clash with an existing key here, because a cell is removed from the
                // dictionary when it becomes ground.
                if (count > 0) mPeripheralGridDic.Add(grid, count);
                UpdatePeripheralGridDic(grid, false);
            }
            
            //更新周边
            public void UpdatePeripheralGridDic(BattleshipGrid grid, bool isAdd)
            {
                // Ground neighbours are skipped because ground cells are never peripheral. On add,
                // a neighbour's ground count rises by one, or the neighbour becomes peripheral at
                // 1; on remove, the count falls and the neighbour returns to eNone at 0. A
                // neighbour that is not in the dictionary is ignored on remove.
                foreach (var item in Battleship.GetCloseMapGridsBy4Direction(grid.Pos))
                {
                    if (mGroundGridSet.Contains(item))
                    {
                        continue;
                    }
                    if (isAdd)
                    {
                        if (mPeripheralGridDic.ContainsKey(item))
                        {
                            mPeripheralGridDic[item]++;
                        }
                        else
                        {
                            item.Model.TerrainType = EnumBattleshipGridTerrainType.ePeripheral;
                            mPeripheralGridDic.Add(item, 1);
                            RefreshGridSet.Add(item);
                        }
                    }

                    else
                    {
                        if (mPeripheralGridDic.ContainsKey(item))
                        {
                            if (--mPeripheralGridDic[item] == 0)
                            {
                                item.Model.TerrainType = EnumBattleshipGridTerrainType.eNone;
                                mPeripheralGridDic.Remove(item);
                                RefreshGridSet.Add(item);
                            }
                        }
                    }
                }
            }
            
            //更新地形掩码
            public void UpdateGroundMask(BattleshipGrid grid, bool isAdd)
            {

                // For each side: a non-ground neighbour changes the cell's own bit on that side,
                // and only this cell's model is touched; a ground neighbour instead has its bit on
                // the side facing this cell changed and is queued for redraw. On add the own bit
                // is set with OR and the neighbour's bit is changed with XOR, and on remove the
                // two operators swap. The cell itself is queued by its caller.
                foreach (var item in Battleship.GetCloseMapGridsBy4Direction(grid.Pos))
                {
                    var direction = item.Pos - grid.Pos;
                    var maskList = mOppositeDirectionMaskListDic[direction];
                    var selfMask = maskList[0];
                    var targetMask = maskList[1];
                    
                    if (!mGroundGridSet.Contains(item))
                    {
                        grid.Model.TerrainMask = isAdd ? 
                            (grid.Model.TerrainMask | selfMask) : (grid.Model.TerrainMask ^ selfMask);
                    }
                    else
                    {
                        item.Model.TerrainMask = isAdd ? 
                            (item.Model.TerrainMask ^ targetMask) : (item.Model.TerrainMask | targetMask);
                        RefreshGridSet.Add(item);
                    }
                }
            }
        }
    }
}
