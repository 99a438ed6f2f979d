/*
 * Retry popup that, after the base stores the content, shows its ad button only when
 * GameManager.Instance.retryWithAd is false; coinButton is left as it is.
 */
using UnityEngine;
using UnityEngine.UI;

public class NotificationPopupRetry : NotificationPopup
{

    public GameObject adButton;
    public GameObject coinButton;

    public override void EnableWithContent(NotificationContent _notification)
    {
        base.EnableWithContent(_notification);
        if (!GameManager.Instance.retryWithAd)
        {
            adButton.SetActive(true);
        }
        else
        {
            adButton.SetActive(false);
        }
    }
}
