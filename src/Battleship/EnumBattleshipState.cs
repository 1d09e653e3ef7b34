/*
 * Ship states; eIdle is 0, so a default-initialised value reads as idle.
 */
namespace Battleship
{
    public enum EnumBattleshipState
    {
        eIdle = 0,
        eBattle,
        eAttack
    }
}
