/// <summary>
/// Notification popup type with no behavior beyond NotificationPopup.
/// </summary>
public class NotificationPopupSettings : NotificationPopup
{
}
