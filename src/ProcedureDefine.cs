/// <summary>
/// String names for the launch procedures, one per stage from init and SDK through resources,
/// serialization, login, real-name and user checks, and caching, to the game.
/// </summary>
public static class ProcedureDefine
{
    public const string PROCEDURE_INIT = "PROCEDURE_INIT";
    public const string PROCEDURE_SDK = "PROCEDURE_SDK";
    public const string PROCEDURE_CHECK_REMOTE_RES = "PROCEDURE_CHECK_REMOTE_RES";
    public const string PROCEDURE_LOAD_REMOTE_RES = "PROCEDURE_LOAD_REMOVE_RES";
    public const string PROCEDURE_LOAD_SERIALIZATION = "PROCEDURE_LOAD_SERIALIZATION";
    public const string PROCEDURE_LOGIN = "PROCEDURE_LOGIN";
    public const string PROCEDURE_CHECK_REAL_NAME = "PROCEDURE_CHECK_REAL_NAME";
    public const string PROCEDURE_CACHE_USER_INFO = "PROCEDURE_CACHE_USER_INFO";
    public const string PROCEDURE_CACHE_GAME_DATA = "PROCEDURE_CACHE_GAME_DATA";
    public const string PROCEDURE_CACHE_RESOURCES = "PROCEDURE_CACHE_RESOURCES";
    /// <summary>
    /// Being const, these values are copied into calling code at compile time, so changing one
    /// needs the callers rebuilt.
    /// </summary>
    public const string PROCEDURE_GAME = "PROCEDURE_GAME";
}
