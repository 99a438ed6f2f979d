/*
 * Shows and hides the reward screen. Play animates the retry, reward and play-button elements in
 * and starts ChallengeMenu; Stop reverses both steps. isActive tracks visibility. CLoseButton
 * stops the screen and returns to the challenge menu, without the CanPressButton check the other
 * menus use.
 */
using Jallara.Utilities;
using UnityEngine;

public class RewardMenu : MonoBehaviour
{
    [SerializeField] public GameObject videoButton;
    [SerializeField] public GameObject coinButton;

    [SerializeField] public AnimatedUIScale retryAnimation;
    [SerializeField] public AnimatedUIScale rewardAnimation;
    [SerializeField] public AnimatedUIScale palyButtonAnimation;
    public bool isActive;

    public void Play()
    {
        videoButton.SetActive(!GameManager.Instance.retryWithAd);
        retryAnimation.AnimateIn();
        rewardAnimation.AnimateIn();
        ChallengeMenu.Instance.Play();
        palyButtonAnimation.AnimateIn();
        isActive = true;
    }

    public void Stop()
    {
        isActive = false;
        retryAnimation.AnimateOut();
        rewardAnimation.AnimateOut();

        ChallengeMenu.Instance.Stop();
        palyButtonAnimation.AnimateOut();
    }

    public void CLoseButton()
    {
        Stop();
        MainMenu.ChallengeMenuIn();
    }
}
