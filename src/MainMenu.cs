/*
 * Runs the front-end menu flow as a singleton. Static entry points forward to MainMenu.Instance,
 * and coroutines run the screen changes. Each scene change hides the score, the coins and the
 * death menu, then fades a full-screen background material to opaque and calls GameManager to
 * switch. The select screens then fade back out before their menu animates in. The background
 * alpha is the state all of these transitions share, and one full-screen button sends taps to
 * play, reset or the death menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Jallara.Utilities;

public class MainMenu : SingletonBehaviour<MainMenu>
{
    public AnimatedUI titleAnimation;
    public Image backgroundObject;

    public Button playBackgroundButton;
    public AnimatedUI mainMenuAnimationTop;
    public AnimatedUI mainMenuAnimationBottom;

    public DeathMenu deathMenu;
    public RetryMenu retryMenu;
    public ChallengeMenu challengeMenu;

    public BallSelectMenu ballSelectMenu;
    public PaletteSelectMenu paletteSelectMenu;

    Material backgroundMat;
    /// <summary>
    /// Caches backgroundObject's material on first access and starts it at alpha 1. The nested
    /// BackgroundMat read only returns the cached field, because that field is already set.
    /// </summary>
    Material BackgroundMat
    {
        get
        {
            if (backgroundMat == null)
            {
                backgroundMat = backgroundObject.material;
                BackgroundMat.SetFloat("_Alpha", 1f);
            }
            return backgroundMat;

        }
    }

    /// <summary>
    /// Leaves the background alpha at 1 on quit, the same value it gets on first access.
    /// </summary>
    void OnApplicationQuit()
    {
        BackgroundMat.SetFloat("_Alpha", 1f);
    }
    /// <summary>
    /// The background button starts enabled, so the first tap on the title screen reaches
    /// PlayBackgroundButton.
    /// </summary>
    void Awake()
    {
        playBackgroundButton.gameObject.SetActive(true);
    }

    public static void TitleIn()
    {
        MainMenu.Instance.titleAnimation.AnimateIn();
        MainMenu.Instance.mainMenuAnimationTop.AnimateIn();
        MainMenu.Instance.mainMenuAnimationBottom.AnimateIn();
        MainMenu.Instance.playBackgroundButton.gameObject.SetActive(true);

    }

    /// <summary>
    /// Hides the title UI and starts the game. It also turns off the background button so later
    /// taps no longer route through the menu.
    /// </summary>
    void Play()
    {

        titleAnimation.AnimateOut();
        mainMenuAnimationTop.AnimateOut();
        mainMenuAnimationBottom.AnimateOut();
        GameManager.StartPlaying();

        MainMenu.Instance.playBackgroundButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Static so other menus can call it; the coroutine has to be started on the instance, since a
    /// static method has no MonoBehaviour to run it.
    /// </summary>
    public static void GoToResetScene()
    {
        ScoreDisplay.HideTopScore();
        CoinDisplay.Stop();


        MainMenu.Instance.deathMenu.Stop();
        MainMenu.Instance.StartCoroutine(MainMenu.Instance.iGoToResetScene());

    }

    IEnumerator iGoToResetScene()
    {

        titleAnimation.AnimateIn();


        yield return null;

        // Fades to opaque over half a second of TimeManager's unscaled time, with alpha = t * 2,
        // so t = 0.25 gives 0.5. t grows before alpha is set, so the last step can overshoot (t =
        // 0.51 gives 1.02); the line after the loop pins it to exactly 1.
        float t = 0f;
        while (t < 0.5f)
        {
            yield return null;
            t += TimeManager.unscaledDeltaTime;
            BackgroundMat.SetFloat("_Alpha", t * 2f);
        }

        BackgroundMat.SetFloat("_Alpha", 1f);

        yield return null;

        // The scene switch happens only once the background is fully opaque.
        GameManager.GoToResetScene();

    }

    /// <summary>
    /// Fades the background from 1 to 0 and is started from outside this class. It uses
    /// Time.deltaTime rather than the unscaled delta, and it sets alpha before yielding, so the
    /// last value can dip below zero (t = 0.51 gives -0.02) until it is set to 0. The menu halves
    /// animate in only when the flag is true.
    /// </summary>
    public static IEnumerator iBackFromReset(bool _showMainMewnuUI)
    {

        if (_showMainMewnuUI)
        {
            MainMenu.Instance.mainMenuAnimationTop.AnimateIn();
            MainMenu.Instance.mainMenuAnimationBottom.AnimateIn();
        }

        float t = 0f;
        while (t < 0.5f)
        {
            t += Time.deltaTime;
            MainMenu.Instance.BackgroundMat.SetFloat("_Alpha", 1f - t * 2f);
            yield return null;
        }

        MainMenu.Instance.BackgroundMat.SetFloat("_Alpha", 0f);

        yield return null;
        // The background button comes back only after the background is clear.
        MainMenu.Instance.playBackgroundButton.gameObject.SetActive(true);

    }


    public static void GoToBallSelectScene()
    {
        Debug.Log("GoToBallSelectScene");

        ScoreDisplay.HideTopScore();
        CoinDisplay.Stop();
        MainMenu.Instance.deathMenu.Stop();

        MainMenu.Instance.mainMenuAnimationTop.AnimateOut();
        MainMenu.Instance.mainMenuAnimationBottom.AnimateOut();
        MainMenu.Instance.titleAnimation.AnimateOut();

        MainMenu.Instance.StartCoroutine(MainMenu.Instance.iGoToBallSelectScene());
    }


    /// <summary>
    /// Fades to opaque, then resets the camera and switches scenes while the screen is covered. It
    /// fades back out with alpha = 1 - t * 2 and only then brings the ball select menu in. The
    /// assignments after each loop pin alpha to exactly 1 and 0 in case the last step overshot.
    /// </summary>
    IEnumerator iGoToBallSelectScene()
    {
        float t = 0f;
        while (t < 0.5f)
        {
            yield return null;
            t += TimeManager.unscaledDeltaTime;
            BackgroundMat.SetFloat("_Alpha", t * 2f);
        }

        BackgroundMat.SetFloat("_Alpha", 1f);

        CameraManager.Reset();

        yield return null;

        GameManager.GoToBallSelectScene();

        yield return null;

        t = 0f;
        while (t < 0.5f)
        {
            yield return null;
            t += TimeManager.unscaledDeltaTime;
            BackgroundMat.SetFloat("_Alpha", 1f - t * 2f);
        }

        BackgroundMat.SetFloat("_Alpha", 0f);

        yield return null;

        ballSelectMenu.MenuIn();

    }

    public static void GoToPaletteSelectScene()
    {
        Debug.Log("GoToPaletteSelectScene");

        ScoreDisplay.HideTopScore();
        CoinDisplay.Stop();
        MainMenu.Instance.deathMenu.Stop();

        MainMenu.Instance.mainMenuAnimationTop.AnimateOut();
        MainMenu.Instance.mainMenuAnimationBottom.AnimateOut();
        MainMenu.Instance.titleAnimation.AnimateOut();

        MainMenu.Instance.StartCoroutine(MainMenu.Instance.iGoToPaletteSelectScene());
    }


    /// <summary>
    /// Follows iGoToBallSelectScene step for step; only the GameManager call and the menu brought
    /// in at the end differ.
    /// </summary>
    IEnumerator iGoToPaletteSelectScene()
    {
        float t = 0f;
        while (t < 0.5f)
        {
            yield return null;
            t += TimeManager.unscaledDeltaTime;
            BackgroundMat.SetFloat("_Alpha", t * 2f);
        }

        BackgroundMat.SetFloat("_Alpha", 1f);

        CameraManager.Reset();

        yield return null;

        GameManager.GoToPaletteSelectScene();

        yield return null;

        t = 0f;
        while (t < 0.5f)
        {
            yield return null;
            t += TimeManager.unscaledDeltaTime;
            BackgroundMat.SetFloat("_Alpha", 1f - t * 2f);
        }

        BackgroundMat.SetFloat("_Alpha", 0f);

        yield return null;

        paletteSelectMenu.MenuIn();

    }

    /// <summary>
    /// The pause button stays hidden while the retry menu shows; RetryMenuOut or RetryFromLastFlag
    /// bring it back.
    /// </summary>
    public static void RetryMenuIn()
    {
        PauseButton.Stop();
        MainMenu.Instance.retryMenu.Play();

    }
    public static void RetryMenuOut()
    {
        PauseButton.Play();
        MainMenu.Instance.retryMenu.Stop();

    }

    /// <summary>
    /// Enables the background button so that, while the challenge menu is active, a tap goes
    /// through PlayBackgroundButton to GoToDeathMenu.
    /// </summary>
    public static void ChallengeMenuIn()
    {
        ScoreDisplay.Stop();
        PauseButton.Stop();

        MainMenu.Instance.challengeMenu.gameObject.SetActive(true);
        MainMenu.Instance.playBackgroundButton.gameObject.SetActive(true);
        MainMenu.Instance.challengeMenu.Play();
    }
    public static void ChallengeMenuOut()
    {
        MainMenu.Instance.challengeMenu.Stop();
    }

    public void GoToDeathMenu()
    {
        ChallengeMenuOut();
        DeathMenuIn();

    }

    public static void DeathMenuIn()
    {
        ScoreDisplay.ShowTopScore();

        MainMenu.Instance.deathMenu.Play();
    }

    public static void RetryFromLastFlag()
    {
        MainMenu.Instance.retryMenu.Stop();
        PauseButton.Play();
    }


    /// <summary>
    /// Every button handler first asks GameManager.CanPressButton and returns silently if refused,
    /// then plays its sound before acting.
    /// </summary>
    public void RateButton()
    {
        if (!GameManager.CanPressButton())
        {
            return;
        }
        GameManager.ButtonPressed(BUTTON_SOUND.forward);

        Debug.Log("RateButton");
        Application.OpenURL("market://details?id=APP_ID_PLACEHOLDER");
    }

    public void ShareButton(bool _rewarded = false)
    {
        if (!GameManager.CanPressButton())
        {
            return;
        }
        GameManager.ButtonPressed(BUTTON_SOUND.forward);

        Debug.Log("ShareButton");
        // The shared text carries the stored top score, and the image path is left empty.
        int topScore = ScoreDisplay.TopScore;

        string message = "My top score in #upgolf is " + topScore;
        string imageToSharePath = string.Empty;

        NativeShare.Share(message, string.Empty, imageToSharePath, string.Empty);
    }

    public void BallSelectButton()
    {
        if (!GameManager.CanPressButton())
        {
            return;
        }
        GameManager.ButtonPressed(BUTTON_SOUND.forward);

        // The scene change runs only while the ball object is not active.
        if (!GameManager.BallObject.IsActive())
        {
            GoToBallSelectScene();
        }
    }

    public void PaletteSelectButton()
    {
        if (!GameManager.CanPressButton())
        {
            return;
        }
        GameManager.ButtonPressed(BUTTON_SOUND.forward);

        if (!GameManager.BallObject.IsActive())
        {
            GoToPaletteSelectScene();
        }
    }

    public void SettingsButton()
    {
        if (!GameManager.CanPressButton())
        {
            return;
        }
        GameManager.ButtonPressed(BUTTON_SOUND.forward);

        // Settings open as a settings-type notification through NotificationManager.
        NotificationManager.AddMessage(new NotificationContent(
        MESSAGE_TYPE.settings, "Settings", string.Empty,
        UNLOCK_TYPE.color, string.Empty, null));
    }

    public void SowAchvments()
    {
        if (!GameManager.CanPressButton())
        {
            return;
        }
        GameManager.ButtonPressed(BUTTON_SOUND.forward);

        Debug.Log("SowAchvments Button");
        SocialManager.ShowAchievments();
    }
    public void ShowLeaderBoard()
    {
        if (!GameManager.CanPressButton())
        {
            return;
        }
        GameManager.ButtonPressed(BUTTON_SOUND.forward);

        Debug.Log("ShowLeaderBoard Button");
        SocialManager.ShowLeaderBoard("LEADERBOARD_ID_PLACEHOLDER");
    }

    /// <summary>
    /// Plays the backward sound when player input is blocked and no sound otherwise. The button
    /// hides itself before routing. A visible death menu goes to the reset scene, an active
    /// challenge menu goes to the death menu, and anything else starts play. The death menu is
    /// checked first.
    /// </summary>
    public void PlayBackgroundButton()
    {
        if (!GameManager.CanPressButton())
        {
            return;
        }

        if (!PlayerInput.CanTakeInput)
        {
            GameManager.ButtonPressed(BUTTON_SOUND.backward);
        }
        else
        {
            GameManager.ButtonPressed(BUTTON_SOUND.none);
        }


        playBackgroundButton.gameObject.SetActive(false);

        if (deathMenu.isActive)
        {
            GoToResetScene();
        }
        else if (challengeMenu.isActive)
        {
            GoToDeathMenu();
        }
        else
        {
            Play();
        }

    }

    /// <summary>
    /// A ball hit counts only while the title animation is active. It then resets if the death menu
    /// is showing, and otherwise starts play.
    /// </summary>
    public static void BallHit()
    {

        if (MainMenu.Instance.titleAnimation.isActive)
        {
            if (MainMenu.Instance.deathMenu.isActive)
            {
                GoToResetScene();
            }
            else
            {
                MainMenu.Instance.Play();
            }
        }
    }
}
