/*
 * When shown, grants a random 10–50 coins and displays the count beside the notification text.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class NotificationPopupRewardCoin : NotificationPopup
{
    [SerializeField] public Text text;
    [SerializeField] public Text coinText;

    public override void EnableWithContent(NotificationContent _notification)
    {
        base.EnableWithContent(_notification);
        text.text = _notification.displayText;

        // The integer Random.Range excludes its upper bound, so 51 yields values from 10 to 50.
        int coin = Random.Range(10, 51);
        CoinDisplay.AddCoin(coin);

        text.text = notification.displayText;
        coinText.text = coin.ToString();     
    }

    IEnumerator RewardAnimation()
    {
        yield return null;
    }
}
