/// <summary>
/// One queued message: its type picks the popup, the rest fills it.
/// </summary>
public class NotificationContent
{
    public MESSAGE_TYPE type;
    public string displayText;
    public string storeID;
    public UNLOCK_TYPE unlockType;
    public string price;
    public System.Action callback;

    public NotificationContent(MESSAGE_TYPE _type, string _displayText = "", string _storeID = "", UNLOCK_TYPE _unlockType = UNLOCK_TYPE.ball, string _price = "", System.Action _callback = null)
    {
        type = _type;
        displayText = _displayText;
        storeID = _storeID;
        unlockType = _unlockType;
        price = _price;
        callback = _callback;
    }
}
