/// <summary>
/// Window layer ids start at 1; no member has the default value 0.
/// </summary>
public enum EnumWindowLayerKey
{
    eFullScreen = 1,
    eHud = 2, ePop = 3
}
