/*
 * Shared constants for cameras, the map grid and battleship movement; the map spans
 * HalfMapGridCount cells on each side of a centre cell.
 */
using UnityEngine;

namespace Game {
public static class GameDefine {
    public static float InitWorldRotation       = 90;
    public static float BuildModelCameraMaxPositionZ = -100;
    public static float BattleModelCameraMaxPositionZ = -300;
    public static float BattleshipNarrowLength    => 300;
    public static int   GridPixel                 => 180;
    public static int   HalfMapGridCount          => 9;
    public static int   HalfMapBanGridCount       => 2;
    /// <summary>
    /// With 9 half-map cells and 2 banned cells, usable grid coordinates run from -7 to 7 on each
    /// axis.
    /// </summary>
    public static Vector2 MinUsefulGridSize       { get; } = new Vector2( HalfMapBanGridCount-HalfMapGridCount,  HalfMapBanGridCount-HalfMapGridCount);
    public static Vector2 MaxUsefulGridSize       { get; } = new Vector2(  HalfMapGridCount- HalfMapBanGridCount, HalfMapGridCount- HalfMapBanGridCount);
    public static int   TerrainId                 => 1001;
    public static Vector2 GridSize                { get; } = new Vector2(GridPixel, GridPixel);
    public static Vector2 HalfGridSize            { get; } = GridSize / 2;
    /// <summary>
    /// 9 * 2 + 1 gives 19 cells of 180 pixels, so the map is 3420 by 3420 and its half size is
    /// 1710.
    /// </summary>
    public static Vector2 MapSize                 { get; } = GridPixel * new Vector2(HalfMapGridCount * 2 + 1, HalfMapGridCount * 2 + 1);
    public static Vector2 HalfMapSize             { get; } = MapSize / 2;
    public static float SwitchModelTime => 0.3f;
    public static float BattleshipSpeed => 300; //战船速度
}
}
