/*
 * Drives the colours of groups of materials from palettes, each holding three colour lists; the
 * lists tied to store IDs 00, 01 and 02 are named Day, Dusk and Night. Awake applies the default
 * palette's first list and registers every list's store ID as a non-consumable product, and the
 * name and colour lookups walk the palettes by those IDs. A selection either sets the current list
 * directly or blends between two UI tiles in a coroutine, while SetTimeOfDayColor and
 * GetTimeOfDayColor map a 0 to 1 time value onto the three lists. Index i of every colour list
 * always pairs with materialGroups[i], and each colour is written to every shader property listed
 * for that group.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Jallara.Utilities;

public class ColorPaletteManager : SingletonBehaviour<ColorPaletteManager>
{
    /// <summary>
    /// When true, every blend in this class uses ExtensionMethods.HSBLerp instead of Color.Lerp.
    /// </summary>
    bool useHSBLerp;

    /// <summary>
    /// A group's position in this list is the index of the colour it takes from every palette list,
    /// so reordering groups changes which colour each group gets.
    /// </summary>
    public List<MaterialGroup> materialGroups = new List<MaterialGroup>();
    //Colors
    public List<Palette> palettes = new List<Palette>();

    /// <summary>
    /// Applied at Awake and again at quit, both times through its colors00 list only.
    /// </summary>
    public Palette defaultColors;    
    public AnimationCurve dayNightCurve;
    [SerializeField]
    Palette currentPalette;
    /// <summary>
    /// Previous palette and colour list, saved by SetCurrentColors for a single RevertToLastColors.
    /// </summary>
    Palette lastPalette;

    /// <summary>
    /// The next SetCurrentColors hands this same list reference to lastColors, not a copy.
    /// </summary>
    List<Color> currentColors = new List<Color>();
    List<Color> lastColors = new List<Color>();

    public static Palette CurrentPalette
    {  
        get
        {
            return Instance.currentPalette;
        }
    }
    /// <summary>
    /// Setting this only swaps the stored list; materials keep their colours until one of the
    /// SetMaterialColors overloads runs.
    /// </summary>
    public static List<Color> CurrentColors
    {
        get
        {
            return Instance.currentColors;
        }
        set
        {
            Instance.currentColors = value;
        }
    }

    private void Awake()
    {
        // Only colors00 of the default palette reaches the materials here, and currentColors stays
        // empty until a selection is made.
        SetMaterialColors(defaultColors);
        currentPalette = defaultColors;

        // Each palette contributes three products, one per store ID, and all are registered as
        // non-consumable.
        foreach (Palette p in palettes)
        {
            IAPManager.AddProduct(p.colorStoreID00, UnityEngine.Purchasing.ProductType.NonConsumable);
            IAPManager.AddProduct(p.colorStoreID01, UnityEngine.Purchasing.ProductType.NonConsumable);
            IAPManager.AddProduct(p.colorStoreID02, UnityEngine.Purchasing.ProductType.NonConsumable);
        }
    }
    /// <summary>
    /// Palettes are checked in order, with IDs 00, 01 and 02 checked within each, and the first
    /// match wins; an unknown ID yields null, so callers must handle null.
    /// </summary>
    public static List<Color> GetColorsByID(string _id)
    {
        foreach(Palette p in Instance.palettes)
        {
            if (p.colorStoreID00 == _id)
            {
                return p.colors00;
            }
            if (p.colorStoreID01 == _id)
            {
                return p.colors01;
            }
            if (p.colorStoreID02 == _id)
            {
                return p.colors02;
            }
        }
        return null;
    }
    /// <summary>
    /// Only one level of undo: lastColors is empty until SetCurrentColors has run, so
    /// SetMaterialColors would leave materials unchanged.
    /// </summary>
    public static void RevertToLastColors()
    {
        Instance.currentPalette = Instance.lastPalette;
        Instance.currentColors = Instance.lastColors;
        // Applies the reverted colour list, the variant that was chosen before.
        Instance.SetMaterialColors(Instance.currentColors);
    }
    /// <summary>
    /// Uses the same search order as GetColorsByID, and the suffix follows which ID matched: a
    /// match on colorStoreID01 of a palette named Coast gives "Coast Dusk", and no match gives an
    /// empty string.
    /// </summary>
    public static string GetColorNameByID(string _id)
    {
        foreach (Palette p in Instance.palettes)
        {
            if (p.colorStoreID00 == _id)
            {
                return p.name + " " + "Day"; 
            }
            if (p.colorStoreID01 == _id)
            {
                return p.name + " " + "Dusk";
            }
            if (p.colorStoreID02 == _id)
            {
                return p.name + " " + "Night";
            }
        }
        return string.Empty;
    }
    /// <summary>
    /// Localized form of GetColorNameByID: the palette's localizationKey and the key day, dusk or
    /// night are each looked up and joined by a space, with an empty string when no ID matches.
    /// </summary>
    public static string GetColorLocolizedNameByID(string _id)
    {
        foreach (Palette p in Instance.palettes)
        {
            if (p.colorStoreID00 == _id)
            {
                return LocalizationManager.GetLocalizedValue(p.localizationKey) + " " + LocalizationManager.GetLocalizedValue("day");
            }
            if (p.colorStoreID01 == _id)
            {
                return LocalizationManager.GetLocalizedValue(p.localizationKey) + " " + LocalizationManager.GetLocalizedValue("dusk");
            }
            if (p.colorStoreID02 == _id)
            {
                return LocalizationManager.GetLocalizedValue(p.localizationKey) + " " + LocalizationManager.GetLocalizedValue("night");
            }
        }
        return string.Empty;
    }


    /// <summary>
    /// Puts every material back to the default palette's colors00 list when the application exits.
    /// </summary>
    private void OnApplicationQuit()
    {
        SetMaterialColors(defaultColors);
    }

    /// <summary>
    /// Makes _p current and applies its colors00 list without touching lastPalette or lastColors,
    /// so RevertToLastColors cannot undo this call.
    /// </summary>
    public void SetColorPalette(Palette _p)
    {
        currentPalette = _p;
        SetMaterialColors(_p);
    }
    public void SetCurrentColors(Palette _p, int _index)
    {
        // The previous state is saved before anything changes, and that saved state is what
        // RevertToLastColors restores; two calls in a row discard the older state.
        lastPalette = currentPalette;
        lastColors = currentColors;
        currentPalette = _p;
        currentColors = _p.GetColorListByInxed(_index);
        // Materials receive the chosen variant's colours.
        SetMaterialColors(currentColors);
    }
    /// <summary>
    /// Handle to the running blend, kept so that a new request can stop the old one before it
    /// starts.
    /// </summary>
    Coroutine lerpRoutine;
    public static void SetCurrentColorLerp(ColorPaletteUIObject _colorFrom, ColorPaletteUIObject _colorTo)
    {
        // Stopping mid-blend leaves the materials at the old routine's last blend and skips its
        // closing steps, so currentPalette and the day/night setting come only from a routine that
        // runs to the end.
        if (Instance.lerpRoutine != null)
        {
            Instance.StopCoroutine(Instance.lerpRoutine);
        }
        Instance.lerpRoutine = Instance.StartCoroutine(Instance.iLerpColors(_colorFrom, _colorTo));
    }
    /// <summary>
    /// The time of day is paused while blending. f grows by four times the frame time, so at a
    /// steady 60 fps the blend takes about 15 frames, a quarter second. One frame passes before the
    /// first blend, and the last step may push f past 1, which Color.Lerp clamps. Only after the
    /// loop does currentPalette switch to the target tile's palette and the day/night cycle follow
    /// the target tile.
    /// </summary>
    IEnumerator iLerpColors(ColorPaletteUIObject _colorFrom, ColorPaletteUIObject _colorTo)
    {
        TimeOfDayManager.Pause = true;
        float f = 0;
        while(f < 1)
        {
            yield return null;
            f += Time.deltaTime * 4;
            LerpMaterialColors(_colorFrom, _colorTo, f);
        }
        currentPalette = _colorTo.colorPalette;
        TimeOfDayManager.Instance.dayNightCycleEnabled = _colorTo.DayNightEnabled();
        TimeOfDayManager.Pause = false;
        lerpRoutine = null;
    }
    /// <summary>
    /// Group i takes entry i of each tile's current colour list, but a tile with day/night enabled
    /// uses its palette's colour at TimeOfDayManager's curve time instead, so a blend can run
    /// between a fixed colour and a moving day/night colour. If either tile is null, an error is
    /// logged and nothing changes.
    /// </summary>
    public void LerpMaterialColors(ColorPaletteUIObject _colorFrom, ColorPaletteUIObject _colorTo, float _f)
    {
        if (_colorFrom != null && _colorTo != null)
        {
            for (int i = 0; i < materialGroups.Count; i++)
            {
                foreach (Material mat in materialGroups[i].materials)
                {
                    Color colorFrom = _colorFrom.GetCurrentColor()[i];
                    Color colorTo = _colorTo.GetCurrentColor()[i];

                    if (_colorFrom.DayNightEnabled())
                    {
                        colorFrom = GetTimeOfDayColor(_colorFrom.colorPalette, i, TimeOfDayManager.Instance.TimeOfDayOnCurve);
                    }
                    if (_colorTo.DayNightEnabled())
                    {
                        colorTo = GetTimeOfDayColor(_colorTo.colorPalette, i, TimeOfDayManager.Instance.TimeOfDayOnCurve);
                    }

                    if (!useHSBLerp)
                    {
                        foreach (string s in materialGroups[i].shaderColors)
                        {
                            SetMaterialColor(mat, Color.Lerp(colorFrom, colorTo, _f), s);
                        }
                    }
                    else
                    {
                        foreach (string s in materialGroups[i].shaderColors)
                        {
                            SetMaterialColor(mat, ExtensionMethods.HSBLerp(colorFrom, colorTo, _f), s);
                        }
                    }
                }
            }
        }
        else
        {
            Debug.LogError("Palette null");
        }
    }
    Color GetColor(Material _mat)
    {
        return _mat.GetColor("_Color");
    }
    void SetMaterialColor(Material _mat, Color _color, string _shaderColor)
    {
        _mat.SetColor(_shaderColor, _color);
    }
    /// <summary>
    /// Writes only colors00, and a group whose index is past that list's length keeps its present
    /// colour: with two colours and three groups, group 2 is left untouched.
    /// </summary>
    public void SetMaterialColors(Palette _palette)
    {
        if (_palette != null)
        {
            for (int i = 0; i < materialGroups.Count; i++)
            {
                foreach (Material mat in materialGroups[i].materials)
                {
                    if (_palette.colors00.Count > i)
                    {
                        foreach (string s in materialGroups[i].shaderColors)
                        {
                            SetMaterialColor(mat, _palette.colors00[i], s);
                        }
                    }
                }
            }
        }
        else
        {
            Debug.LogError("Palette null");
        }
    }
    /// <summary>
    /// Follows the same per-index rule as the palette overload but has no null check, so _colors
    /// must not be null; an empty list changes nothing.
    /// </summary>
    public void SetMaterialColors(List<Color> _colors)
    {
        for (int i = 0; i < materialGroups.Count; i++)
        {
            foreach (Material mat in materialGroups[i].materials)
            {
                if (_colors.Count > i)
                {
                    foreach (string s in materialGroups[i].shaderColors)
                    {
                        SetMaterialColor(mat, _colors[i], s);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Maps _f in quarters across the current palette: below 0.25 it blends colors01 to colors00,
    /// below 0.5 colors00 to colors01, below 0.75 colors01 to colors02, and above that colors02
    /// back to colors01. So colors00 is reached at 0.25, colors01 at 0, 0.5 and 1, and colors02 at
    /// 0.75. The offset into each segment is scaled by 4: _f = 0.6 gives (0.6 - 0.5) * 4 = 0.4,
    /// which is 40 % of the way from colors01 to colors02.
    /// </summary>
    public static void SetTimeOfDayColor(float _f)
    {
        // Nothing changes while no palette is current; otherwise, unlike SetMaterialColors, every
        // list is indexed without a length check, so each must hold an entry for every material
        // group.
        if (Instance.currentPalette != null)
        {
            for (int i = 0; i < Instance.materialGroups.Count; i++)
            {
                foreach (Material mat in Instance.materialGroups[i].materials)
                {

                    if (_f < 0.25f)
                    {
                        if (!Instance.useHSBLerp)
                        {
                            foreach (string s in Instance.materialGroups[i].shaderColors)
                            {
                                Instance.SetMaterialColor(mat, Color.Lerp(Instance.currentPalette.colors01[i], Instance.currentPalette.colors00[i], _f * 4), s);
                            }
                        }
                        else
                        {
                            foreach (string s in Instance.materialGroups[i].shaderColors)
                            {
                                Instance.SetMaterialColor(mat, ExtensionMethods.HSBLerp(Instance.currentPalette.colors01[i], Instance.currentPalette.colors00[i], _f * 4), s);
                            }
                        }
                    }
                    else if (_f < 0.5f)
                    {
                        if (!Instance.useHSBLerp)
                        {
                            foreach (string s in Instance.materialGroups[i].shaderColors)
                            {
                                Instance.SetMaterialColor(mat, Color.Lerp(Instance.currentPalette.colors00[i], Instance.currentPalette.colors01[i], (_f - 0.25f) * 4), s);

                            }
                        }
                        else
                        {
                            foreach (string s in Instance.materialGroups[i].shaderColors)
                            {
                                Instance.SetMaterialColor(mat, ExtensionMethods.HSBLerp(Instance.currentPalette.colors00[i], Instance.currentPalette.colors01[i], (_f - 0.25f) * 4), s);

                            }
                        }
                    }
                    else if (_f < 0.75f)
                    {
                        if (!Instance.useHSBLerp)
                        {
                            foreach (string s in Instance.materialGroups[i].shaderColors)
                            {
                                Instance.SetMaterialColor(mat, Color.Lerp(Instance.currentPalette.colors01[i], Instance.currentPalette.colors02[i], (_f - 0.5f) * 4), s);
                            }
                        }
                        else
                        {
                            foreach (string s in Instance.materialGroups[i].shaderColors)
                            {
                                Instance.SetMaterialColor(mat, ExtensionMethods.HSBLerp(Instance.currentPalette.colors01[i], Instance.currentPalette.colors02[i], (_f - 0.5f) * 4), s);
                            }
                        }
                    }
                    else
                    {
                        if (!Instance.useHSBLerp)
                        {
                            foreach (string s in Instance.materialGroups[i].shaderColors)
                            {
                                Instance.SetMaterialColor(mat, Color.Lerp(Instance.currentPalette.colors02[i], Instance.currentPalette.colors01[i], (_f - 0.75f) * 4), s);
                            }
                        }
                        else
                        {
                            foreach (string s in Instance.materialGroups[i].shaderColors)
                            {
                                Instance.SetMaterialColor(mat, ExtensionMethods.HSBLerp(Instance.currentPalette.colors02[i], Instance.currentPalette.colors01[i], (_f - 0.75f) * 4), s);
                            }
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Returns the colour SetTimeOfDayColor would write for group _materialGroup, using the same
    /// quarter segments. The loops over materials and shader properties only decide whether
    /// anything is returned, because the first pass returns. A null palette, a group with no
    /// materials or a group with no shader properties yields white.
    /// </summary>
    public static Color GetTimeOfDayColor(Palette _p, int _materialGroup, float _f)
    {
        if (_p != null)
        {
            foreach (Material mat in Instance.materialGroups[_materialGroup].materials)
            {
                if (_f < 0.25f)
                {
                    if (!Instance.useHSBLerp)
                    {
                        foreach (string s in Instance.materialGroups[_materialGroup].shaderColors)
                        {
                            return Color.Lerp(_p.colors01[_materialGroup], _p.colors00[_materialGroup], _f * 4);
                        }
                    }
                    else
                    {
                        foreach (string s in Instance.materialGroups[_materialGroup].shaderColors)
                        {
                            return ExtensionMethods.HSBLerp(_p.colors01[_materialGroup], _p.colors00[_materialGroup], _f * 4);
                        }
                    }
                }
                else if (_f < 0.5f)
                {
                    if (!Instance.useHSBLerp)
                    {
                        foreach (string s in Instance.materialGroups[_materialGroup].shaderColors)
                        {
                            return Color.Lerp(_p.colors00[_materialGroup], _p.colors01[_materialGroup], (_f - 0.25f) * 4);
                        }
                    }
                    else
                    {
                        foreach (string s in Instance.materialGroups[_materialGroup].shaderColors)
                        {
                            return ExtensionMethods.HSBLerp(_p.colors00[_materialGroup], _p.colors01[_materialGroup], (_f - 0.25f) * 4);
                        }
                    }
                }
                else if (_f < 0.75f)
                {
                    if (!Instance.useHSBLerp)
                    {
                        foreach (string s in Instance.materialGroups[_materialGroup].shaderColors)
                        {
                            return Color.Lerp(_p.colors01[_materialGroup], _p.colors02[_materialGroup], (_f - 0.5f) * 4);
                        }
                    }
                    else
                    {
                        foreach (string s in Instance.materialGroups[_materialGroup].shaderColors)
                        {
                            return ExtensionMethods.HSBLerp(_p.colors01[_materialGroup], _p.colors02[_materialGroup], (_f - 0.5f) * 4);
                        }
                    }
                }
                else
                {
                    if (!Instance.useHSBLerp)
                    {
                        foreach (string s in Instance.materialGroups[_materialGroup].shaderColors)
                        {
                            return Color.Lerp(_p.colors02[_materialGroup], _p.colors01[_materialGroup], (_f - 0.75f) * 4);
                        }
                    }
                    else
                    {
                        foreach (string s in Instance.materialGroups[_materialGroup].shaderColors)
                        {
                            return ExtensionMethods.HSBLerp(_p.colors02[_materialGroup], _p.colors01[_materialGroup], (_f - 0.75f) * 4);
                        }
                    }
                }
            }
        }
        return Color.white;
    }
    /// <summary>
    /// Checks every menu tile against all three store IDs and selects each match with variant index
    /// 0, 1 or 2; the loop does not stop at the first match.
    /// </summary>
    public void SetActiveColorByID(string _id)
    {
        foreach (ColorPaletteUIObject p in PaletteSelectMenu.Instance.colorTitles)
        {
            if (p.colorPalette.colorStoreID00 == _id)
            {
                SelectColor(p, 0);
            }
            if (p.colorPalette.colorStoreID01 == _id)
            {
                SelectColor(p, 1);
            }
            if (p.colorPalette.colorStoreID02 == _id)
            {
                SelectColor(p, 2);
            }
        }
    }
    /// <summary>
    /// The tile shows the variant and makes it current through SetCurrentColors.
    /// </summary>
    public void SelectColor(ColorPaletteUIObject _p, int _index)
    {
        _p.SetCurrentColor(_index);
    }
}
