/*
 * Marks whether a battleship grid cell holds no construction or a built one.
 */
namespace Battleship
{
    public enum EnumBattleshipGridConstructionType
    {
        eNone,

        eBuild
    }
}
