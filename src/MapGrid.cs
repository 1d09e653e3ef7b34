/*
 * A grid cell that knows its id, lattice position and size, and may carry one model and one view.
 * Map.Reset creates it through Create and attaches it with AddToMap. While attached, its positions
 * come from the map, and swapping the model or view fires the OnSet and OnCancelSet hooks.
 */
using Core.Map;
using UnityEngine;

public class MapGrid : IMapGrid, IMapGridPackage<IMapGridModel>
{
    private IMapGridCustom mModel = null;
    private IMapGridCustom mView = null;
    private IMap mMap { get; set; }
    protected bool IsInMap => mMap != null;

    public IMapGridModel Model
    {
        get => mModel as IMapGridModel;
        set => UpdateCustom(value, ref mModel);
    }
    public IMapGridView View
    {
        get => mView as IMapGridView;
        set => UpdateCustom(value, ref mView);
    }

    public MapGridPos Pos { get; protected internal set; }

    public MapGridSize Size { get; protected internal set; }

    /// <summary>
    /// Without a map, these fall back to zero and identity.
    /// </summary>
    public Vector3 LocalPosition => IsInMap ? mMap.GetGridLocalPosition(Id) : Vector3.zero;
    public Vector3 WorldPosition => IsInMap ? mMap.GetGridWorldPosition(Id) : Vector3.zero;
    public Quaternion WorldRotation => IsInMap ? mMap.GetGridWorldRotation(Id) : Quaternion.identity;

    public int Id { get; private set; }

    internal static T Create<T>(int id) where T : MapGrid, new()
    {
        var mapGrid = new T();
        mapGrid.Id = id;
        return mapGrid;
    }

    /// <summary>
    /// A second call while already attached does nothing. The hooks run in the order model, view,
    /// OnAdd, and RemoveToMap runs them in reverse before detaching.
    /// </summary>
    internal void AddToMap(IMap map)
    {
        if (IsInMap)
            return;
        mMap = map;
        mModel?.OnSet();
        mView?.OnSet();
        OnAdd();
    }

    internal void RemoveToMap()
    {
        if (!IsInMap)
            return;
        OnRemove();
        mView?.OnCancelSet();
        mModel?.OnCancelSet();
        mMap = null;
    }
    /// <summary>
    /// The old custom loses its MapGrid link before its OnCancelSet runs. Hooks fire only while the
    /// grid is attached and the object actually changes, so reassigning the same object just
    /// relinks it without callbacks.
    /// </summary>
    private void UpdateCustom(IMapGridCustom mapGridCustom, ref IMapGridCustom targetMapGridCustom)
    {
        if (targetMapGridCustom != null)
            targetMapGridCustom.MapGrid = null;
        if (mapGridCustom != null)
        {
            mapGridCustom.MapGrid = this;
        }
        if (IsInMap)
        {
            if (targetMapGridCustom != mapGridCustom)
            {
                targetMapGridCustom?.OnCancelSet();
                if (mapGridCustom != null)
                    mapGridCustom.OnSet();
            }
        }
        targetMapGridCustom = mapGridCustom;
    }

    protected virtual void OnAdd()
    {
    }
    protected virtual void OnRemove()
    {
    }
}

public class MapGrid<TModel> : MapGrid, IMapGrid<TModel>, IMapGridPackage<TModel> where TModel : class, IMapGridModel
{
    /// <summary>
    /// Returns null if the stored model is not a TModel.
    /// </summary>
    public new TModel Model { get => base.Model as TModel; set => base.Model = value; }
}
