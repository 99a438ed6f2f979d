/*
 * Handlers for the top-bar buttons: restart, a pause toggle, test ads and opening or closing an
 * in-app purchase panel. isPaused tracks the toggle between presses.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;


public class TopBarButtons : MonoBehaviour {

    public GameObject iapObject;

    public Text pauseText;

    bool isPaused;
    public void Restart()
    {
        // Time is restarted before the scene reset, so the new scene does not begin stopped.
        if (isPaused)
            TimeManager.StartTime();
        GameManager.GoToResetScene();
    }

    public void OpenTestAd()
    {
        AdManager.ShowAd();
    }

    public void OpenTestAdReward()
    {
        AdManager.ShowRewardedAd(RewardResult);
    }

    /// <summary>
    /// The rewarded-ad result is only logged.
    /// </summary>
    void RewardResult(ShowResult _result)
    {
        Debug.Log(_result);
    }

    public void OpenTestIAP()
    {
        iapObject.SetActive(true);
    }

    public void CloseTestIAP()
    {
        iapObject.SetActive(false);
    }

    
    public void Pause()
    {
        // The label names what the next press will do, so it reads Play while time is stopped.
        if(!isPaused)
        {
            pauseText.text = "Play";
            TimeManager.StopTime();
        }
        else
        {
            pauseText.text = "Pause";
            TimeManager.StartTime();
        }

        isPaused = !isPaused;
    }
}
