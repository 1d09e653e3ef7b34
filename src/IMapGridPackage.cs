/*
 * A placed map grid item's model, view, id, grid position and size, and Unity position and
 * rotation, all read-only.
 */
using UnityEngine;

public interface IMapGridPackage<TModel> where TModel : class, IMapGridModel
{
    TModel Model { get; }
    IMapGridView View { get; }
    int Id { get; }
    MapGridPos Pos { get; }
    MapGridSize Size { get; }
    Vector3 LocalPosition { get; }
    Vector3 WorldPosition { get; }
    Quaternion WorldRotation { get; }
}
