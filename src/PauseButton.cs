/*
 * Runs the in-game pause overlay and its settings buttons. PauseButtonPressed shows the overlay,
 * the top main menu animation and the settings buttons, then stops time, enables the audio lowpass
 * and sets IsPaused. Unpause undoes each of those steps. Play and Stop only show or hide the pause
 * button itself.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Jallara.Utilities;


public class PauseButton : SingletonBehaviour<PauseButton>
{
    public AnimatedUI pauseButtonAnimation;
    public AnimatedUI buttonAnimation;
    public CanvasGroup backgroundGroup;
    public AnimatedUIScale pauseAnimation;
    public GameObject unpauseButton;
    public Color onColor;
    public Color offColor;
    public Image bloomImage;
    public Image lineOnBallImage;
    public Image invertControlImage;
    public Image resetTutorialsImage;
    public Image socialImage;
    public Image restorePurchasesButtonImage;
    public Image muteSoundImage;
    public Image muteMusicImage;

    /// <summary>
    /// Static, so IsPaused reads without the instance; only PauseButtonPressed and Unpause change
    /// it.
    /// </summary>
    static bool isPaused = false;
    public static bool IsPaused
    {
        get
        {
            return isPaused;
        }
    }

    public static void Play()
    {
        PauseButton.Instance.pauseButtonAnimation.AnimateIn();
    }

    public static void Stop()
    {
        PauseButton.Instance.pauseButtonAnimation.AnimateOut();
    }

    void Awake()
    {
        // The overlay starts hidden and transparent, matching the unpaused state.
        backgroundGroup.gameObject.SetActive(false);
        backgroundGroup.alpha = 0;
        unpauseButton.SetActive(false);
    }

    /// <summary>
    /// Hides the pause button and unpauses with no button sound.
    /// </summary>
    public static void Reset()
    {
        Stop();
        Unpause(BUTTON_SOUND.none);
    }

    public void UnpauseButtonPresed()
    {
        Unpause(BUTTON_SOUND.backward);
    }
    static void Unpause(BUTTON_SOUND _sound)
    {
        GameManager.ButtonPressed(_sound);

        // MainMenu's top animation is shown by PauseButtonPressed as part of the overlay, so it is
        // hidden here too.
        MainMenu.Instance.mainMenuAnimationTop.AnimateOut();
        PauseButton.Instance.buttonAnimation.AnimateOut();

        PauseButton.Instance.backgroundGroup.gameObject.SetActive(false);
        PauseButton.Instance.backgroundGroup.alpha = 0f;

        PauseButton.Instance.unpauseButton.SetActive(false);

        TimeManager.StartTime();
        AudioManager.DisableLowpass();
        isPaused = false;
    }

    public void PauseButtonPressed()
    {
        GameManager.ButtonPressed(BUTTON_SOUND.forward);

        // Mute icons are recoloured from the saved settings before the overlay appears.
        SetColor(muteMusicImage, GameSettingsManager.MusicMuted);
        SetColor(muteSoundImage, GameSettingsManager.SoundMuted);

        AudioManager.EnableLowpass();
        MainMenu.Instance.mainMenuAnimationTop.AnimateIn();
        PauseButton.Instance.buttonAnimation.AnimateIn();
        backgroundGroup.gameObject.SetActive(true);
        unpauseButton.SetActive(true);
        backgroundGroup.alpha = 1f;

        TimeManager.StopTime();
        isPaused = true;

    }
    void UpdateDebugSaveText()
    {
        // Builds one line per unlock entry from its name, its unlocked field and the state
        // UnlockManager reports for its store ID.
        string str = "--Save Debug--\n";
        foreach (KeyValuePair<string, UnlockData> kvp in UnlockManager.UnlockDictionary)
        {
            str += kvp.Value.name + " " + kvp.Value.unlocked + " " + UnlockManager.GetUnlockState(kvp.Value.storeID) + "\n";
        }
    }


    /// <summary>
    /// Each toggle below flips one saved setting once CanPressButton allows the press.
    /// </summary>
    public void BloomButton()
    {
        if (!GameManager.CanPressButton())
        {
            return;
        }

        GameManager.ButtonPressed(BUTTON_SOUND.forward);

        GameSettingsManager.Bloom = !GameSettingsManager.Bloom;
    }

    public void LineOnBallButton()
    {
        if (!GameManager.CanPressButton())
        {
            return;
        }

        GameManager.ButtonPressed(BUTTON_SOUND.forward);

        GameSettingsManager.LineOnBall = !GameSettingsManager.LineOnBall;
    }

    public void InvertControlButton()
    {
        if (!GameManager.CanPressButton())
        {
            return;
        }

        GameManager.ButtonPressed(BUTTON_SOUND.forward);

        GameSettingsManager.InvertControl = !GameSettingsManager.InvertControl;
    }

    public void ResetTutorials()
    {
        if (!GameManager.CanPressButton())
        {
            return;
        }

        GameManager.ButtonPressed(BUTTON_SOUND.forward);

        GameSettingsManager.TutorialsDone = false;
    }

    public void RestorePurchasesButton()
    {
        if (!GameManager.CanPressButton())
        {
            return;
        }

        GameManager.ButtonPressed(BUTTON_SOUND.forward);

        IAPManager.RestorePurchases();
    }

    public void ResetAppButton()
    {
        if (!GameManager.CanPressButton())
        {
            return;
        }

        GameManager.ButtonPressed(BUTTON_SOUND.forward);

        MainMenu.GoToResetScene();
    }

    public void LoginButton()
    {
        if (!GameManager.CanPressButton())
        {
            return;
        }

        GameManager.ButtonPressed(BUTTON_SOUND.forward);

        SocialManager.Login();
    }

    public void ResetPregress()
    {
        if (!GameManager.CanPressButton())
        {
            return;
        }

        GameManager.ButtonPressed(BUTTON_SOUND.forward);

        // Clears progress through GameManager, then leaves through the reset scene.
        Debug.Log("ResetPregress");
        GameManager.ResetPregress();
        MainMenu.GoToResetScene();
    }
    public void MuteSoundButton()
    {
        if (!GameManager.CanPressButton())
        {
            return;
        }

        // The sound plays before the flip: forward when about to mute and backward when about to
        // unmute. The icon and AudioManager then follow the new value.
        if (!GameSettingsManager.SoundMuted)
        {
            GameManager.ButtonPressed(BUTTON_SOUND.forward);
        }
        else
        {
            GameManager.ButtonPressed(BUTTON_SOUND.backward);
        }

        GameSettingsManager.SoundMuted = !GameSettingsManager.SoundMuted;
        SetColor(muteSoundImage, GameSettingsManager.SoundMuted);
        AudioManager.MuteSound(GameSettingsManager.SoundMuted);
    }
    public void MuteMusicButton()
    {
        if (!GameManager.CanPressButton())
        {
            return;
        }

        // Same order as MuteSoundButton, applied to music.
        if (!GameSettingsManager.MusicMuted)
        {
            GameManager.ButtonPressed(BUTTON_SOUND.forward);
        }
        else
        {
            GameManager.ButtonPressed(BUTTON_SOUND.backward);
        }

        GameSettingsManager.MusicMuted = !GameSettingsManager.MusicMuted;
        SetColor(muteMusicImage, GameSettingsManager.MusicMuted);
        AudioManager.MuteMusic(GameSettingsManager.MusicMuted);
    }

    private void SetColor(Image _image, bool _on)
    {
        // onColor marks a true setting, which for the mute icons means muted.
        if (_on)
        {
            _image.color = onColor;
        }
        else
        {
            _image.color = offColor;
        }
    }
}
