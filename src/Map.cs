/*
 * Generic grid map that builds one grid per integer position from MinGridPos to MaxGridPos, both
 * ends included. Reset creates the grids, stores them in MapGridList, indexes each by position and
 * by id, and then attaches each to the map. Lookups go through those two dictionaries, and
 * neighbour queries add an offset to a position and look the result up. Subclasses supply how a
 * grid id becomes a local or world position.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using Core.Map;

public abstract class Map<T> : IMap where T : MapGrid, new()
{
    public abstract Vector3 GetGridWorldPosition(int id);

    public abstract Vector3 GetGridLocalPosition(int id);

    public float MapGridWidth => GridSize.width;
    public float MapGridHeight => GridSize.height;

    /// <summary>
    /// Counts steps between the first and last grid rather than grids: x from 0 to 4 with width 1
    /// gives 4.
    /// </summary>
    public float MapWidth => GridSize.width * (MaxGridPos.x - MinGridPos.x);

    public float MapHeight => GridSize.height * (MaxGridPos.y - MinGridPos.y);

    public Vector3 WorldPosition { get; set; }
    public Quaternion WorldRotation { get; set; }

    /// <summary>
    /// Min and max are both Zero, so the map holds a single grid at (0,0).
    /// </summary>
    public Map(MapGridSize gridSize) : this(gridSize, MapGridPos.Zero, MapGridPos.Zero) { }

    public Map(MapGridSize gridSize, MapGridPos maxPos) : this(gridSize, MapGridPos.Zero, maxPos) { }

    /// <summary>
    /// Both dictionaries hold indices into MapGridList and are filled and cleared together with it.
    /// </summary>
    internal Dictionary<MapGridPos, int> MapGridPosToIndexDic { get; } = new Dictionary<MapGridPos, int>();
    internal Dictionary<int, int> MapGridIdToIndexDic { get; } = new Dictionary<int, int>();
    public List<T> MapGridList { get; } = new List<T>();
    public MapGridPos MinGridPos { get; } = MapGridPos.Zero;
    public MapGridPos MaxGridPos { get; } = MapGridPos.Zero;
    MapGridSize GridSize { get; } = MapGridSize.Zero;

    public Map(MapGridSize gridSize, MapGridPos minGridPos, MapGridPos maxGridPos)
    {
        GridSize = gridSize;
        MinGridPos = minGridPos;
        MaxGridPos = maxGridPos;
        CheckMapSize();
        Reset();
    }

    /// <summary>
    /// Ids start at 1 and rise with x as the outer loop and y as the inner one. From (0,0) to
    /// (1,1), ids 1 to 4 go to (0,0), (0,1), (1,0) and (1,1). Clear runs first, so the dictionary
    /// adds never meet duplicate keys.
    /// </summary>
    public void Reset()
    {
        Clear();
        int serialNumber = 0;
        for (int x = MinGridPos.x; x <= MaxGridPos.x; x++)
        {
            for (int y = MinGridPos.y; y <= MaxGridPos.y; y++)
            {
                T mapGrid = MapGrid.Create<T>(++serialNumber);
                mapGrid.Pos = new MapGridPos(x, y);
                mapGrid.Size = GridSize;
                int index = MapGridList.Count;
                MapGridList.Add(mapGrid);
                MapGridPosToIndexDic.Add(mapGrid.Pos, index);
                MapGridIdToIndexDic.Add(mapGrid.Id, index);
                // Attaching last means OnSet and OnAdd can already find this grid through both
                // dictionaries, for example when reading LocalPosition.
                mapGrid.AddToMap(this);
            }
        }
    }

    public void Clear()
    {
        foreach (var mapGrid in MapGridList)
        {
            mapGrid.RemoveToMap();
        }
        MapGridList.Clear();
        MapGridPosToIndexDic.Clear();
        MapGridIdToIndexDic.Clear();
    }

    public bool IsInMap(MapGridPos pos)
    {
        bool xInRange = (MinGridPos.x <= pos.x) && (pos.x <= MaxGridPos.x);
        bool yInRange = (MinGridPos.y <= pos.y) && (pos.y <= MaxGridPos.y);
        return xInRange && yInRange;
    }

    public T GetMapGrid(int id)
    {
        CheckMapSize();
        if (!MapGridIdToIndexDic.TryGetValue(id, out int index))
            return null;
        return MapGridList[index];
    }

    public T GetMapGrid(MapGridPos pos)
    {
        CheckMapSize();
        if (!MapGridPosToIndexDic.TryGetValue(pos, out int index))
            return null;
        return MapGridList[index];
    }

    /// <summary>
    /// An unknown id also returns Zero, which looks the same as a real grid at (0,0).
    /// </summary>
    public MapGridPos GetMapGridPos(int id)
    {
        var mapGrid = GetMapGrid(id);
        if (mapGrid == null)
        {
            return MapGridPos.Zero;
        }
        return mapGrid.Pos;
    }

    /// <summary>
    /// 0 means not found, since Reset never assigns id 0.
    /// </summary>
    public int GetMapGridID(MapGridPos pos)
    {
        var mapGrid = GetMapGrid(pos);
        if (mapGrid == null)
        {
            return 0;
        }
        return mapGrid.Id;
    }

    /// <summary>
    /// Nulls are dropped and the HashSet merges repeated offsets, so each grid appears at most
    /// once.
    /// </summary>
    public T[] GetCloseMapGridsByOffset(MapGridPos pos, params MapGridPos[] offsetList)
    {
        CheckMapSize();
        HashSet<T> closeHashSet = new HashSet<T>();
        foreach (var item in offsetList)
        {
            T mapGrid = GetCloseMapGridsByOffset(pos, item);
            if (mapGrid != null)
                closeHashSet.Add(mapGrid);
        }
        return closeHashSet.ToArray();
    }

    public T GetCloseMapGridsByOffset(MapGridPos pos, MapGridPos offset)
    {
        return GetCloseMapGridsByOffset<T>(pos, offset);
    }

    /// <summary>
    /// Returns null when the target fails the range check, holds no grid, or holds a grid that is
    /// not a D.
    /// </summary>
    public D GetCloseMapGridsByOffset<D>(MapGridPos pos, MapGridPos offset) where D : T
    {
        var targetGridPos = pos + offset;
        if (!CheckTargetGridPos(targetGridPos))
            return default;
        var mapGrid = GetMapGrid(targetGridPos);
        return mapGrid as D;
    }

    private void CheckMapSize()
    {
        if (MaxGridPos.x < MinGridPos.x)
        {
            throw new MapSizeException($"地图的格子的MinPosX({MinGridPos.x}) > MaxPosX({MaxGridPos.x})");
        }
        if (MaxGridPos.y < MinGridPos.y)
        {
            throw new MapSizeException($"地图的格子的MinPosY({MinGridPos.y}) > MaxPosY({MaxGridPos.y})");
        }
    }

    /// <summary>
    /// An axis whose min and max are both 0 is not checked, so any coordinate on it passes, and
    /// GetMapGrid then returns null where no grid exists. For example, with x from 0 to 0 and y
    /// from 0 to 5, target (3,2) passes this check but the lookup finds nothing.
    /// </summary>
    private bool CheckTargetGridPos(MapGridPos targetPos)
    {
        bool xInRange = (MinGridPos.x <= targetPos.x) && (targetPos.x <= MaxGridPos.x);
        bool yInRange = (MinGridPos.y <= targetPos.y) && (targetPos.y <= MaxGridPos.y);
        bool xIg = MinGridPos.x == 0 && MaxGridPos.x == 0;
        bool yIg = MinGridPos.y == 0 && MaxGridPos.y == 0;
        return (xIg || xInRange) && (yIg || yInRange);
    }

    /// <summary>
    /// Every grid shares the map's single rotation.
    /// </summary>
    public Quaternion GetGridWorldRotation(int id)
    {
        return WorldRotation;
    }
}
