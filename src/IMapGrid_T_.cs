/// <summary>
/// Map cell whose model is of type TModel.
/// </summary>
public interface IMapGrid<TModel> : IMapGrid where TModel : class, IMapGridModel
{
}
