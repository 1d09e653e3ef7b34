/// <summary>
/// Data side of a map cell; MapGrid links it to the cell as it does the view.
/// </summary>
public interface IMapGridModel : IMapGridCustom
{
}
