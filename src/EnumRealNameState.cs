/// <summary>
/// 实名状态:0成功,1失败,2防沉迷
/// </summary>
internal enum EnumRealNameState
{
    /// <summary>
    /// The values 0, 1 and 2 match the documented codes above.
    /// </summary>
    eSuccess = 0,
    eFail = 1,
    ePreventAddiction = 2
}
