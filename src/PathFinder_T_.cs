/*
 * Wraps the internal finders in a typed API. The constructor picks the finder for the requested
 * type, checks that it supports the map, and gives it the map. An unsupported map throws
 * PathFinderException, and the message names both the finder type and the map type. FindPath then
 * passes the call on to that finder.
 */
using System;

public class PathFinderException : Exception
{
    public PathFinderException(string msg) : base(msg)
    {
    }
}

public class PathFinder<T> where T : class, IPathFinderMapGridModel
{
    private PathFinder.Finder<MapGrid<T>> mFinder;
    public PathFinder(PathFinder.EnumFinderType type, Map<MapGrid<T>> map)
    {
        switch (type)
        {
            case PathFinder.EnumFinderType.eAStar_4:
                mFinder = new PathFinder.AStar_NeverWalkDiagonal<MapGrid<T>>();
                break;
            case PathFinder.EnumFinderType.eAStar_8_NotDiagonalObstacle:
                mFinder = new PathFinder.AStar_NotDiagonalObstacleWalkDiagonal<MapGrid<T>>();
                break;
            case PathFinder.EnumFinderType.eAStar_8_MostOneSideObstacle:
                mFinder = new PathFinder.AStar_MostOneSideObstacleWalkDiagonal<MapGrid<T>>();
                break;
            case PathFinder.EnumFinderType.eAStar_8_NotSideObstacle:
                mFinder = new PathFinder.AStar_NotSideObstacleWalkDiagonal<MapGrid<T>>();
                break;
        }

        // A type value outside the four cases leaves mFinder null, so both the support check and
        // the map assignment are skipped.
        if (mFinder != null && !mFinder.CanSupportMap(map))
        {
            Type finderType = mFinder.GetType();
            Type mapType = map.GetType();
            mFinder = null;
            
            throw new PathFinderException(string.Format("{0}寻路者不支持{1}地图类型的寻路", finderType, mapType));
        }
        if (mFinder != null)
        {
            mFinder.Map = map;
        }
    }

    public MapGrid<T>[] FindPath(MapGrid startGrid, MapGrid endGrid)
    {
        // The grids are cast with as, so a grid that is not a MapGrid<T> reaches the finder as
        // null.
        return mFinder.FindPath(startGrid as MapGrid<T>, endGrid as MapGrid<T>);
    }
}
