/*
 * Finds grid paths with A*. Each finder owns a Map. FindPath seeds an open set with the start,
 * then repeatedly takes the open node with the lowest F = G + H, closes it, and offers its
 * passable neighbours to the open set with their cost through it. This goes on until the end grid
 * is taken or the open set empties, and the path is read back through ParentNode links. The
 * concrete finders differ only in which neighbours count: the four straight ones, or also
 * diagonals under one of three rules about the side cells, and each accepts only maps implementing
 * Map.IRectangular.
 */
using System;
using System.Collections.Generic;
using ExcelTable;

public class PathFinder
{
    /// <summary>
    /// Chooses the finder in PathFinder&lt;T&gt;: four-way movement, or eight-way movement where a
    /// diagonal is allowed whenever its cell is passable, when at least one of its two side cells
    /// is passable, or only when both are.
    /// </summary>
    public enum EnumFinderType{
        eAStar_4,
        eAStar_8_NotDiagonalObstacle,
        eAStar_8_MostOneSideObstacle,
        eAStar_8_NotSideObstacle,
    }

    /// <summary>
    /// Search record for one grid. The same grid can get several Node objects, one each time it is
    /// reached, and the open set keeps the cheapest.
    /// </summary>
    internal class Node
    {
        public MapGrid Grid { get; set; }    
        public int Id { get{ return Grid.Id; } }
        public MapGridPos Pos { get{ return Grid.Pos; } }

        /// <summary>
        /// G is the cost summed along the path from the start: ParentNode's G plus CalculateG on
        /// the step from it.
        /// </summary>
        public int G { get; set; }
        /// <summary>
        /// Estimated cost from this grid to the end grid, from CalculateH.
        /// </summary>
        public int H { get; set; }
        public int F { get{ return G + H; } }

        /// <summary>
        /// The node this one was reached from. It is null only on the start node, which ends the
        /// walk in GluePath.
        /// </summary>
        public Node ParentNode { get; set; }
    }

    /// <summary>
    /// Fallback finder: it supports no map and returns an empty path.
    /// </summary>
    internal class Finder<T> where T : MapGrid, new()
    {
        public Map<T> Map { get; internal set; }
    
        internal virtual bool CanSupportMap(Map<T> map)
        {
            return false;
        }
    
        internal virtual T[] FindPath(T startGrid, T endGrid)
        {
            return Array.Empty<T>();
        }
    }

    /// <summary>
    /// Shared A* loop; subclasses supply the neighbour list, the step cost and the estimate.
    /// </summary>
    internal abstract class AStar<T> : Finder<T> where T : MapGrid, new()
    {
        /// <summary>
        /// Straight steps cost 10 and diagonals 14, an integer ratio close to the square root of 2,
        /// so all costs stay whole numbers.
        /// </summary>
        protected const int COST_STAIGHT = 10;
        protected const int COST_DIAGONAL = 14;

        internal override T[] FindPath(T startGrid, T endGrid)
        {
            //存放待确认的节点
            Dictionary<int, Node> openDic = new ();
            //存放已确认的节点
            Dictionary<int, Node> closeDic = new ();
        
            Node firstNode = new ();
            firstNode.Grid = startGrid;
            firstNode.G = 0;
            firstNode.H = CalculateH(startGrid.Pos, endGrid.Pos);

            Node targetNode = new Node();
            targetNode.Grid = endGrid;
        
            AddNodeToOpenDic(firstNode, openDic, closeDic);
        
            // The loop ends when the last node taken is the end grid or no open node remains. When
            // start and end are the same grid, the loop never runs and the path holds only the
            // start.
            while (firstNode.Id != targetNode.Id && openDic.Count > 0)
            {
                //查找最接近目标的节点
                FindNearestNode(openDic, ref firstNode);
            
                // A closed grid is never offered to the open set again, so each grid is expanded
                // at most once.
                AddNodeToCloseDic(firstNode, closeDic);
            
                //查找其周围的节点
                List<Node> aroundNodes = GetAroundNodes(firstNode, targetNode);
                // H is the same for every node of one grid, so a lower F in the merge means a
                // cheaper G and a new parent.
                AddAroundNodesToOpenDic(aroundNodes, openDic, closeDic);
            }
        
            // The array runs from the last node taken back to the start, so a found path lists the
            // end grid first and the start grid last. If the open set empties first, the array
            // begins at the last node taken.
            return GluePath(firstNode);
        }
    
        private void AddAroundNodesToOpenDic(List<Node> aroundNodes, Dictionary<int, Node> openDic, Dictionary<int, Node> closeDic)
        {
            foreach (Node node in aroundNodes)
            {
                AddNodeToOpenDic(node,openDic, closeDic);
            }
        }
    
        /// <summary>
        /// Grids in the closed set are ignored. TryAdd inserts a grid not yet open; if the grid is
        /// already open, the new node replaces the old one only when its F is strictly lower, so
        /// ties keep the earlier path.
        /// </summary>
        private void AddNodeToOpenDic(Node node, Dictionary<int, Node> openDic, Dictionary<int, Node> closeDic)
        {
            if (closeDic.ContainsKey(node.Id))
            {
                return;
            }

            if (!openDic.TryAdd(node.Id,node) && openDic[node.Id].F > node.F)
            {
                openDic[node.Id] = node;
            }
        }
    
        protected abstract List<MapGrid> GetAroundGrids(MapGridPos pos);
        protected abstract int CalculateG(MapGridPos gridPos1, MapGridPos gridPos2);
        protected abstract int CalculateH(MapGridPos gridPos1, MapGridPos gridPos2);
        /// <summary>
        /// Builds a new Node for each neighbour grid, with G equal to the centre's G plus one step
        /// cost, H toward the target, and the centre as parent. For example, a diagonal step from a
        /// node with G 20 gives G 34 on eight-way maps.
        /// </summary>
        protected List<Node> GetAroundNodes(Node centerNode,Node targetNode)
        {
            List<MapGrid> aroundGrids = GetAroundGrids(centerNode.Pos);
            List<Node> aroundNodes = new List<Node>();
            for (int i = 0; i < aroundGrids.Count; ++i)
            {
                var grid = aroundGrids[i];
                Node node = new Node();
                node.Grid = grid;
                node.G = centerNode.G + CalculateG(centerNode.Pos, node.Pos);
                node.H = CalculateH(node.Pos, targetNode.Pos);
                node.ParentNode = centerNode;
                aroundNodes.Add(node);
            }

            return aroundNodes;
        }
    
        /// <summary>
        /// Dictionary.Add throws on a repeated id. The loop closes only nodes it has just removed
        /// from the open set, and closed grids never go back into it, so each id is added once.
        /// </summary>
        private void AddNodeToCloseDic(Node node, Dictionary<int, Node> closeDic)
        {
            closeDic.Add(node.Id, node);
        }
    
        /// <summary>
        /// Scans linearly for the lowest F. On a tie the node enumerated first stays, because only
        /// a strictly lower F replaces it. The chosen node is removed from the open set and
        /// returned through the ref parameter.
        /// </summary>
        private void FindNearestNode(Dictionary<int, Node> openDic, ref Node node)
        {
            int resId = 0;
            Node? resNode = null;
            foreach (var keyValue in openDic)
            {
                if (resNode == null || resNode.F > keyValue.Value.F)
                {
                    resId = keyValue.Key;
                    resNode = keyValue.Value;
                }
            }

            if (resNode != null)
            {
                openDic.Remove(resId);
            }
            node = resNode;
        }
    
        /// <summary>
        /// Follows ParentNode links until null and adds each grid on the way.
        /// </summary>
        private T[] GluePath(Node? node)
        {   
            List<T> resList = new List<T>();

            while (node != null)
            {
                resList.Add(node.Grid as T);
                node = node.ParentNode;
            }
        
            return resList.ToArray();
        }
    }
    
    /// <summary>
    /// Eight-neighbour base for rectangular maps, with an octile estimate and a cost of 10 or 14
    /// per step.
    /// </summary>
    internal abstract class AStar_8Direction<T> : AStar<T> where T : MapGrid, new()
    {
        internal override bool CanSupportMap(Map<T> map)
        {
            return map is Map.IRectangular;
        }
    
        /// <summary>
        /// eNever matches none of the diagonal branches in GetAroundGrids, so only the four
        /// straight neighbours are returned.
        /// </summary>
        protected enum EnumDiagonalMovement{
            eNever,
            eNotDiagonalObstacle,
            eMostOneSideObstacle,
            eNotSideObstacle,
        }
    
        /// <summary>
        /// For a neighbour step, dx=1 and dy=0 give 0-1, not zero, so the cost is 10; dx=1 and dy=1
        /// give 0, so the cost is 14.
        /// </summary>
        protected override int CalculateG(MapGridPos gridPos1, MapGridPos gridPos2)
        {
            int xLen = System.Math.Abs(gridPos1.x - gridPos2.x);
            return System.Math.Abs(gridPos1.y - gridPos2.y) - xLen != 0 ?
                COST_STAIGHT : COST_DIAGONAL;
        }
    
        /// <summary>
        /// For dx=3 and dy=1: min=1 and max=3, so 14*1 + 10*2 = 34.
        /// </summary>
        protected override int CalculateH(MapGridPos gridPos1, MapGridPos gridPos2)
        {
            int xLen = System.Math.Abs(gridPos1.x - gridPos2.x);
            int yLen = System.Math.Abs(gridPos1.y - gridPos2.y);
            int min = System.Math.Min(xLen, yLen);
            int max = System.Math.Max(xLen, yLen);
        
            return COST_DIAGONAL * min + COST_STAIGHT * (max - min);
        }

        protected List<MapGrid> GetAroundGrids(MapGridPos pos, EnumDiagonalMovement diagonalMovement)
        {
            List<MapGrid> resList = new List<MapGrid>();
            MapGrid topGrid = Map.GetCloseMapGridsByOffset(pos, MapGridPos.Top);
            MapGrid bottomGrid = Map.GetCloseMapGridsByOffset(pos,MapGridPos.Bottom);
            MapGrid leftGrid = Map.GetCloseMapGridsByOffset(pos, MapGridPos.Left);
            MapGrid rightGrid = Map.GetCloseMapGridsByOffset(pos, MapGridPos.Right);
            MapGrid leftTopGrid = Map.GetCloseMapGridsByOffset(pos, MapGridPos.LeftTop);
            MapGrid rightTopGrid = Map.GetCloseMapGridsByOffset(pos, MapGridPos.RightTop);
            MapGrid leftBottomGrid = Map.GetCloseMapGridsByOffset(pos, MapGridPos.LeftBottom);
            MapGrid rightBottomGrid = Map.GetCloseMapGridsByOffset(pos, MapGridPos.RightBottom);

            // A neighbour counts only if it exists, its model implements IPathFinderMapGridModel
            // and CanPass returns true; if any of these fails, it is treated as blocked.
            bool hadTopGrid = (topGrid?.Model as IPathFinderMapGridModel)?.CanPass() ?? false;
            bool hadBottomGrid = (bottomGrid?.Model as IPathFinderMapGridModel)?.CanPass() ?? false;
            bool hadLeftGrid = (leftGrid?.Model as IPathFinderMapGridModel)?.CanPass() ?? false;
            bool hadRightGrid = (rightGrid?.Model as IPathFinderMapGridModel)?.CanPass() ?? false;
            bool hadLeftTopGrid = (leftTopGrid?.Model as IPathFinderMapGridModel)?.CanPass() ?? false;
            bool hadRightTopGrid = (rightTopGrid?.Model as IPathFinderMapGridModel)?.CanPass() ?? false;
            bool hadLeftBottomGrid = (leftBottomGrid?.Model as IPathFinderMapGridModel)?.CanPass() ?? false;
            bool hadRightBottomGrid = (rightBottomGrid?.Model as IPathFinderMapGridModel)?.CanPass() ?? false;

            // Each passable straight neighbour is added, in the order top, bottom, left, right.
            if (hadTopGrid)
            {
                resList.Add(topGrid);
            }
            if (hadBottomGrid)
            {
                resList.Add(bottomGrid);
            }
            if (hadLeftGrid)
            {
                resList.Add(leftGrid);
            }
            if (hadRightGrid)
            {
                resList.Add(rightGrid);
            }
            if (hadLeftTopGrid)
            {
                if (diagonalMovement == EnumDiagonalMovement.eNotDiagonalObstacle)
                {
                    resList.Add(leftTopGrid);
                }
                else if(diagonalMovement == EnumDiagonalMovement.eMostOneSideObstacle)
                {
                    // In this mode the left-top cell also needs the left cell or the top cell to
                    // be passable.
                    if (hadLeftGrid | hadTopGrid)
                    {
                        resList.Add(leftTopGrid);
                    }
                }
                else if (diagonalMovement == EnumDiagonalMovement.eNotSideObstacle)
                {
                    // In this mode both the left cell and the top cell must be passable.
                    if (hadLeftGrid & hadTopGrid)
                    {
                        resList.Add(leftTopGrid);
                    }
                }
            }
            if (hadRightTopGrid)
            {
                if (diagonalMovement == EnumDiagonalMovement.eNotDiagonalObstacle)
                {
                    resList.Add(rightTopGrid);
                }
                else if(diagonalMovement == EnumDiagonalMovement.eMostOneSideObstacle)
                {
                    if (hadRightGrid | hadTopGrid)
                    {
                        resList.Add(rightTopGrid);
                    }
                }
                else if (diagonalMovement == EnumDiagonalMovement.eNotSideObstacle)
                {
                    if (hadRightGrid & hadTopGrid)
                    {
                        resList.Add(rightTopGrid);
                    }
                }
            }
            if (hadLeftBottomGrid)
            {
                if (diagonalMovement == EnumDiagonalMovement.eNotDiagonalObstacle)
                {
                    resList.Add(leftBottomGrid);
                }
                else if(diagonalMovement == EnumDiagonalMovement.eMostOneSideObstacle)
                {
                    if (hadLeftGrid | hadBottomGrid)
                    {
                        resList.Add(leftBottomGrid);
                    }
                }
                else if (diagonalMovement == EnumDiagonalMovement.eNotSideObstacle)
                {
                    if (hadLeftGrid & hadBottomGrid)
                    {
                        resList.Add(leftBottomGrid);
                    }
                }
            }
            if (hadRightBottomGrid)
            {
                if (diagonalMovement == EnumDiagonalMovement.eNotDiagonalObstacle)
                {
                    resList.Add(rightBottomGrid);
                }
                else if(diagonalMovement == EnumDiagonalMovement.eMostOneSideObstacle)
                {
                    if (hadRightGrid | hadBottomGrid)
                    {
                        resList.Add(rightBottomGrid);
                    }
                }
                else if (diagonalMovement == EnumDiagonalMovement.eNotSideObstacle)
                {
                    if (hadRightGrid & hadBottomGrid)
                    {
                        resList.Add(rightBottomGrid);
                        
                    }
                }
            }
        
            return resList;
        }
    }
    
    /// <summary>
    /// Four-way finder: no diagonal neighbours, every step costs 10, and the estimate is the
    /// Manhattan distance times 10.
    /// </summary>
    internal class AStar_NeverWalkDiagonal<T> : AStar_8Direction<T> where T : MapGrid, new()
    {
        protected override List<MapGrid> GetAroundGrids(MapGridPos pos)
        {
            return GetAroundGrids(pos, EnumDiagonalMovement.eNever);
        }

        protected override int CalculateG(MapGridPos gridPos1, MapGridPos gridPos2)
        {
            return COST_STAIGHT;
        }
    
        protected override int CalculateH(MapGridPos gridPos1, MapGridPos gridPos2)
        {
            // Both distances cost 10 a step. For example, dx=2 and dy=3 give 20 + 30 = 50.
            return COST_STAIGHT * (System.Math.Abs(gridPos1.x - gridPos2.x) + System.Math.Abs(gridPos1.y - gridPos2.y));
        }
    }
    
    /// <summary>
    /// A diagonal is allowed whenever the diagonal cell is passable, even if both side cells are
    /// blocked.
    /// </summary>
    internal class AStar_NotDiagonalObstacleWalkDiagonal<T> : AStar_8Direction<T> where T : MapGrid, new()
    {
        protected override List<MapGrid> GetAroundGrids(MapGridPos pos)
        {
            return GetAroundGrids(pos, EnumDiagonalMovement.eNotDiagonalObstacle);
        }
    }
    
    /// <summary>
    /// A diagonal is allowed when at least one of its two side cells is passable.
    /// </summary>
    internal class AStar_MostOneSideObstacleWalkDiagonal<T> : AStar_8Direction<T> where T : MapGrid, new()
    {
        protected override List<MapGrid> GetAroundGrids(MapGridPos pos)
        {
            return GetAroundGrids(pos, EnumDiagonalMovement.eMostOneSideObstacle);
        }
    }
    
    /// <summary>
    /// A diagonal is allowed only when both of its side cells are passable.
    /// </summary>
    internal class AStar_NotSideObstacleWalkDiagonal<T> : AStar_8Direction<T> where T : MapGrid, new()
    {
        protected override List<MapGrid> GetAroundGrids(MapGridPos pos)
        {
            return GetAroundGrids(pos, EnumDiagonalMovement.eNotSideObstacle);
        }
    }
}
