/// <summary>
/// A grid model that a path finder can ask through CanPass whether it may be crossed.
/// </summary>
public interface IPathFinderMapGridModel : IMapGridModel, IMapGridCustom
{
    bool CanPass();
}
