/*
 * Base popup that keeps the last content passed in; subclasses override EnableWithContent and call
 * this first.
 */
using UnityEngine;
using UnityEngine.UI;

public class NotificationPopup : MonoBehaviour
{
    public NotificationContent notification;
    public virtual void EnableWithContent(NotificationContent _notification)
    {
        notification = _notification;
    }
}
