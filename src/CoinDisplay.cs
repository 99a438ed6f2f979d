/*
 * Keeps the coin total in a static field loaded from PlayerPrefs on Awake, and saves it and
 * refreshes both labels after each change. Coins earned this round are tracked separately. The
 * static methods reach the scene object through Instance, so that object must exist first.
 */
using UnityEngine;
using UnityEngine.UI;
using Jallara.Utilities;

public class CoinDisplay : SingletonBehaviour<CoinDisplay> {
	public AnimatedUI coinTopLeftAnimation;
	public AnimatedUI coinMidleCenterAnimation;

	public Text displayText01;
	public Text displayText02;

	[HideInInspector]
	public int currentRoundCoins = 0;
	
	static int coins = 0;

	public static int Coins => coins;

    void Awake() 
    {
		coins = PlayerPrefs.GetInt ("coins");
		UpdateText ();
	}

	public static void Play() 
    {
		Instance.coinTopLeftAnimation.AnimateIn ();
	}

	public static void Stop() 
    {
		Instance.coinTopLeftAnimation.AnimateOut ();
	}

    public static void ShowBigText() 
    {
        Instance.coinMidleCenterAnimation.AnimateIn ();
    }

    public static void HideBigText()
    {
        Instance.coinMidleCenterAnimation.AnimateOut ();
    }

	public static void Reset()
	{
		Stop ();
		// Clears only the round tally; the saved total is kept.
		Instance.currentRoundCoins = 0;
	}

    public static void AddCoin(int _value, bool countTwordChallenge = false) {
		// Only a positive value with the flag counts toward the round and challenge; AddCoin(-3,
		// true) still lowers the total by 3.
		if (_value > 0 && countTwordChallenge)
		{
			Instance.currentRoundCoins += _value;
			ChallengeManager.Coin (_value);
		}
        coins += _value;
        UpdateText ();
        UpdateCoins ();
    }

    public static void RemoveCoin(int _value) {
        coins -= _value;
        // Clamps at zero: 5 coins minus 8 leaves 0, not -3.
        if(coins < 0) {
            coins = 0;
        }
        UpdateText ();
        UpdateCoins ();
    }

    private static void UpdateCoins() {
        PlayerPrefs.SetInt ("coins", coins);
        PlayerPrefs.Save ();
    }

	private static void UpdateText() {
        Instance.displayText01.text = coins.ToString ();
		Instance.displayText02.text = coins.ToString ();
	}

    public static void ResetPregress()
    {
        coins = 0;
        PlayerPrefs.SetInt ("coins", 0);
        UpdateText ();
    }

}
