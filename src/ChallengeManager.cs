using UnityEngine;
using UnityEngine.UI;
using Jallara.Utilities;

/// <summary>
/// One challenge at a time, saved in PlayerPrefs: a count of holes, coins, bounces, sticks or clouds
/// to reach in a single round. The challenge and the round's count show in challengeText.
/// </summary>
public class ChallengeManager : SingletonBehaviour<ChallengeManager>
{
    enum CHALLENGE_TYPE
    {
        hole,
        coin,
        bounce,
        stick,
        cloud
    }

    public Text challengeText;

    /// <summary>
    /// Lowest and highest target for each challenge type, in CHALLENGE_TYPE order.
    /// </summary>
    int[] minTargets = { 3, 10, 1, 1, 1 };
    int[] maxTargets = { 10, 40, 4, 4, 3 };

    int[] roundCounts = new int[5];

    static CHALLENGE_TYPE Type
    {
        get { return (CHALLENGE_TYPE)PlayerPrefs.GetInt("ChallengeType", 0); }
    }

    /// <summary>
    /// 0 while no challenge is saved.
    /// </summary>
    static int Target
    {
        get { return PlayerPrefs.GetInt("ChallengeTarget", 0); }
    }

    void Start()
    {
        if (Target <= 0)
        {
            RefreshChallenge();
        }
        UpdateText();
    }

    public static void Hole()
    {
        Count(CHALLENGE_TYPE.hole, 1);
    }

    public static void Coin(int _value)
    {
        Count(CHALLENGE_TYPE.coin, _value);
    }

    public static void Bounce()
    {
        Count(CHALLENGE_TYPE.bounce, 1);
    }

    public static void Stick()
    {
        Count(CHALLENGE_TYPE.stick, 1);
    }

    public static void Cloud()
    {
        Count(CHALLENGE_TYPE.cloud, 1);
    }

    static void Count(CHALLENGE_TYPE _type, int _value)
    {
        Instance.roundCounts[(int)_type] += _value;
        Instance.UpdateText();
    }

    public static bool RerequirementsMet()
    {
        return Instance.roundCounts[(int)Type] >= Target;
    }

    /// <summary>
    /// Gives the reward, then clears the round so the next challenge starts from nothing.
    /// </summary>
    public static void UnlockChallenge()
    {
        NotificationManager.AddMessage(new NotificationContent(MESSAGE_TYPE.reward));
        ResetSingleChallenge();
        RefreshChallenge();
    }

    public static void RefreshChallenge()
    {
        int type = Random.Range(0, Instance.minTargets.Length);
        PlayerPrefs.SetInt("ChallengeType", type);
        PlayerPrefs.SetInt("ChallengeTarget", Random.Range(Instance.minTargets[type], Instance.maxTargets[type] + 1));
        Instance.UpdateText();
    }

    public static void ResetSingleChallenge()
    {
        Instance.roundCounts = new int[5];
        Instance.UpdateText();
    }

    public static void ResetPregress()
    {
        PlayerPrefs.SetInt("ChallengeTarget", 0);
        ResetSingleChallenge();
    }

    public void UpdateText()
    {
        challengeText.text = string.Format(LocalizationManager.GetLocalizedValue("challenge_" + Type), Target) + "\n" + roundCounts[(int)Type] + " / " + Target;
    }
}
