/// <summary>
/// The languages the game has text for; each has its file StreamingAssets/(name).json.
/// </summary>
public enum LANGUAGE
{
    en,
    jp,
    kr,
    cn,
    de,
    fr,
    pt,
    sp,
    it,
    ru
}
