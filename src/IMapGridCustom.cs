/// <summary>
/// Contract for a grid's model or view; Pos reads through the attached MapGrid.
/// </summary>
public interface IMapGridCustom
{
    IMapGrid MapGrid { get; set; }

    void OnSet();
    void OnCancelSet();

    MapGridPos Pos { get => MapGrid.Pos; }
}
