/*
 * Shows the retry prompt with a countdown. Play shows the tint, panel and skip control, hides the
 * video button when retryWithAd is set, and starts iTimer. iTimer enables the background button
 * after 0.35 s and fills the timer image over 5 s along a curve. After a 0.2 s pause it closes
 * through CLoseButton, which returns to the challenge menu. Unlike the popups, it runs on scaled
 * TimeManager.deltaTime.
 */
using Jallara.Utilities;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class RetryMenu : MonoBehaviour
{
    [SerializeField] public AnimatedUI retryAnimation;
    [SerializeField] public AnimatedUI skipAnimation;
    [SerializeField] public AnimatedUI backgroundTint;
    public bool isActive;

    [SerializeField] public GameObject videoButton;
    [SerializeField] public GameObject coinButton;

    [SerializeField] public Image timerImage;
    [SerializeField] public AnimationCurve timerCurve;

    [SerializeField] public Button backgroundButton;
    private Coroutine timerCoroutine;

    public void Play()
    {
        videoButton.SetActive(!GameManager.Instance.retryWithAd);
        isActive = true;
        // Clears any fill left from a previous countdown.
        timerImage.fillAmount = 0;
        backgroundTint.AnimateIn();
        retryAnimation.AnimateIn();
        skipAnimation.AnimateIn();
        timerCoroutine = StartCoroutine(iTimer());
    }

    public void Stop()
    {
        isActive = false;
        // The background stays disabled until a new iTimer run re-enables it.
        backgroundButton.interactable = false;
        if (timerCoroutine != null)
            StopCoroutine(timerCoroutine);
        retryAnimation.AnimateOut();
        skipAnimation.AnimateOut();
    }

    public void RetryButton()
    {
        if (!GameManager.CanPressButton())
            return;

        GameManager.ButtonPressed(BUTTON_SOUND.forward);
        AudioManager.PlayButtonForwardEffect();
        GameManager.Instance.PlayRetryAd();

        // Stop leaves the tint alone, so it is animated out here, on the retry path only.
        backgroundTint.AnimateOut();
        Stop();
    }

    public void CLoseButton()
    {
        if (!GameManager.CanPressButton())
            return;

        GameManager.ButtonPressed(BUTTON_SOUND.forward);

        Stop();
        MainMenu.ChallengeMenuIn();
    }

    IEnumerator iTimer()
    {
        float timer = 0;
        while (timer < 0.35f)
        {
            timer += TimeManager.deltaTime;
            yield return TimeManager.deltaTime;
        }

        backgroundButton.interactable = true;

        timer = 0;

        while (timer < 5)
        {
            timer += TimeManager.deltaTime;
            yield return TimeManager.deltaTime;
            // The fill is set after each wait. Remap turns 0–5 s into 0–1; for example, at 2.5 s
            // the curve is sampled at 0.5.
            timerImage.fillAmount = timerCurve.Evaluate(timer.Remap(0, 5, 0, 1));
        }

        timer = 0;
        while (timer < 0.2f)
        {
            timer += TimeManager.deltaTime;
            yield return TimeManager.deltaTime;
        }

        // The automatic close goes through CLoseButton, so it does nothing if
        // GameManager.CanPressButton is false at that moment.
        CLoseButton();
    }
}
