/*
 * Singleton that tracks current score, top score and goal count, and mirrors the scores into three
 * text fields. GoalMade is the scoring path. It notifies ChallengeManager and adds a point,
 * spawning a floating popup at the ball. It also counts the goal toward milestone achievements and
 * increments two incremental ones. The top score rises whenever the current score exceeds it.
 * Reset clears the current score and goals, ResetScore clears only the current score, and
 * ResetPregress also clears the top score.
 */
using Jallara.Utilities;
using UnityEngine;
using UnityEngine.UI;

public class ScoreDisplay : SingletonBehaviour<ScoreDisplay>
{
    [SerializeField] public AnimatedUI topLeftscoreAnimation;
    [SerializeField] public AnimatedUI midleCenterscoreAnimation;

    [SerializeField] public Text displayTextCurrent1;
    [SerializeField] public Text displayTextCurrent2;
    [SerializeField] public Text displayTextTop2;

    [SerializeField] public ScorePopup popupPrefab;

    /// <summary>
    /// Counts goals since the last Reset; ResetScore does not clear it.
    /// </summary>
    private int totalGoals;

    private int currentScore;
    private int topScore;
    /// <summary>
    /// Spawn offset for the score popup, relative to the ball's position.
    /// </summary>
    Vector3 scorePopUpOffset = new Vector3(0, 1.5f, -9.5f);
    #region Getter
    public static int TopScore
    {
        get
        {
            return Instance.topScore;
        }
    }

    public static bool GotTopScore
    {
        get
        {
            // Also true when both scores are zero, or when the current score only ties an earlier
            // top without exceeding it.
            return Instance.currentScore == Instance.topScore;
        }
    }

    public static int CurrentScore
    {
        get
        {
            return Instance.currentScore;
        }
    }
    #endregion

    private void Awake()
    {
        // Fills the texts at start, showing "0" and "Top: 0" unless the fields were set
        // beforehand.
        UpdateText();
    }

    public static void Play()
    {
        Instance.topLeftscoreAnimation.AnimateIn();
    }

    public static void Stop()
    {
        Instance.topLeftscoreAnimation.AnimateOut();
    }

    public static void ShowTopScore()
    {
        Instance.midleCenterscoreAnimation.AnimateIn();
    }
    public static void HideTopScore()
    {
        Instance.midleCenterscoreAnimation.AnimateOut();
    }

    public static void Reset()
    {
        Instance.totalGoals = 0;
        Instance.currentScore = 0;
        Instance.UpdateText();
    }

    public static void GoalMade()
    {
        ChallengeManager.Hole();
        AddPoint(1);
        Instance.totalGoals++;
        // Milestones fire only on an exact count of 1, 10 or 100. After a Reset the count starts
        // again, so they can be requested again.
        switch (Instance.totalGoals)
        {
            case 1:
                SocialManager.UnlockAchvment("ACHIEVEMENT_ID_GOALS_1");
                break;
            case 10:
                SocialManager.UnlockAchvment("ACHIEVEMENT_ID_GOALS_10");
                break;
            case 100:
                SocialManager.UnlockAchvment("ACHIEVEMENT_ID_GOALS_100");
                break;
            default:
                break;
        }

        SocialManager.IncrementAchievement("ACHIEVEMENT_ID_INCREMENTAL_A", 1);
        SocialManager.IncrementAchievement("ACHIEVEMENT_ID_INCREMENTAL_B", 1);
    }

    static void AddPoint(int _num)
    {
        // Needs GameManager.BallObject to exist, since the popup spawns at the ball's position
        // plus the offset.
        ScorePopup textAnim = Instantiate(Instance.popupPrefab, GameManager.BallObject.transform.position + Instance.scorePopUpOffset, Quaternion.identity);
        textAnim.SetText(_num.ToString());

        Instance.currentScore = Instance.currentScore + _num;

        // For example, with top 7 and current going from 7 to 8, the top becomes 8.
        if (Instance.currentScore > Instance.topScore)
        {
            Instance.topScore = Instance.currentScore;
        }
        Instance.UpdateText();
    }

    public static void ResetScore()
    {
        Instance.currentScore = 0;
        Instance.UpdateText();
        return;
    }

    void UpdateText()
    {
        displayTextCurrent1.text = currentScore.ToString();
        displayTextCurrent2.text = currentScore.ToString();
        displayTextTop2.text = "Top: " + topScore.ToString();
    }

    public static void ResetPregress()
    {
        Instance.topScore = 0;        
        ResetScore();
    }
}
