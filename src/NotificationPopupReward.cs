/*
 * Shows a reward popup that either grants coins or unlocks a random ball or palette, then waits on
 * unscaled time before the player can dismiss it. EnableWithContent hides the skip control,
 * disables the background button and starts RewardAnimation, which picks the reward, pulses the
 * animator and runs the timed waits. Coin rewards also start a coroutine that steps the coin
 * particle system by hand with unscaled delta time, so the particles play even when game time is
 * scaled. CloseButton and CancleButton both close through NotificationManager. Closing selects an
 * unlocked ball; cancelling reverts palette colors.
 */
using Jallara.Utilities;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class NotificationPopupReward : NotificationPopup
{
    [SerializeField] public Text titleText;
    [SerializeField] public Text coinText;
    public GameObject coinObject;
    public Animator ani;

    [SerializeField] public Image ballImage;
    [SerializeField] public Image giftImage;
    [SerializeField] public ColorPalettIcon paletteIcon;

    [SerializeField] public GameObject closeButton;
    [SerializeField] public GameObject cancleButton;

    //Audio
    [SerializeField] public AudioClip coinClip;

    //Particle
    [SerializeField] public ParticleSystem coinParticle;
    /// <summary>
    /// Handle to the running particle-stepping coroutine; the coroutine nulls it when the particles
    /// die, so a non-null value means it is still stepping.
    /// </summary>
    private Coroutine iUnscaledCoinParticleCoroutine;

    [SerializeField] public Button backgroundButton;
    public AnimatedUIScale skipAnimation;

    /// <summary>
    /// Unlock granted by the most recent non-coin reward. The button handlers read it only when
    /// coinReward is false, so a value left from an earlier show is ignored after a coin reward.
    /// </summary>
    private UnlockData lastUnlock;
    private bool coinReward;
    /// <summary>
    /// Coins granted for a plain rewardCoin message, and also when no unlock data is found.
    /// </summary>
    private int defaultCoin = 20;

    private int[] coins = { 30, 40, 50, 50, 60, 70, 80 };

    public override void EnableWithContent(NotificationContent _notification)
    {
        Debug.Log("EnableWithContent : NotificationPopupReward");
        skipAnimation.gameObject.SetActive(false);
        backgroundButton.interactable = false;
        base.EnableWithContent(_notification);
        // The coroutine runs on the NotificationManager instance, so disabling this popup does not
        // stop it.
        NotificationManager.Instance.StartCoroutine(RewardAnimation());
    }

    IEnumerator RewardAnimation()
    {
        float randomNum = Random.Range(0f, 100f);
        //Get random unlock
        string unlockKey = UnlockManager.GetRandomUnlock();
        // May return null, which sends the reward down the coin branch below.
        UnlockData unlockData = UnlockManager.GetUnlockData(unlockKey);
        AudioManager.PlayGiftEffect();

        // The coin branch covers both coin message types and any message whose random unlock has
        // no data. Everything else unlocks the item.
        if (notification.type == MESSAGE_TYPE.rewardCoin || notification.type == MESSAGE_TYPE.rewardCoinDouble || unlockData == null)//Coin
        {
            coinReward = true;
            paletteIcon.gameObject.SetActive(false);
            ballImage.gameObject.SetActive(false);
            titleText.gameObject.SetActive(false);
            coinText.gameObject.SetActive(true);
            coinObject.gameObject.SetActive(true);
            //Is double coin

            if (notification.type == MESSAGE_TYPE.rewardCoinDouble)
            {
                // A double reward grants the round's coin total a second time. For example, 12
                // round coins shows "12" and adds 12.
                coinText.text = CoinDisplay.Instance.currentRoundCoins.ToString();
                CoinDisplay.AddCoin(CoinDisplay.Instance.currentRoundCoins);
            }
            else
            {
                coinText.text = defaultCoin.ToString();
                CoinDisplay.AddCoin(defaultCoin);
            }
            
            // Both animator bools are held true for exactly one frame and then cleared, so the
            // animator sees a one-frame pulse rather than a lasting state.
            yield return null;
            ani.SetBool("Stop", true);
            ani.SetBool("Start", true);
            yield return null;
            ani.SetBool("Stop", false);
            ani.SetBool("Start", false);

            // Stops particle stepping left over from an earlier show before a fresh run is started
            // after the delay.
            if (iUnscaledCoinParticleCoroutine != null)
            {
                StopCoroutine(iUnscaledCoinParticleCoroutine);
            }

            //Delay
            float timer = 0;
            // Yielding a float just waits one frame in Unity, so each pass adds one frame's
            // unscaled delta until 1.35 s have passed.
            while (timer < 1.35f)
            {
                timer += TimeManager.unscaledDeltaTime;
                yield return TimeManager.unscaledDeltaTime;
            }
            iUnscaledCoinParticleCoroutine = StartCoroutine(iUnscaledCoinParticle());
            AudioManager.PlayOneShot(coinClip);
            timer = 0;
            // Holds a further second after the coins burst before the skip control appears.
            while (timer < 1f)
            {
                timer += TimeManager.unscaledDeltaTime;
                yield return TimeManager.unscaledDeltaTime;
            }
        }
        else
        {
            coinReward = false;
            coinText.gameObject.SetActive(false);
            coinObject.gameObject.SetActive(false);

            UnlockManager.Unlock(unlockKey, true);

            //Get last unlock data
            lastUnlock = UnlockManager.GetUnlockData(unlockKey);

            // Only ball and color unlocks change the visuals; any other type keeps whatever the
            // popup showed before.
            switch (lastUnlock.unlockType)
            {
                case UNLOCK_TYPE.ball:
                    BallSelectMenu.Instance.titleScreenMark.SetActive(true);
                    titleText.gameObject.SetActive(true);
                    paletteIcon.gameObject.SetActive(false);
                    ballImage.gameObject.SetActive(true);
                    Ball b = BallSelectMenu.GetBallByID(lastUnlock.storeID);
                    titleText.text = b.ballName;
                    titleText.text = LocalizationManager.GetLocalizedValue(b.localizationKey);
                    ballImage.sprite = b.ballImages[0].sprite;
                    break;

                case UNLOCK_TYPE.color:
                    PaletteSelectMenu.Instance.titleScreenMark.SetActive(true);
                    titleText.gameObject.SetActive(false);
                    paletteIcon.gameObject.SetActive(true);
                    ballImage.gameObject.SetActive(false);
                    paletteIcon.SetUp(lastUnlock.storeID);
                    break;
            }

            yield return null;
            ani.SetBool("Stop", true);
            ani.SetBool("Start", true);
            yield return null;
            ani.SetBool("Stop", false);
            ani.SetBool("Start", false);

            float timer = 0;
            // Unlock rewards wait 2.5 s of unscaled time, longer than the 2.35 s total of the coin
            // branch.
            while (timer < 2.5f)
            {
                timer += TimeManager.unscaledDeltaTime;
                yield return TimeManager.unscaledDeltaTime;
            }
        }

        // Reached by both branches. Only now does the background button accept input.
        skipAnimation.gameObject.SetActive(true);
        skipAnimation.AnimateIn();
        backgroundButton.interactable = true;
    }
    /// <summary>
    /// The first Simulate call restarts the system and advances it one frame, including children.
    /// The loop then advances it frame by frame without restarting until no particles remain.
    /// </summary>
    IEnumerator iUnscaledCoinParticle()
    {
        coinParticle.Simulate(TimeManager.unscaledDeltaTime, true, true);
        while (coinParticle.IsAlive())
        {
            coinParticle.Simulate(TimeManager.unscaledDeltaTime, true, false);
            yield return TimeManager.unscaledDeltaTime;
        }
        iUnscaledCoinParticleCoroutine = null;
    }

    public void CloseButton()
    {
        if (!GameManager.CanPressButton())
            return;

        GameManager.ButtonPressed(BUTTON_SOUND.backward);
        // A ball unlock becomes the active ball on close; a color unlock needs nothing here.
        if (!coinReward && lastUnlock != null)
        {
            switch (lastUnlock.unlockType)
            {
                case UNLOCK_TYPE.ball:
                    BallSelectMenu.Instance.SetActiveBallByID(lastUnlock.storeID);
                    break;

                case UNLOCK_TYPE.color:
                    break;
            }

        }
        NotificationManager.Instance.CloseButton();
    }

    public void CancleButton()
    {
        // Closes first and then, for a color unlock, restores the colors in use before it.
        NotificationManager.Instance.CloseButton();
        if (!coinReward && lastUnlock != null)
        {
            if (lastUnlock.unlockType == UNLOCK_TYPE.color)
            {
                ColorPaletteManager.RevertToLastColors();
            }
        }
    }

    private void OnDisable()
    {
        if (iUnscaledCoinParticleCoroutine != null)
            StopCoroutine(iUnscaledCoinParticleCoroutine);
        // Simulating zero seconds with restart rewinds the particles to their start, so a later
        // show begins from an empty system.
        coinParticle.Simulate(0, restart: true, withChildren: true);
    }
}
