using UnityEngine;

/// <summary>
/// Read-only view of one map cell: its id, place in the grid and transform in the map.
/// </summary>
public interface IMapGrid
{
    int Id { get; }
    MapGridPos Pos { get; }
    MapGridSize Size { get; }
    Vector3 LocalPosition { get; }
    Vector3 WorldPosition { get; }
    Quaternion WorldRotation { get; }
}
