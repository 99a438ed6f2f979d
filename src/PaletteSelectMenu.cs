/*
 * Shows one entry per colour palette on a horizontal strip that the player drags or steps through.
 * It saves the chosen palette and sub-option to GameSettingsManager. Drags and arrows move
 * targetPointOnColor, and currentPointOnColorLine eases toward it each fixed step, setting the
 * entry positions and the selection. MenuIn opens the menu, iSetup enables input after half a
 * second, and BackButton leaves through MainMenu's reset scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Jallara.Utilities;

public class PaletteSelectMenu : SingletonBehaviour<PaletteSelectMenu>
{
    public Button leftButton;
    public Button rightButton;
    public AnimatedUI colorTitleStuff;
    public AnimatedUI topButtons;
    public Transform colorTitleParrent;

    public ColorPaletteUIObject colorTitlePrefab;
    public List<ColorPaletteUIObject> colorTitles = new List<ColorPaletteUIObject>();

    public float colorOffset = 6f;
    public CanvasGroup rayBlocker;

    /// <summary>
    /// Index in colorTitles of the entry marked selected; UpdateColorInput keeps it equal to
    /// currentPointOnColorLine rounded.
    /// </summary>
    [SerializeField]
    int selectedColorIndex;

    /// <summary>
    /// Fractional strip position: a value equal to an entry's index centres that entry.
    /// </summary>
    [SerializeField]
    float currentPointOnColorLine;
    float targetPointOnColor;

    /// <summary>
    /// Gates input in Update and FixedUpdate; it is set true by iSetup and false by BackButton or
    /// iBack.
    /// </summary>
    bool menuActive = false;

    bool animating;
    bool mouseDown;

    public GameObject titleScreenMark;

    public ColorPaletteUIObject GetCurrentColorObject()
    {
        return colorTitles[selectedColorIndex];
    }

    public static void Reset()
    {
        PaletteSelectMenu.Instance.rayBlocker.gameObject.SetActive(false);
    }

    void Awake()
    {
        rayBlocker.gameObject.SetActive(false);
        leftButton.gameObject.SetActive(false);
        rightButton.gameObject.SetActive(false);

        SetUpColors();
    }

    /// <summary>
    /// Waits three frames, unlocks the three classic palettes, then waits half a second and
    /// refreshes unlock state. Only after that does it reapply the saved palette and option through
    /// ResetColors.
    /// </summary>
    IEnumerator Start()
    {
        yield return null;
        yield return null;
        yield return null;
        UnlockManager.Unlock("classic.day", true, true);
        UnlockManager.Unlock("classic.dusk", true, true);
        UnlockManager.Unlock("classic.night", true, true);

        yield return new WaitForSeconds(0.5f);
        PaletteSelectMenu.RefreshUnlocks();
        yield return null;
        ResetColors();
        // The target, the current point and the selection begin at the saved index, so the menu
        // opens on it with no slide.
        targetPointOnColor = GameSettingsManager.ColorPaletteIndex;
        currentPointOnColorLine = targetPointOnColor;
        selectedColorIndex = GameSettingsManager.ColorPaletteIndex;
    }

    /// <summary>
    /// Blocks rays and player input, starts the enter animations and marks the saved entry
    /// selected. Dragging and the arrows stay off until iSetup finishes.
    /// </summary>
    public void MenuIn()
    {
        titleScreenMark.SetActive(false);
        rayBlocker.gameObject.SetActive(true);
        PlayerInput.SetInputActive(false);

        colorTitleStuff.AnimateIn();
        topButtons.AnimateIn();
        StartCoroutine(iSetup());

        UpdateColorMetaData();

        colorTitles[selectedColorIndex].IsSelected = true;

    }

    IEnumerator iSetup()
    {
        if (animating) yield break;


        animating = true;

        yield return new WaitForSeconds(0.5f);

        // Time of day slows to 0.015 while the menu is open; BackButton restores it to 1.
        TimeOfDayManager.SetTimeScale(0.015f);

        leftButton.gameObject.SetActive(true);
        rightButton.gameObject.SetActive(true);
        menuActive = true;
        animating = false;


    }

    bool metaUpdated = false;
    /// <summary>
    /// Fills prices once. While IAPManager.Controller is null the flag stays false, so a later
    /// MenuIn tries again. Each entry takes the price of the product matching its colorStoreID00;
    /// entries with no match keep their text.
    /// </summary>
    void UpdateColorMetaData()
    {
        if (metaUpdated)
            return;

        if (IAPManager.Controller == null)
            return;

        metaUpdated = true;
        foreach (ColorPaletteUIObject colorChoice in colorTitles)
        {
            UnityEngine.Purchasing.Product selectedProduct = IAPManager.Controller.products.WithID(colorChoice.colorPalette.colorStoreID00);
            if (selectedProduct != null)
                colorChoice.UpdateMetaData(selectedProduct.metadata.localizedPriceString);
        }
    }


    /// <summary>
    /// Clears every entry's colour selection, then saves the palette index and the option as an
    /// int.
    /// </summary>
    public static void ColorSelected(int _paletteIndex, COLOR_OPTION _option)
    {
        foreach (ColorPaletteUIObject color in PaletteSelectMenu.Instance.colorTitles)
        {
            color.DeselectColor();
        }
        GameSettingsManager.ColorPaletteIndex = _paletteIndex;
        GameSettingsManager.SubColorPaletteIndex = (int)_option;
    }

    /// <summary>
    /// Restores time of day, hides the arrows and reapplies the saved option, then hands the
    /// transition to MainMenu.GoToResetScene.
    /// </summary>
    public void BackButton()
    {
        Debug.Log("-----Palette Select Menu Back Button-----");
        TimeOfDayManager.SetTimeScale(1);

        leftButton.gameObject.SetActive(false);
        rightButton.gameObject.SetActive(false);
        GameManager.ButtonPressed(BUTTON_SOUND.backward);
        ResetColors();
        colorTitleStuff.AnimateOut();
        topButtons.AnimateOut();
        menuActive = false;
        MainMenu.GoToResetScene();
    }

    /// <summary>
    /// After about half a second, clears menuActive, removes the ray blocker and gives input back
    /// to the player.
    /// </summary>
    IEnumerator iBack()
    {
        if (animating) yield break;

        animating = true;
        float t = 0f;
        while(t < 0.5f)
        {
            t += Time.deltaTime;
            yield return null;
        }

        yield return null;

        menuActive = false;
        animating = false;
        rayBlocker.gameObject.SetActive(false);
        PlayerInput.SetInputActive(true);
    }

    /// <summary>
    /// Adds entries in palette order, so an entry's list index equals the palette index passed to
    /// SetUp.
    /// </summary>
    void SetUpColors()
    {
        for (int i = 0; i < ColorPaletteManager.Instance.palettes.Count; i++)
        {
            ColorPaletteUIObject colorObj = Instantiate(colorTitlePrefab);
            colorObj.transform.SetParent(colorTitleParrent, false);
            colorObj.SetUp(i);
            colorTitles.Add(colorObj);
            UpdateColorPosition(i, 0);
        }
    }

    /// <summary>
    /// Presses the option button that matches the saved sub-option on the saved palette's entry. A
    /// saved day option on a palette without a day/night cycle uses OneButton. None and unknown
    /// values fall back to DayButton.
    /// </summary>
    void ResetColors()
    {
        int colorIndex = GameSettingsManager.ColorPaletteIndex;
        COLOR_OPTION colorOption = (COLOR_OPTION)GameSettingsManager.SubColorPaletteIndex;
        ColorPaletteUIObject colorObject = colorTitles[colorIndex];
        switch (colorOption)
        {
            case COLOR_OPTION.none:
                colorObject.DayButton(true);
                break;
            case COLOR_OPTION.day:
                if (colorObject.colorPalette.hasDayNightCycle)
                {
                    colorObject.DayButton(true);
                }
                else
                {
                    colorObject.OneButton(true);
                }
                break;
            case COLOR_OPTION.dusk:
                colorObject.DuskButton(true);
                break;
            case COLOR_OPTION.night:
                colorObject.NightButton(true);
                break;
            case COLOR_OPTION.day_night_cycle:
                colorObject.DayNightCycleButton(true);
                break;
            default:
                colorObject.DayButton(true);
                break;
        }

    }

    /// <summary>
    /// Records whether pointer 0 is held, only while the menu is active, so UpdateColorInput can
    /// choose between dragging and snapping.
    /// </summary>
    public void Update()
    {
        if (!menuActive)
        {
            return;
        }

        if (InputW.Instance.GetInputDown(0))
        {
            mouseDown = true;
        }
        if (InputW.Instance.GetInputUp(0))
        {
            mouseDown = false;
        }

    }

    void FixedUpdate()
    {
        // Positions update before the active check, so they also follow point changes made by
        // Start or ResetPalette while the menu is closed.
        for (int i = 0; i < colorTitles.Count; i++)
        {
            UpdateColorPosition(i, currentPointOnColorLine);
        }

        if (!menuActive)
        {
            return;
        }



        float inputDelta = InputW.Instance.GetInputDelta(0).x * 0.003f;

        UpdateColorInput(inputDelta);
    }



    /// <summary>
    /// Steps one entry. This takes effect only while the menu is active, when UpdateColorInput
    /// clamps the target and snaps it.
    /// </summary>
    public void MoveColorUIRight()
    {
        GameManager.ButtonPressed(BUTTON_SOUND.forward);
        PaletteSelectMenu.Instance.targetPointOnColor += 1;
    }

    public void MoveColorUILeft()
    {
        GameManager.ButtonPressed(BUTTON_SOUND.backward);
        PaletteSelectMenu.Instance.targetPointOnColor -= 1;
    }

    /// <summary>
    /// Places an entry at x = (index - point) * colorOffset. With colorOffset 6 and point 1.5,
    /// entry 2 lands at -(9 - 1) + 12 - 1 = 3.
    /// </summary>
    void UpdateColorPosition(int _index, float _point)
    {
        colorTitles[_index].transform.localPosition = new Vector3(-(_point * colorOffset - 1f) + _index * colorOffset - 1f, 0, 0);
    }
    /// <summary>
    /// Dragging moves the target against the pointer. On release the target eases toward
    /// (int)(target + 0.5), so 2.4 heads to 2 and 2.6 to 3. The target is then clamped to 0..Count
    /// - 1, the current point eases toward it, and the selection is the current point rounded the
    /// same way.
    /// </summary>
    void UpdateColorInput(float _delta)
    {
        if (mouseDown)
        {
            targetPointOnColor -= _delta * 0.6f;
        }
        if (!mouseDown)
        {
            targetPointOnColor = Mathf.Lerp(targetPointOnColor, (int)(targetPointOnColor + 0.5f), Time.deltaTime * 4f);
        }

        if (targetPointOnColor < 0)
        {
            targetPointOnColor = 0;
        }
        if (targetPointOnColor > colorTitles.Count - 1)
        {
            targetPointOnColor = colorTitles.Count - 1;

        }
        currentPointOnColorLine = Mathf.Lerp(currentPointOnColorLine, targetPointOnColor, Time.deltaTime * 10f);

        int index = (int)(currentPointOnColorLine + 0.5f);
        // On a change, the two entries swap their selected flags and the palette lerps from old to
        // new. selectedColorIndex is overwritten last because the lerp still reads the old entry.
        if (index != selectedColorIndex)
        {
            colorTitles[selectedColorIndex].IsSelected = false;
            colorTitles[index].IsSelected = true;
            ColorPaletteManager.CurrentColors = colorTitles[index].GetCurrentColor();
            ColorPaletteManager.SetCurrentColorLerp(colorTitles[selectedColorIndex], colorTitles[index]);

            selectedColorIndex = index;
        }

    }


    /// <summary>
    /// Forwards the unlock to every entry whose three store IDs include the key; more than one
    /// entry can match.
    /// </summary>
    public static void SetUnlock(string _key, bool _value)
    {
        foreach (ColorPaletteUIObject colorObj in PaletteSelectMenu.Instance.colorTitles)
        {
            if (colorObj.colorPalette.colorStoreID00 == _key
                 || colorObj.colorPalette.colorStoreID01 == _key
                 || colorObj.colorPalette.colorStoreID02 == _key)
            {
                colorObj.SetUnlock(_key, _value);

            }
        }
    }

    /// <summary>
    /// Reloads unlock state from UnlockManager; the second and third store IDs are read only for
    /// palettes with a day/night cycle.
    /// </summary>
    public static void RefreshUnlocks()
    {
        foreach (ColorPaletteUIObject colorObj in PaletteSelectMenu.Instance.colorTitles)
        {
            colorObj.SetUnlock(colorObj.colorPalette.colorStoreID00, UnlockManager.GetUnlockState(colorObj.colorPalette.colorStoreID00));
            if (colorObj.colorPalette.hasDayNightCycle)
            {
                colorObj.SetUnlock(colorObj.colorPalette.colorStoreID01, UnlockManager.GetUnlockState(colorObj.colorPalette.colorStoreID01));
                colorObj.SetUnlock(colorObj.colorPalette.colorStoreID02, UnlockManager.GetUnlockState(colorObj.colorPalette.colorStoreID02));
            }
        }
    }

    /// <summary>
    /// Jumps to the first palette without sliding, since target and current point are set together,
    /// and picks its day/night cycle option.
    /// </summary>
    public static void ResetPalette()
    {


        PaletteSelectMenu.Instance.selectedColorIndex = 0;


        PaletteSelectMenu.Instance.targetPointOnColor = 0;
        PaletteSelectMenu.Instance.currentPointOnColorLine = 0;
        PaletteSelectMenu.Instance.GetCurrentColorObject().DayNightCycleButton(true);

    }

}
