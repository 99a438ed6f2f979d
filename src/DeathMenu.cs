/*
 * Runs the death screen. Play shows it and waits ten unscaled seconds before enabling the main
 * menu's background play button, and Stop hides it. The reward button offers one reward, in this
 * priority: the free gift once its cooldown has passed, then a 100-coin purchase, then one
 * rewarded ad per death if the round earned at least 5 coins. UpdateRewardObjects uses the same
 * order to choose the visible icon. Update refreshes the countdown text each frame and flashes the
 * gift background while the free gift is ready. The last free-reward time is stored as a string in
 * GameSettingsManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

using Jallara.Utilities;
public class DeathMenu : MonoBehaviour
{
    public AnimatedUI deathAnimation;
    public AnimatedUI backgroundTint;
    public bool isActive;

    public GameObject giftBackground;
	public GameObject freeTimerIcon;
    public Text freeTimerText;
    public GameObject freeIcon;
    public GameObject coinIcon;
    public GameObject adIcon;

    public Color onColor1;
    public Color offColor1;
    public Color onColor2;
    public Color offColor2;
    public Image giftBackgroundImage1;
    public Image giftBackgroundImage2;

    /// <summary>
    /// Limits the ad reward to one per showing; Stop clears it so the next death can offer an ad
    /// again.
    /// </summary>
    bool adWatched = false;
    float flashTime = 0f;

    /// <summary>
    /// Cooldown between free gifts: 150 minutes, or two and a half hours.
    /// </summary>
    int rewardRateInMinutes = 150;

    bool timeUp = true;

    enum REWARD_TRYPE
    {
        coin, ad, free
    }

    REWARD_TRYPE slectedRewardType = REWARD_TRYPE.free;

    public void Play()
    {
        isActive = true;

        // Nothing reads timeUp.
        timeUp = true;

        UpdateRewardObjects();

        deathAnimation.AnimateIn();

        StartCoroutine(YieldForBackgroundButton());
    }

    public void Stop()
    {
        isActive = false;
        // Clearing adWatched here lets the next death screen offer an ad again.
        adWatched = false;

        backgroundTint.AnimateOut();
        deathAnimation.AnimateOut();
    }

    /// <summary>
    /// Counts with unscaled time, so the ten-second wait still runs if the game's time scale is
    /// changed.
    /// </summary>
    IEnumerator YieldForBackgroundButton()
    {
        float _t = 0f;
        while (_t < 10f)
        {
            _t += TimeManager.unscaledDeltaTime;
            yield return TimeManager.unscaledDeltaTime;
        }
        MainMenu.Instance.playBackgroundButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// Follows the same priority as UpdateRewardObjects, then refreshes the icons so they match the
    /// state the chosen branch left behind.
    /// </summary>
    public void RewardButton()
    {
        if (!GameManager.CanPressButton())
            return;
        GameManager.ButtonPressed(BUTTON_SOUND.forward);
        if (RewardTimeUp())
        {
            ResetRewardTime();
            NotificationManager.AddMessage(new NotificationContent(MESSAGE_TYPE.rewardCoin));
        }
        else if (CoinDisplay.Coins >= 100) 
        {
            CoinDisplay.RemoveCoin(100);
            NotificationManager.AddMessage(new NotificationContent(MESSAGE_TYPE.reward));
        }
        else if (!adWatched && CoinDisplay.Instance.currentRoundCoins >= 5)
        {
            adWatched = true;
            AdManager.ShowRewardedAd(PlayAdReward);
        }
        else
        {

        }
        UpdateRewardObjects();
    }

    /// <summary>
    /// Only a fully watched ad posts the double-coin reward; skipped or failed ads only log.
    /// </summary>
    void PlayAdReward(ShowResult _result)
    {
        if (_result == ShowResult.Finished)
        {
            Debug.Log("PlayRetryAdReward : Passed");
            NotificationManager.AddMessage(new NotificationContent(MESSAGE_TYPE.rewardCoinDouble));
        }
        else
        {
            Debug.Log("PlayRetryAdReward : Failed");
        }
    }

    /// <summary>
    /// Returns (last reward time + 150 minutes) − now as a TimeSpan string, or an empty string when
    /// no reward has been stored. If the stored text fails to parse, DateTime.MinValue is used, and
    /// the result is then far in the past.
    /// </summary>
    string GetTimeTillReward()
    {
		if (GameSettingsManager.LastFreeRewardTime == string.Empty) { return string.Empty; }
		System.DateTime _lastRewardTime;
		System.DateTime.TryParse (GameSettingsManager.LastFreeRewardTime, out _lastRewardTime);
		System.TimeSpan _time = _lastRewardTime.AddMinutes (rewardRateInMinutes).Subtract (System.DateTime.Now);
        return _time.ToString();
    }

    /// <summary>
    /// An empty string means no reward has been taken yet, so the gift is available. Otherwise the
    /// gift is ready once the remaining span turns negative.
    /// </summary>
    bool RewardTimeUp()
    {
		string _timeTillReward = GetTimeTillReward();
        if (_timeTillReward == string.Empty)
            return true;
		System.TimeSpan _time;
		System.TimeSpan.TryParse (_timeTillReward, out _time);

		return _time.TotalSeconds < 0;
    }

    void ResetRewardTime()
    {
		GameSettingsManager.LastFreeRewardTime = System.DateTime.Now.ToString();
    }

    void Update()
    {
        if (!isActive)
            return;

		// work out how much time is left until the next reward rate passes, then change text object.
        string[] _split = GetTimeTillReward().Split(new char[] { ':', '.'});
        string _timeString = "???";
        if (_split.Length > 3)
        {
            if (System.Convert.ToInt32(_split[0]) > 0)
            {
                _timeString = System.Convert.ToInt32(_split[0]) + ":" + _split[1] + ":" + _split[2];
            }
            else if (System.Convert.ToInt32(_split[1]) > 0)
            {
                _timeString = System.Convert.ToInt32(_split[1]) + ":" + _split[2];
            }
            else
            {
                _timeString = System.Convert.ToInt32(_split[2]) + string.Empty;
            }
        }

        freeTimerText.text = LocalizationManager.GetLocalizedValue("free_gift") + "\n" + _timeString + string.Empty;

        if (RewardTimeUp())
        {
            // Uses scaled time and alternates the two background colors every 0.75 s. On the frame
            // flashTime passes 1.5 s, it only resets and leaves the colors unchanged.
            flashTime += Time.deltaTime;
            if (flashTime < 0.75f)
            {
                giftBackgroundImage1.color = onColor1;
                giftBackgroundImage2.color = offColor2;
            }
            else if (flashTime < 1.5f)
            {
                giftBackgroundImage1.color = offColor1;
                giftBackgroundImage2.color = onColor2;
            }
            else
            {
                flashTime = 0f;
            }
        }
    }

    /// <summary>
    /// Shows exactly one of the free, coin, ad or timer icons, and hides the gift background only
    /// when no reward is available.
    /// </summary>
    void UpdateRewardObjects()
    {
        giftBackgroundImage1.color = onColor1;
        if (RewardTimeUp())
        {
			// Can the player get their free reward?
            freeIcon.SetActive(true);
            coinIcon.SetActive(false);
            adIcon.SetActive(false);
			freeTimerIcon.SetActive (false);

            giftBackground.SetActive(true);
        }
        else if (CoinDisplay.Coins >= 100)
        {
			// does the player have enough coins?
            freeIcon.SetActive(false);
            coinIcon.SetActive(true);
            adIcon.SetActive(false);
			freeTimerIcon.SetActive (false);

            giftBackground.SetActive(true);
        }
        else if (!adWatched && CoinDisplay.Instance.currentRoundCoins >= 5)
        {
			// do they have enough coins to watch an ad?
            freeIcon.SetActive(false);
            coinIcon.SetActive(false);
            adIcon.SetActive(true);
			freeTimerIcon.SetActive (false);

            giftBackground.SetActive(true);
        }
        else 
        {
			freeIcon.SetActive(false);
			coinIcon.SetActive(false);
			adIcon.SetActive(false);
			freeTimerIcon.SetActive(true);

            giftBackground.SetActive(false);
        }
    }

}
