public partial class Map
{
    /// <summary>
    /// Rectangular map whose cells are square.
    /// </summary>
    public interface ISquare : IRectangular
    {
    }
}
