/*
 * Error popup that stores the notification through the base class and puts its display text in the
 * label.
 */
using UnityEngine;
using UnityEngine.UI;

public class NotificationPopupError : NotificationPopup {

    public Text text;

    public override void EnableWithContent(NotificationContent _notification)
    {
        base.EnableWithContent(_notification);
        text.text = _notification.displayText;
    }
}
