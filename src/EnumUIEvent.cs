/// <summary>
/// UI event ids, explicitly numbered from 10001 through 10006.
/// </summary>
public enum EnumUIEvent {
    eUpdateBattleshipProperty = 10001,
    eShowBattleshipTip = 10002,
    eUpdateBattleshipPart = 10003,
    eRefreshLoadProgressMsg = 10004,
    eShowStartGameButton = 10005,
    eUpdateGoldAndOre = 10006,
}
