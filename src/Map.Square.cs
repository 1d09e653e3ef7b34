public partial class Map
{
    /// <summary>
    /// Rectangular map fixed to square cells: each constructor turns sideSize into
    /// MapGridSize(sideSize, sideSize) and hands any position bounds to the base unchanged.
    /// </summary>
    public class Square<T> : Rectangular<T>, ISquare where T : MapGrid, new()
    {
        public Square(int sideSize) : base(new MapGridSize(sideSize, sideSize))
        {
        }

        public Square(int sideSize, MapGridPos maxPos) : base(new MapGridSize(sideSize, sideSize), maxPos)
        {
        }

        public Square(int sideSize, MapGridPos minGridPos, MapGridPos maxGridPos) : base(new MapGridSize(sideSize, sideSize), minGridPos, maxGridPos)
        {
        }
    }
}
