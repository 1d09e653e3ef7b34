public partial class Map
{
    /// <summary>
    /// Marks maps laid out on an axis-aligned grid, which 8-direction path finding requires.
    /// </summary>
    public interface IRectangular
    {
    }
}
