/*
 * Wraps the Google Mobile Ads reward-based video singleton as the admob entry of AdManager's
 * rewarded waterfall. Start records the component as _Instance and initialises the SDK.
 * RequestRewardBasedVideo must run before showing or reloading, because both read the field it
 * sets. A show succeeds only for a video that is already loaded. A close queues the next load, and
 * a finished view hands the reward to the level logic.
 */
using GoogleMobileAds.Api;
using UnityEngine;

public class A_RewardedAd : MonoBehaviour
{
    public static A_RewardedAd _Instance;
    private RewardBasedVideoAd rewardBasedVideo;
    private AdRequest request;

    public void Start()
    {
        _Instance = this;
        MobileAds.Initialize(StaticAdsString.A_AppId);
    }

    /// <summary>
    /// Each call subscribes the handlers again on the shared singleton, adding one more
    /// subscription per event.
    /// </summary>
    public void RequestRewardBasedVideo()
    {
        // Get singleton reward based video ad reference.
        rewardBasedVideo = RewardBasedVideoAd.Instance;
        // Called when an ad request has successfully loaded.
        rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
        // Called when an ad request failed to load.
        rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
        rewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
        rewardBasedVideo.OnAdStarted += HandleRewardBasedVideoStarted;
        rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
        rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
        rewardBasedVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;
        // Load the rewarded video ad with the request.
        request = new AdRequest.Builder().
            AddTestDevice("TEST_DEVICE_ID_1")
            .AddTestDevice("TEST_DEVICE_ID_2")
               .AddTestDevice("TEST_DEVICE_ID_3")
               .AddTestDevice("TEST_DEVICE_ID_4")
               .AddTestDevice("TEST_DEVICE_ID_5")
               .AddTestDevice("TEST_DEVICE_ID_6")
            .Build();
        // The ad unit id is read from StaticAdsString at call time. AdManager calls this from
        // LoadAllAds, after copying any fetched admob ids.
        rewardBasedVideo.LoadAd(request, StaticAdsString.A_RewardedId);
    }

    /// <summary>
    /// Returns true only when a loaded video was shown. Otherwise it requests a load and returns
    /// false, which tells AdManager to try the next network.
    /// </summary>
    public bool ShowRewardedAd()
    {
        if (rewardBasedVideo.IsLoaded())
        {
            rewardBasedVideo.Show();
            return true;
        }
        else
        {
            LoadRewardedAd();
            return false;
        }
    }

    public void LoadRewardedAd()
    {
        if (!rewardBasedVideo.IsLoaded())
        {
            rewardBasedVideo.LoadAd(request, StaticAdsString.A_RewardedId);
        }
    }

    public void HandleRewardBasedVideoLoaded(object sender, System.EventArgs args)
    {

    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
    }

    public void HandleRewardBasedVideoOpened(object sender, System.EventArgs args)
    {
    }

    public void HandleRewardBasedVideoStarted(object sender, System.EventArgs args)
    {
    }

    public void HandleRewardBasedVideoClosed(object sender, System.EventArgs args)
    {
        // Preloads the next video as soon as one closes, so a later ShowRewardedAd can succeed.
        LoadRewardedAd();
    }

    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        // The reward type and amount from the network are ignored; the game decides the reward.
        LevelCreator.Instance.GiveReward();

    }

    public void HandleRewardBasedVideoLeftApplication(object sender, System.EventArgs args)
    {
    }
}
