/*
 * Runs the game's top-level flow as a singleton. On start it toggles the configured objects and
 * sets the frame rate and background running, then after a short wait builds the first level and
 * starts the ball at startGoal. Starting play starts the input, camera and HUD, and failure stops
 * them and, after a delay, shows the retry menu, or the challenge menu once the ad retry has been
 * used. A retry restarts from the nearest goal above the ball, while a full restart loads
 * ResetScene, and that load runs iReset to reset every manager and build a fresh level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using Jallara.Utilities;

public class GameManager : SingletonBehaviour<GameManager>
{
    StateMachine<GameManager> sm;
    public GameObject[] enableOnStart;
    public GameObject[] disableOnStart;

    /// <summary>
    /// Both start paths call StartBall on this, so it must be assigned by the time the level has
    /// been built.
    /// </summary>
    public static Goal startGoal;
    /// <summary>
    /// Last goal scored, recorded by GoalMade; RetryFromLastFlag skips it when searching and falls
    /// back to it when no other goal is above the ball.
    /// </summary>
    public static Goal lastGoal;
    /// <summary>
    /// Set once an ad retry is requested and cleared only by iReset, so each run gets one ad retry
    /// and any later failure shows the challenge menu instead.
    /// </summary>
    public bool retryWithAd;

    public HandAnimation hand;
    /// <summary>
    /// Set by ResetPregress, then read and cleared by the next iReset, where it keeps the title
    /// animation in and passes true to MainMenu.iBackFromReset.
    /// </summary>
    bool resetPregress;

    [SerializeField]
    Ball ballPrefab;
    Ball ballObject;
    public GameObject BallDeathParticlePrefab;
    /// <summary>
    /// Created on first access at (0, 0, 100), inactive and frozen; later reads return the same
    /// object, and once it is destroyed the next read makes a new one.
    /// </summary>
    public static Ball BallObject
    {
        get
        {
            if (Instance.ballObject == null)
            {
                Instance.ballObject = Instantiate(Instance.ballPrefab, new Vector3(0, 0, 100), Quaternion.identity);
                Instance.ballObject.gameObject.SetActive(false);
                Instance.ballObject.Freze();
            }
            return Instance.ballObject;
        }
    }
    /// <summary>
    /// Affects only the next instantiation; an existing ballObject is kept.
    /// </summary>
    public static void SetBallPrefab(Ball _ball)
    {
        Instance.ballPrefab = _ball;
    }

    [SerializeField]
    AnimationCurve bounceCurve;
    public static AnimationCurve BounceCurve
    {
        get
        {
            return Instance.bounceCurve;
        }
    }

    IEnumerator Start()
    {

        //------------------
        //Awake Jobs------->
        //------------------
        DontDestroy();
        // Every way back to the start loads ResetScene; the reset runs once it has loaded.
        SceneManager.sceneLoaded += (_scene, _mode) => { if (_scene.name == "ResetScene") ResetGame(); };

        foreach (GameObject go in enableOnStart)
        {
            if (go != null)
            {
                go.SetActive(true);
            }
        }
        foreach (GameObject go in disableOnStart)
        {
            if (go != null)
            {
                go.SetActive(false);
            }
        }
        // Rendering is capped at 60 frames per second, and the game keeps running when it loses
        // focus.
        Application.targetFrameRate = 60;
        Application.runInBackground = true;

        yield return null;
        yield return null;
        //------------------
        //Start Jobs-------->
        //------------------

        StartFirstTime(!GameSettingsManager.TutorialsDone);
    }
    /// <summary>
    /// Number keys 1 to 9 and 0 switch the loaded language at runtime, with 0 returning to English.
    /// </summary>
    private void Update()
    {
        if(Input.GetKeyDown("1"))
        {
            LocalizationManager.LoadLocalizedText(LANGUAGE.jp);
        }
        if (Input.GetKeyDown("2"))
        {
            LocalizationManager.LoadLocalizedText(LANGUAGE.kr);
        }
        if (Input.GetKeyDown("3"))
        {
            LocalizationManager.LoadLocalizedText(LANGUAGE.cn);
        }
        if (Input.GetKeyDown("4"))
        {
            LocalizationManager.LoadLocalizedText(LANGUAGE.de);
        }
        if (Input.GetKeyDown("5"))
        {
            LocalizationManager.LoadLocalizedText(LANGUAGE.fr);
        }
        if (Input.GetKeyDown("6"))
        {
            LocalizationManager.LoadLocalizedText(LANGUAGE.pt);
        }
        if (Input.GetKeyDown("7"))
        {
            LocalizationManager.LoadLocalizedText(LANGUAGE.sp);
        }
        if (Input.GetKeyDown("8"))
        {
            LocalizationManager.LoadLocalizedText(LANGUAGE.it);
        }
        if (Input.GetKeyDown("9"))
        {
            LocalizationManager.LoadLocalizedText(LANGUAGE.ru);
        }
        if (Input.GetKeyDown("0"))
        {
            LocalizationManager.LoadLocalizedText(LANGUAGE.en);
        }
    }


    //START METHODS//////////////////////////////////////////////////////////////////////////////////////////////
    void StartFirstTime(bool _tutorial)
    {
        StartCoroutine(iStartFirstTime(_tutorial));
    }
    /// <summary>
    /// Waits 0.1 s, then builds the level (a tutorial one when _tutorial is true) and runs the
    /// menu's return sequence with false. Only then does it set the hand animation time and start
    /// the ball at startGoal; each step waits for the one before it.
    /// </summary>
    IEnumerator iStartFirstTime(bool _tutorial)
    {
        yield return new WaitForSeconds(0.1f);
        yield return LevelGenManager.iCreateNewLevel(_tutorial);
        yield return MainMenu.iBackFromReset(false);
        hand.SetAnimationTime(0.75f);
        startGoal.StartBall();
    }
    public static void StartPlaying()
    {
        PlayerInput.Play();

        CameraManager.Play();
        ScoreDisplay.Play();
        PauseButton.Play();
        CoinDisplay.Play();
    }

    //FAILING METHODS//////////////////////////////////////////////////////////////////////////////////////////////
    public static void GameFailed()
    {
        // Reports the top score and stops the camera and input, and the failure menu appears only
        // after YieldForRetryNotification's delay.
        SocialManager.NewTopScore.Invoke(ScoreDisplay.TopScore);
        CameraManager.Stop();
        PlayerInput.Stop();
        Instance.StartCoroutine(Instance.YieldForRetryNotification());
    }
    IEnumerator YieldForRetryNotification()
    {
        // About 1.25 s plus one frame pass before the hand hides and a menu appears.
        yield return new WaitForSeconds(1.25f);
        yield return null;
        hand.SetHandActive(false);
        
        if (!retryWithAd)
        {
            MainMenu.RetryMenuIn();
        }
        else
        {
            MainMenu.ChallengeMenuIn();
        }
    }
    public static void RetryFromLastFlag()
    {
        MainMenu.RetryFromLastFlag();
        PlayerInput.Play();
        Instance.hand.SetHandActive(true);

        List<LevelChunk> flags = LevelGenManager.AllLevelChunks;
        Goal nextFlag = lastGoal;
        // lastDist starts at infinity, so the first goal found above the ball is always taken, and
        // nextFlag stays lastGoal when no goal is above.
        float lastDist = Mathf.Infinity;
        foreach (LevelChunk lc in flags)
        {
            if (lc.goal != lastGoal)
            {
                //if goal is higher than ball
                if (lc.goal.transform.position.y > BallObject.transform.position.y)
                {
                    // Gap to a goal above the ball: with the ball at y 10 and goals at y 8, 12 and
                    // 15, the goal at 12 wins with the smallest positive gap of 2.
                    float f = (lc.goal.transform.position.y - BallObject.transform.position.y);
                    if (f < lastDist)
                    {
                        lastDist = f;
                        nextFlag = lc.goal;
                    }
                }
            }

        }

        // The ball restarts at the chosen goal, and the camera moves to that goal's position.
        nextFlag.StartBall();
        CameraManager.Retry(nextFlag.transform.position);
    }

    public static bool CanPressButton()
    {
        return Instance.canPressButton;
    }
    /// <summary>
    /// Plays the forward or backward sound, or none for any other value, and then blocks
    /// CanPressButton for about 0.25 s.
    /// </summary>
    public static void ButtonPressed(BUTTON_SOUND _sound)
    {
        switch (_sound)
        {
            case BUTTON_SOUND.forward:
                AudioManager.PlayButtonForwardEffect();
                break;
            case BUTTON_SOUND.backward:
                AudioManager.PlayButtonBackwordEffect();
                break;
        }
        Instance.StartCoroutine(Instance.iButtonDisableTimer());
    }
    bool canPressButton = true;
    /// <summary>
    /// Time is summed from TimeManager.unscaledDeltaTime, and each yield of a plain value resumes
    /// on the next frame. Each press starts its own timer, and whichever timer finishes first sets
    /// canPressButton back to true.
    /// </summary>
    IEnumerator iButtonDisableTimer()
    {
        canPressButton = false;
        float t = 0;
        while(t < 0.25f)
        {
            yield return TimeManager.unscaledDeltaTime;
            t += TimeManager.unscaledDeltaTime;
        }
        canPressButton = true;
    }
    /// <summary>
    /// Requests a rewarded ad only once until the next reset, and PlayRetryAdReward then retries
    /// whether or not the ad finished.
    /// </summary>
    public void PlayRetryAd()
    {
        if (!retryWithAd)
        {
            retryWithAd = true;
            AdManager.ShowRewardedAd(PlayRetryAdReward);
        }
    }

    void PlayRetryAdReward(ShowResult _result)
    {
        if (_result == ShowResult.Finished)
        {
            Debug.Log("PlayRetryAdReward : Passed");
            RetryFromLastFlag();
        }
        else
        {
            Debug.Log("PlayRetryAdReward : Failed");
            RetryFromLastFlag();
        }
    }

    //RESET METHODS//////////////////////////////////////////////////////////////////////////////////////////////
    public static void ResetGame()
    {
        Instance.StartCoroutine(Instance.iReset());
        
    }
    /// <summary>
    /// Waits one frame, then resets the camera, score, level, HUD, time, menus, input and the
    /// single challenge, and clears the ad-retry flag. It then builds a new level (a tutorial one
    /// while tutorials are not done) and waits for the menu's return sequence before restarting the
    /// ball at startGoal.
    /// </summary>
    IEnumerator iReset()
    {
        yield return null;
        CameraManager.Reset();
        ScoreDisplay.Reset();
        LevelGenManager.Reset();

        ScoreDisplay.Stop();
        PauseButton.Reset();
        CoinDisplay.Reset();
        TimeManager.Reset();
        TimeOfDayManager.Reset();

        BallSelectMenu.Reset();
        PaletteSelectMenu.Reset();

        PlayerInput.SetInputActive(false);
        ChallengeManager.ResetSingleChallenge();


        retryWithAd = false;

        yield return LevelGenManager.iCreateNewLevel(!GameSettingsManager.TutorialsDone);
        // After a progress reset the title animation stays in, iBackFromReset receives true, and
        // the flag is then cleared for later resets.
        if (!resetPregress)
        {
            MainMenu.Instance.titleAnimation.AnimateOut();
        }
        yield return MainMenu.iBackFromReset(!resetPregress);
        resetPregress = false;
        hand.SetHandActive(true);
        // The hand animation time is set only while tutorials are not done.
        if (!GameSettingsManager.TutorialsDone)
        {
            hand.SetAnimationTime(0.75f);
        }
        startGoal.StartBall();
    }
    /// <summary>
    /// Loading ResetScene runs ResetGame through the sceneLoaded handler registered in Start.
    /// </summary>
    public static void GoToResetScene()
    {
        SceneManager.LoadScene("ResetScene");
    }
    public static void GoalMade(Goal _goal)
    {
        // This goal becomes the anchor for RetryFromLastFlag.
        lastGoal = _goal;
        ScoreDisplay.GoalMade();
    }
    public static void GoalMissed()
    {
        ScoreDisplay.ResetScore();
    }
    public static void GoToBallSelectScene()
    {
        Instance.hand.SetHandActive(false);
        SceneManager.LoadScene("BallSelect");
    }
    public static void GoToPaletteSelectScene()
    {
        Instance.hand.SetHandActive(false);
        SceneManager.LoadScene("PaletteSelect");
    }
    public void GoToLanguageSelect()
    {
        Debug.Log("GoToLanguageSelect");
    }
    public static void StopAnimations()
    {
        // Does nothing when there is no last goal or when its ball-positioning routine is not
        // running.
        if (GameManager.lastGoal != null && GameManager.lastGoal.restBallPositionRoutine != null)
        {
            GameManager.lastGoal.StopCoroutine(GameManager.lastGoal.restBallPositionRoutine);
        }
    }

    public static void ResetPregress()
    {
        // Marks the next iReset as a progress reset before the managers clear their saved
        // progress; tutorials are marked not done, so the next level built is a tutorial one.
        Instance.resetPregress = true;

        TimeOfDayManager.SetTimeOfDay(0.25f);

        UnlockManager.ReestPregress();
        GameSettingsManager.TutorialsDone = false;
        ChallengeManager.ResetPregress();
        GameSettingsManager.ResetPregress();
        ChallengeManager.RefreshChallenge();
        CoinDisplay.ResetPregress();
        ScoreDisplay.ResetPregress();
    }
}
