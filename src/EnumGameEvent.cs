/// <summary>
/// Game event ids, explicitly numbered 1 to 15 so adding members shifts no existing value; each
/// enter and exit pair takes consecutive numbers.
/// </summary>
public enum EnumGameEvent
{
    eRefreshBattleshipProperty = 1,
    eEnterBattleRange = 2, eExitBattleRange = 3,
    eEnterAttackRange = 4, eExitAttackRange = 5,
    eEnterBattleMode = 6, eEnterBuildMode = 7,
    eCreateEnemyBattleship = 8, eDestroyEnemyBattleship = 9,
    eInitPlayerBattleshipGrid = 10, eAddPlayerBattleshipGrid = 11, eRemovePlayerBattleshipGrid = 12,
    eDestroyPlayerBattleshipConstruction = 13,
    eNotEnoughEnergyToAddConstruction = 14, eNotEnoughEnergyToRemoveConstruction = 15
}
