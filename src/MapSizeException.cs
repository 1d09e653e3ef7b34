/*
 * Exception that carries the message for a map whose minimum bound exceeds its maximum.
 */
using System;

public class MapSizeException : Exception
{
    public MapSizeException(string msg) : base(msg)
    {
    }
}
