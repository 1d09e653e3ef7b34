namespace RENRINO.Unity.Project.UI
{
    /// <summary>
    /// Each value selects whether the current view, the previous view, both or neither play their
    /// action.
    /// </summary>
    public enum EnumPlayActionType : uint
    {
        eDontPlayCurViewAndLastViewAction,
        eOnlyPlayCurViewAction,
        eOnlyPlayLastViewAction,
        ePlayCurViewAndLastViewAction
    }

    public enum EnumWindowCreateMode
    {
        eOnly,
        eOverwrite,
        eMultiple,
        Singleton = eOnly
    }
    

    public enum EnumWindowGroup : uint
    {
        eNormal,
        eLevel1,
        eLevel2,
        eLevel3,
        eNone,
        eBase,
        eFront,
        // Fixed windows stay open beside the others; an Alphable window pops up over them.
        Fixed = eNone,
        Alphable = eLevel1
    }

    /// <summary>
    /// Coexist groups keep several windows open together; in mutex groups one window excludes the
    /// others.
    /// </summary>
    internal enum EnumWindowGroupType : uint
    {
        eCoexist,  // 共存
        eMutex     // 互斥
    }
}
