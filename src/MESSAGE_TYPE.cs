/// <summary>
/// The kind of a queued notification; NotificationManager shows the popup set for it.
/// </summary>
public enum MESSAGE_TYPE
{
    settings,
    purchase,
    error,
    reward,
    rewardCoin,
    rewardCoinDouble
}
