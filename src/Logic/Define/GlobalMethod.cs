/*
 * Declares a class with no members in the Logic.Define namespace.
 */
namespace Logic.Define
{
    public class GlobalMethod
    {
    }
}
