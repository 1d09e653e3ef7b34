/*
 * Holds integer grid coordinates with component-wise addition, subtraction and value equality,
 * plus a float width and height pair; offsets such as Left are added to a position, so (2,3) +
 * Left gives (1,3).
 */
using UnityEngine;

public struct MapGridPos
{
    public int x;
    public int y;

    public static MapGridPos Zero = new MapGridPos(0, 0);
    /// <summary>
    /// Both axes are int.MaxValue, so in an unchecked context adding Right wraps x to int.MinValue.
    /// </summary>
    public static MapGridPos Infinite = new MapGridPos(int.MaxValue, int.MaxValue);

    // 四个方向上的偏移量，适用于绝大多数情况
    public static MapGridPos Top = new MapGridPos(0, 1);
    /// <summary>
    /// Bottom lowers y, so y grows toward Top.
    /// </summary>
    public static MapGridPos Bottom = new MapGridPos(0, -1);
    public static MapGridPos Left = new MapGridPos(-1, 0);
    public static MapGridPos Right = new MapGridPos(1, 0);

    /// <summary>
    /// Each diagonal is the sum of two axis offsets, for example LeftTop = Left + Top = (-1, 1).
    /// </summary>
    public static MapGridPos LeftTop = new MapGridPos(-1, 1);
    public static MapGridPos RightTop = new MapGridPos(1, 1);
    public static MapGridPos LeftBottom = new MapGridPos(-1, -1);
    public static MapGridPos RightBottom = new MapGridPos(1, -1);

    public MapGridPos(int x, int y)
    {
        this.x = x;
        this.y = y;
    }

    public static MapGridPos operator +(MapGridPos pos1, MapGridPos pos2)
    {
        return new MapGridPos(pos1.x + pos2.x, pos1.y + pos2.y);
    }

    public static MapGridPos operator -(MapGridPos pos1, MapGridPos pos2)
    {
        return new MapGridPos(pos1.x - pos2.x, pos1.y - pos2.y);
    }

    public static bool operator ==(MapGridPos pos1, MapGridPos pos2)
    {
        return pos1.x == pos2.x && pos1.y == pos2.y;
    }

    public static bool operator !=(MapGridPos pos1, MapGridPos pos2)
    {
        return pos1.x != pos2.x || pos1.y != pos2.y;
    }

    public override bool Equals(object obj)
    {
        // A boxed value of any other type, even a MapGridSize with the same numbers, yields false.
        return obj is MapGridPos && this == (MapGridPos)obj;
    }

    public override string ToString()
    {
        return string.Format("(x:{0}, y:{1})", x, y);
    }
}

public struct MapGridSize
{
    public float width;
    public float height;

    public static MapGridSize Zero = new MapGridSize(0, 0);

    /// <summary>
    /// The integer parameters widen to float, so this constructor only produces whole sizes.
    /// </summary>
    public MapGridSize(int width, int height)
    {
        this.width = width;
        this.height = height;
    }
}
