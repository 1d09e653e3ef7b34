/*
 * Rectangular map layout. Grids sit on an axis-aligned lattice, and neighbour queries use fixed 4-
 * or 8-direction offsets. A world position is the local lattice position rotated by WorldRotation
 * and then moved by WorldPosition.
 */
using UnityEngine;
public partial class Map
{
    public class Rectangular<T> : Map<T>, IRectangular where T : MapGrid, new()
    {
        private MapGridPos[] OffsetOf4Direction { get; } = new MapGridPos[] { MapGridPos.Top, MapGridPos.Bottom, MapGridPos.Left, MapGridPos.Right };
        private MapGridPos[] OffsetOf8Direction { get; } = new[] { MapGridPos.LeftTop, MapGridPos.Top, MapGridPos.RightTop, MapGridPos.Left, MapGridPos.Right, MapGridPos.LeftBottom, MapGridPos.Bottom, MapGridPos.RightBottom };

        public Rectangular(MapGridSize gridSize) : base(gridSize) { }

        public Rectangular(MapGridSize gridSize, MapGridPos maxPos) : base(gridSize, maxPos) { }

        public Rectangular(MapGridSize gridSize, MapGridPos minGridPos, MapGridPos maxGridPos) : base(gridSize, minGridPos, maxGridPos) { }

        /// <summary>
        /// Offsets that land off the map or on no grid are dropped, so edge and corner grids return
        /// fewer neighbours.
        /// </summary>
        public T[] GetCloseMapGridsBy4Direction(MapGridPos pos)
        {
            return GetCloseMapGridsByOffset(pos, OffsetOf4Direction);
        }

        public T[] GetCloseMapGridsBy8Direction(MapGridPos pos)
        {
            return GetCloseMapGridsByOffset(pos, OffsetOf8Direction);
        }

        public override Vector3 GetGridWorldPosition(int id)
        {
            var pos = GetGridLocalPosition(id);
            return WorldPosition + WorldRotation * pos;
        }

        /// <summary>
        /// Grid (2,3) with size 1.5x2 sits at (3,6,0). An unknown id yields (0,0,0), because
        /// GetMapGridPos falls back to Zero.
        /// </summary>
        public override Vector3 GetGridLocalPosition(int id)
        {
            var gridPos = GetMapGridPos(id);
            return new Vector3(gridPos.x * MapGridWidth, gridPos.y * MapGridHeight, 0);
        }
    }
}
