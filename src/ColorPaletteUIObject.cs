/*
 * Drives one palette card in the palette select menu, and SetUp must run before anything else
 * because it makes the per-card materials and sets colorPalette, which every other method reads.
 * SetUp registers the palette's store IDs with UnlockManager, using index 0, 1 and 2 for day, dusk
 * and night, or only 0 for a single-color palette. Option buttons check the unlock state and then
 * either call SetCurrentColor or post a purchase notification. SetCurrentColor reports the choice
 * to PaletteSelectMenu, ColorPaletteManager and TimeOfDayManager and turns on a select marker. The
 * active state of those markers is the selection that GetCurrentColor, DayNightEnabled and
 * ColorPaletteSlected read back, and SetUnlock swaps the lock icons when an unlock changes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Jallara.Utilities;

public class ColorPaletteUIObject : MonoBehaviour
{
    /// <summary>
    /// Index into ColorPaletteManager.Instance.palettes, set by SetUp and passed to
    /// PaletteSelectMenu.ColorSelected on every selection.
    /// </summary>
    [HideInInspector] public int colorPaletteIndex = 0;
    public Text titleText;

    public Button dayImage;
    public Button duskImage;
    public Button nightImage;
    public Button dayNightCycleImage;
    public Button oneImage;

    public GameObject unlockIconDay00;
    public GameObject unlockIconDay01;
    public GameObject unlockIconDusk00;
    public GameObject unlockIconDusk01;
    public GameObject unlockIconNight00;
    public GameObject unlockIconNight01;
    public GameObject unlockIconOne;
    public GameObject iconDay00;
    public GameObject iconDay01;
    public GameObject iconDusk00;
    public GameObject iconDusk01;
    public GameObject iconNight00;
    public GameObject iconNight01;
    public GameObject iconOne;

    public GameObject daySelectObject;
    public GameObject duskSelectObject;
    public GameObject nightSelectObject;
    public GameObject dayNightCycleSelectObject;
    public GameObject oneSelectObject;

    public GameObject dayObject;
    public GameObject duskObject;
    public GameObject nightObject;
    public GameObject dayNightCycleObject;
    public GameObject oneObject;

    public Image dayNightImage;
    /// <summary>
    /// Per-card copy of dayNightImage's material made in SetUp, so the SetColor calls recolor only
    /// this card and not other images sharing the source material.
    /// </summary>
    Material dayNightMat;
    public Image oneImageMat;
    Material oneMat;
    public Slider timeOfDaySlider;
    /// <summary>
    /// Copied into the slider in SetUp and used as the sample point when SetSliderColors asks for
    /// time-of-day colors.
    /// </summary>
    public float timeOfDayValue;
    public Image sliderBackgroundImage1;
    public Image sliderBackgroundImage2;
    public Image sliderHandleImage;
    public Image leftButton;
    public Image rightButton;

    /// <summary>
    /// Holds the last non-empty price from UpdateMetaData and stays null until one arrives; it is
    /// passed into every purchase notification.
    /// </summary>
    string price;
    /// <summary>
    /// Localized title kept by UpdateMetaData and used as the purchase label only by OneButton.
    /// </summary>
    string colorNamePrefix;

    /// <summary>
    /// Enlarges the chosen option by 10% in x and y; DeselectColor puts it back to Vector3.one.
    /// </summary>
    Vector3 selectedScale = new Vector3(1.1f, 1.1f, 1f);
    bool isSelected = false;
    public bool IsSelected
    {
        get { return isSelected; }
        set { isSelected = value; }
    }

    public Palette colorPalette;


    public void SetUp(int _index) // Called from char Select
    {
        // The materials must be copied before the SetColor calls further down, or those calls
        // would write into the shared source material.
        dayNightMat = new Material(dayNightImage.material);
        dayNightImage.material = dayNightMat;
        oneMat = new Material(oneImageMat.material);
        oneImageMat.material = oneMat;

        colorPaletteIndex = _index;
        colorPalette = ColorPaletteManager.Instance.palettes[colorPaletteIndex];
        titleText.text = LocalizationManager.GetLocalizedValue(colorPalette.localizationKey);
        // Attaches a LocalizedText component carrying the same key as the title just set.
        titleText.gameObject.AddComponent<LocalizedText>().key = colorPalette.localizationKey;

        timeOfDaySlider.value = timeOfDayValue;
        // The first palette hides its left arrow and the last palette hides its right arrow,
        // because LeftButton and RightButton move through the palette list.
        if (_index == 0)
        {
            leftButton.gameObject.SetActive(false);
        }
        else if (_index == ColorPaletteManager.Instance.palettes.Count - 1)
        {
            rightButton.gameObject.SetActive(false);
        }


        // Day/night palettes use element 0 of each color list for the three swatches and element 9
        // for the gradient, so each list needs at least ten colors.
        if (colorPalette.hasDayNightCycle)
        {
            dayImage.image.color = colorPalette.colors00[0];
            duskImage.image.color = colorPalette.colors01[0];
            nightImage.image.color = colorPalette.colors02[0];

            dayNightMat.SetColor("_ColorTop", colorPalette.colors00[9]);
            dayNightMat.SetColor("_ColorMid", colorPalette.colors01[9]);
            dayNightMat.SetColor("_ColorBot", colorPalette.colors02[9]);

            // The indexes 0, 1 and 2 stored here are what SetUnlock switches on to choose which
            // lock icons to change.
            UnlockManager.AddUnlock(colorPalette.colorStoreID00, new UnlockData(colorPalette.colorStoreID00, false, 0, colorPalette.name + " " + LocalizationManager.GetLocalizedValue("day"), UNLOCK_TYPE.color));
            UnlockManager.AddUnlock(colorPalette.colorStoreID01, new UnlockData(colorPalette.colorStoreID01, false, 1, colorPalette.name + " " + LocalizationManager.GetLocalizedValue("dusk"), UNLOCK_TYPE.color));
            UnlockManager.AddUnlock(colorPalette.colorStoreID02, new UnlockData(colorPalette.colorStoreID02, false, 2, colorPalette.name + " " + LocalizationManager.GetLocalizedValue("night"), UNLOCK_TYPE.color));

            SetSliderColors();
            oneObject.SetActive(false);
        }
        else
        {
            dayObject.SetActive(false);
            duskObject.SetActive(false);
            nightObject.SetActive(false);
            dayNightCycleObject.SetActive(false);
            timeOfDaySlider.gameObject.SetActive(false);

            // A single-color palette has one unlock under colorStoreID00 with index 0, and its
            // gradient samples colors00 at elements 1, 5 and 9.
            UnlockManager.AddUnlock(colorPalette.colorStoreID00, new UnlockData(colorPalette.colorStoreID00, false, 0, colorPalette.name, UNLOCK_TYPE.color));

            oneObject.SetActive(true);
            oneMat.SetColor("_ColorTop", colorPalette.colors00[1]);
            oneMat.SetColor("_ColorMid", colorPalette.colors00[5]);
            oneMat.SetColor("_ColorBot", colorPalette.colors00[9]);
        }
    }

    /// <summary>
    /// Empty strings are ignored, so a failed lookup keeps the title and price already shown.
    /// </summary>
    public void UpdateMetaData(string _price) // Called from Store Manager
    {
        string _newTitle = LocalizationManager.GetLocalizedValue(colorPalette.localizationKey);
        if (_newTitle != string.Empty)
        {
            titleText.text = _newTitle;
            colorNamePrefix = _newTitle;
        }

        if (_price != string.Empty)
        {
            price = _price;
        }
    }

    /// <summary>
    /// Samples the color in slots 0, 1 and 2 at timeOfDayValue and paints the two slider background
    /// parts and the handle with them.
    /// </summary>
    void SetSliderColors()
    {
        Color _color = ColorPaletteManager.GetTimeOfDayColor (colorPalette, 0, timeOfDayValue);
        Color _color2 = ColorPaletteManager.GetTimeOfDayColor(colorPalette, 1, timeOfDayValue);
        Color _color3 = ColorPaletteManager.GetTimeOfDayColor(colorPalette, 2, timeOfDayValue);

        sliderBackgroundImage1.color = _color;
        sliderBackgroundImage2.color = _color2;
        sliderHandleImage.color = _color3;
    }

    /// <summary>
    /// Clears all five select markers and restores normal scale. oneObject is left alone because
    /// SetCurrentColor(-1) never scales it. Moving the cycle object to the last sibling makes it
    /// draw on top again.
    /// </summary>
    public void DeselectColor() // Called from Char Select
    {
        daySelectObject.SetActive(false);
        duskSelectObject.SetActive(false);
        nightSelectObject.SetActive(false);
        dayNightCycleSelectObject.SetActive(false);
        oneSelectObject.SetActive(false);

        dayObject.transform.localScale = Vector3.one;
        duskObject.transform.localScale = Vector3.one;
        nightObject.transform.localScale = Vector3.one;
        dayNightCycleObject.transform.localScale = Vector3.one;

        dayNightCycleObject.transform.SetAsLastSibling();
    }

    /// <summary>
    /// Pressing an option that is already selected does nothing unless _forceSelect is set. A
    /// locked option opens a purchase prompt labelled with the palette name plus "day", its store
    /// ID and the stored price.
    /// </summary>
    public void DayButton(bool _forceSelect = false) // Called from on Button Pressed
    {
        // activeInHierarchy is false whenever a parent is inactive, so a marker on a hidden card
        // counts as not selected.
        if (daySelectObject.activeInHierarchy && !_forceSelect)
            return;

        if (UnlockManager.GetUnlockState(colorPalette.colorStoreID00))
        {
            SetCurrentColor(0);
        }
        else
        {
            NotificationManager.AddMessage(new NotificationContent(MESSAGE_TYPE.purchase, LocalizationManager.GetLocalizedValue(colorPalette.localizationKey) + " " + LocalizationManager.GetLocalizedValue("day"), colorPalette.colorStoreID00, UNLOCK_TYPE.color, price));
        }
    }

    public void DuskButton(bool _forceSelect = false)
    {
        if (duskSelectObject.activeInHierarchy && !_forceSelect)
            return;

        if (UnlockManager.GetUnlockState(colorPalette.colorStoreID01))
        {
            SetCurrentColor(1);
        }
        else
        {
            NotificationManager.AddMessage(new NotificationContent(MESSAGE_TYPE.purchase, LocalizationManager.GetLocalizedValue(colorPalette.localizationKey) + " " + LocalizationManager.GetLocalizedValue("dusk"), colorPalette.colorStoreID01, UNLOCK_TYPE.color, price));
        }
    }

    public void NightButton(bool _forceSelect = false)
    {
        if (nightSelectObject.activeInHierarchy && !_forceSelect)
            return;

        if (UnlockManager.GetUnlockState(colorPalette.colorStoreID02))
        {
            SetCurrentColor(2);
        }
        else
        {
            NotificationManager.AddMessage(new NotificationContent(MESSAGE_TYPE.purchase, LocalizationManager.GetLocalizedValue(colorPalette.localizationKey) + " " + LocalizationManager.GetLocalizedValue("night"), colorPalette.colorStoreID02, UNLOCK_TYPE.color, price));
        }
    }
    
    /// <summary>
    /// The cycle option needs all three store IDs unlocked. Unlike the other options, it does not
    /// go through SetCurrentColor. It starts a color lerp from the menu's current color object to
    /// this card and turns the time-of-day cycle on.
    /// </summary>
    public void DayNightCycleButton(bool _forceSelect = false)
    {
        if (dayNightCycleSelectObject.activeInHierarchy && !_forceSelect)
            return;

        if (UnlockManager.GetUnlockState(colorPalette.colorStoreID00) && UnlockManager.GetUnlockState(colorPalette.colorStoreID01) && UnlockManager.GetUnlockState(colorPalette.colorStoreID02) )
        {
            PaletteSelectMenu.ColorSelected(colorPaletteIndex, COLOR_OPTION.day_night_cycle);
            ColorPaletteManager.SetCurrentColorLerp(PaletteSelectMenu.Instance.GetCurrentColorObject(), this);
            TimeOfDayManager.Instance.dayNightCycleEnabled = true;

            dayNightCycleSelectObject.SetActive(true);
            dayNightCycleObject.transform.localScale = selectedScale;
            dayNightCycleObject.transform.SetAsLastSibling();
        }
        else
        {
            NotificationManager.AddMessage(new NotificationContent(MESSAGE_TYPE.error, LocalizationManager.GetLocalizedValue("day_night_message")));
        }
    }

    /// <summary>
    /// Single-color palettes select through index -1, and the purchase label is colorNamePrefix
    /// rather than a freshly localized name.
    /// </summary>
    public void OneButton(bool _forceSelect = false)
    {
        Debug.Log("Button One Pressed");
        if (oneSelectObject.activeInHierarchy && !_forceSelect)
            return;

        if (UnlockManager.GetUnlockState(colorPalette.colorStoreID00))
        {
            SetCurrentColor(-1);
        }
        else
        {
            NotificationManager.AddMessage(new NotificationContent(MESSAGE_TYPE.purchase, colorNamePrefix, colorPalette.colorStoreID00, UNLOCK_TYPE.color, price));
        }
    }


    /// <summary>
    /// Unlocks the matching store ID before selecting it, because this path can also be reached
    /// from the notification manager. Each case turns the day/night cycle off. No case clears the
    /// other markers; only DeselectColor does that.
    /// </summary>
    public void SetCurrentColor(int _index) // called from Notification Manager
    {
        switch(_index)
        {
            // The single-color option reports itself as COLOR_OPTION.day and uses the colors00
            // set, but it shows its own marker and is not scaled.
            case -1:
                UnlockManager.Unlock(colorPalette.colorStoreID00, true, false);
                PaletteSelectMenu.ColorSelected(colorPaletteIndex, COLOR_OPTION.day);

                ColorPaletteManager.Instance.SetCurrentColors(colorPalette, 0);
                TimeOfDayManager.Instance.dayNightCycleEnabled = false;

                oneSelectObject.SetActive(true);
                oneObject.transform.SetAsLastSibling();

                break;

            case 0:
                UnlockManager.Unlock(colorPalette.colorStoreID00, true, false);
                PaletteSelectMenu.ColorSelected(colorPaletteIndex, COLOR_OPTION.day);

                ColorPaletteManager.Instance.SetCurrentColors(colorPalette, 0);
                TimeOfDayManager.Instance.dayNightCycleEnabled = false;

                daySelectObject.SetActive(true);
                dayObject.transform.localScale = selectedScale;
                dayObject.transform.SetAsLastSibling();

                break;

            case 1:
                UnlockManager.Unlock(colorPalette.colorStoreID01, true, false);
                PaletteSelectMenu.ColorSelected(colorPaletteIndex, COLOR_OPTION.dusk);

                ColorPaletteManager.Instance.SetCurrentColors(colorPalette, 1);
                TimeOfDayManager.Instance.dayNightCycleEnabled = false;

                duskSelectObject.SetActive(true);
                duskObject.transform.localScale = selectedScale;
                duskObject.transform.SetAsLastSibling();

                break;

            case 2:
                UnlockManager.Unlock(colorPalette.colorStoreID02, true, false);
                PaletteSelectMenu.ColorSelected(colorPaletteIndex, COLOR_OPTION.night);

                ColorPaletteManager.Instance.SetCurrentColors(colorPalette, 2);
                TimeOfDayManager.Instance.dayNightCycleEnabled = false;

                nightSelectObject.SetActive(true);
                nightObject.transform.localScale = selectedScale;
                nightObject.transform.SetAsLastSibling();

                break;

            // Any index outside -1 to 2 only logs, and the current selection is left unchanged.
            default:
                Debug.Log("SetCurrentColor : " + _index + " is not a valid color index");
                break;
        }      
    }

    public void LeftButton()
    {
        PaletteSelectMenu.Instance.MoveColorUILeft();
    }

    public void RightButton()
    {
        PaletteSelectMenu.Instance.MoveColorUIRight();
    }

    /// <summary>
    /// Falls back to colors00 whenever no day, dusk or night marker is on, which covers the cycle
    /// and single-color selections as well as no selection.
    /// </summary>
    public List<Color> GetCurrentColor() // called from Char Select
    {
        if (daySelectObject.activeInHierarchy)
            return colorPalette.colors00;
        else if (duskSelectObject.activeInHierarchy)
            return colorPalette.colors01;
        else if (nightSelectObject.activeInHierarchy)
            return colorPalette.colors02;
        else
            return colorPalette.colors00;
    }

    /// <summary>
    /// If any marker is on, only the cycle marker counts. With nothing selected, the answer is
    /// whether the palette supports the cycle at all.
    /// </summary>
    public bool DayNightEnabled()
    {
        if (ColorPaletteSlected())
        {
            return dayNightCycleSelectObject.activeInHierarchy;
        }
        return colorPalette.hasDayNightCycle;
    }

    public bool ColorPaletteSlected()
    {
        return daySelectObject.activeInHierarchy || duskSelectObject.activeInHierarchy || nightSelectObject.activeInHierarchy || dayNightCycleSelectObject.activeInHierarchy || oneSelectObject.activeInHierarchy;
    }

    /// <summary>
    /// Keeps the card's lock icons in step with an unlock change for a key that UnlockManager
    /// already knows. Unknown keys are only logged.
    /// </summary>
    public void SetUnlock(string _key, bool _value) // called from Unlock Manager when Unlock found in char select
    {
        if (UnlockManager.HasKey(_key))
        {
            // Records whether at least one "00" lock icon was showing before this update. The
            // unlocked message further down then fires only when this call hides the last one, and
            // it does not repeat if all three were already hidden.
            bool _hidePeek = true;
            if (unlockIconDay00.activeInHierarchy == false && unlockIconDusk00.activeInHierarchy == false && unlockIconNight00.activeInHierarchy == false)
                _hidePeek = false;

            UnlockData _data = UnlockManager.GetUnlockData(_key);
            // Rewrites the stored entry with the new state, keeping its store ID, index and name.
            UnlockManager.UpdateUnlockData(_key, new UnlockData(_data.storeID, _value, _data.index, _data.name, UNLOCK_TYPE.color));
            
            switch (_data.index)
            {
                case 0:
                    if (colorPalette.hasDayNightCycle)
                    {
                        unlockIconDay00.SetActive(!_value);
                        unlockIconDay01.SetActive(!_value);

                        iconDay00.SetActive(_value);
                    }
                    else
                    {
                        unlockIconOne.SetActive(!_value);
                        iconOne.SetActive(_value);
                    }
                    break;
                case 1:
                    unlockIconDusk00.SetActive(!_value);
                    unlockIconDusk01.SetActive(!_value);

                    iconDusk00.SetActive(_value);
                    break;
                case 2:
                    unlockIconNight00.SetActive(!_value);
                    unlockIconNight01.SetActive(!_value);

                    iconNight00.SetActive(_value);
                    break;
            }

            // The "01" night icon shows only when none of the three "01" lock icons is still
            // active.
            if (unlockIconDay01.activeInHierarchy == false && unlockIconDusk01.activeInHierarchy == false && unlockIconNight01.activeInHierarchy == false)
            {
                iconNight01.SetActive(true);
            }
            else
            {
                iconNight01.SetActive(false);
            }

            // Example: dusk and night already unlocked and day still locked gives _hidePeek true;
            // unlocking day then hides all three, so the message is posted once.
            if (unlockIconDay00.activeInHierarchy == false && unlockIconDusk00.activeInHierarchy == false && unlockIconNight00.activeInHierarchy == false && _hidePeek)
            {
                NotificationManager.AddMessage(new NotificationContent(MESSAGE_TYPE.error, colorPalette.name + " " + LocalizationManager.GetLocalizedValue("day_night_unlocked")));
            }
        }
        else
        {
            Debug.Log("Missing Unlock Key: " + _key);
        }
    }

}
