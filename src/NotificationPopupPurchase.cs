/*
 * Purchase popup that fills the description and price labels from the notification and keeps its
 * callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class NotificationPopupPurchase : NotificationPopup
{

    public Text text;
    public Text priceText;
    System.Action callback;

    public override void EnableWithContent(NotificationContent _notification)
    {
        base.EnableWithContent(_notification);
        text.text = _notification.displayText;
        callback = _notification.callback;
        priceText.text = _notification.price;
    }

    /// <summary>
    /// Buys the store item of the content stored by EnableWithContent, so that method must have run
    /// first.
    /// </summary>
    public void PurchaseButton()
    {
        IAPManager.PurchaseClicked(notification.storeID);
    }
}
