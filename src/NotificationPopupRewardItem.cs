/*
 * A gift popup. PurchaseButton runs an animation that spins and shrinks the gift. If the random
 * item is still locked, it then reveals and unlocks it; otherwise it grants 10–50 coins and
 * reveals the coin icon. The canPurchase flag blocks re-entry while the animation runs and is
 * restored at its end. Each phase advances its timer by twice the unscaled delta, so it lasts
 * about half a second.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class NotificationPopupRewardItem : NotificationPopup
{
    [SerializeField] public Text text;
    [SerializeField] public Text unlockText;
    [SerializeField] public Image giftIcon;
    [SerializeField] public Image rewardIcon;
    [SerializeField] public Image coinIcon;

    [SerializeField] public AnimationCurve scaleCurve;
    [SerializeField] public AnimationCurve rotationCurve;
    /// <summary>
    /// Cleared while RewardAnimation runs, so repeated presses cannot start overlapping animations.
    /// </summary>
    private bool canPurchase;
    /// <summary>
    /// A full turn about the X axis, used as the end of every spin.
    /// </summary>
    private Vector3 endRotation = new Vector3(360, 0, 0);

    /// <summary>
    /// Starting pose: gift at full size, reward and coin icons and label at scale zero.
    /// </summary>
    public override void EnableWithContent(NotificationContent _notification)
    {
        base.EnableWithContent(_notification);
        text.text = _notification.displayText;
        giftIcon.transform.localScale = Vector3.one;
        giftIcon.transform.rotation = Quaternion.identity;
        rewardIcon.transform.localScale = Vector3.zero;
        rewardIcon.transform.rotation = Quaternion.identity;
        coinIcon.transform.localScale = Vector3.zero;
        coinIcon.transform.rotation = Quaternion.identity;
        unlockText.transform.localScale = Vector3.zero;
        canPurchase = true;
    }

    public void PurchaseButton()
    {
        if (!canPurchase)
            return;

        // Runs on this component, so disabling the popup mid-animation leaves canPurchase false
        // until EnableWithContent sets it again.
        StartCoroutine(RewardAnimation());
    }

    IEnumerator RewardAnimation()
    {
        canPurchase = false;
        string randomRewardId = UnlockManager.GetRandomUnlock();
        UnlockData unlock = UnlockManager.GetUnlockData(randomRewardId);
        yield return null;

        //Do animation
        float timer = 0;
        // Progress reaches 1 after about 0.5 s. The curves map it to Lerp factors, and on the last
        // frame they may be sampled slightly past 1.
        while (timer < 1)
        {
            timer += TimeManager.unscaledDeltaTime * 2;
            giftIcon.transform.rotation = Quaternion.Euler(Vector3.Lerp(Vector3.zero, endRotation, rotationCurve.Evaluate(timer)));
            giftIcon.transform.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, scaleCurve.Evaluate(timer));
            yield return null;
        }

        timer = 0;
        //Check if item is already unlock and display coins if yes
        if (!UnlockManager.GetUnlockState(randomRewardId))
        {
            unlockText.text = unlock.name;
            while (timer < 1)
            {
                timer += TimeManager.unscaledDeltaTime * 2;
                rewardIcon.transform.rotation = Quaternion.Euler(Vector3.Lerp(Vector3.zero, endRotation, rotationCurve.Evaluate(timer)));

                rewardIcon.transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, scaleCurve.Evaluate(timer));
                unlockText.transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, scaleCurve.Evaluate(timer));
                yield return null;
            }
            //new ball unlock
            UnlockManager.Unlock(randomRewardId, true);
        }
        else//Already unlocked give coins
        {
            // The upper bound is exclusive, giving 10 to 50 coins.
            int randomCoin = Random.Range(10, 51);
            CoinDisplay.AddCoin(randomCoin);
            unlockText.text = randomCoin.ToString();
            while (timer < 1)
            {
                timer += TimeManager.unscaledDeltaTime * 2;
                coinIcon.transform.rotation = Quaternion.Euler(Vector3.Lerp(Vector3.zero, endRotation, rotationCurve.Evaluate(timer)));

                coinIcon.transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, scaleCurve.Evaluate(timer));
                unlockText.transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, scaleCurve.Evaluate(timer));
                yield return null;
            }
        }

        // Re-enables the button only after the whole reveal has played.
        canPurchase = true;
    }
}
