using UnityEngine.Advertisements;

/// <summary>
/// Shows ads through the ad service; a rewarded ad hands its result to the callback.
/// </summary>
public static class AdManager
{
    public static void ShowAd()
    {
        Advertisement.Show("video");
    }

    public static void ShowRewardedAd(System.Action<ShowResult> _callback)
    {
        Advertisement.Show("rewardedVideo", new ShowOptions { resultCallback = _callback });
    }
}
