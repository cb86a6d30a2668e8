using UnityEngine;
#pragma warning disable

/// <summary>
/// ironSource rewarded video wrapper. Rewards go through LevelCreator.GiveReward.
/// </summary>
public class IS_RewardedAd : MonoBehaviour
{
    public static IS_RewardedAd Instance;

    /// <summary>
    /// Subscribes in Start, after IS_BannerAd.Awake has initialised the SDK.
    /// </summary>
    void Start()
    {
        Instance = this;

        IronSourceEvents.onRewardedVideoAdOpenedEvent += RewardedVideoAdOpenedEvent;
        IronSourceEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;
        IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += RewardedVideoAvailabilityChangedEvent;
        IronSourceEvents.onRewardedVideoAdStartedEvent += RewardedVideoAdStartedEvent;
        IronSourceEvents.onRewardedVideoAdEndedEvent += RewardedVideoAdEndedEvent;
        IronSourceEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
        IronSourceEvents.onRewardedVideoAdShowFailedEvent += RewardedVideoAdShowFailedEvent;
    }

    // Invoked when the RewardedVideo ad view has opened.
    // Your Activity will lose focus. Please avoid performing heavy 
    // tasks till the video ad will be closed.
    void RewardedVideoAdOpenedEvent()
    {
    }
    // Invoked when the RewardedVideo ad view is about to be closed.
    // Your activity will now regain its focus.
    void RewardedVideoAdClosedEvent()
    {
    }
    // Invoked when there is a change in the ad availability status.
    //@param - available - value will change to true when rewarded videos are available. 
    //You can then show the video by calling showRewardedVideo().
    // Value will change to false when no videos are available.
    void RewardedVideoAvailabilityChangedEvent(bool available)
    {
        // Availability is not kept. ShowRewarded asks the SDK directly each time.
    }
    // Invoked when the video ad starts playing.
    void RewardedVideoAdStartedEvent()
    {
    }
    // Invoked when the video ad finishes plaing.
    void RewardedVideoAdEndedEvent()
    {
    }
    //Invoked when the user completed the video and should be rewarded. 
    //If using server-to-server callbacks you may ignore this events and wait for the ironSource server callback.
    //@param - placement - placement object which contains the reward data
    void RewardedVideoAdRewardedEvent(IronSourcePlacement placement)
    {
        // Here the reward comes from the rewarded event, not from the close event as in the
        // Facebook wrapper.
        LevelCreator.Instance.GiveReward();
    }
    void RewardedVideoAdShowFailedEvent(IronSourceError error)
    {
        Debug.Log("IS rewarded video fail to show.");
    }

    /// <summary>
    /// Returns true only if a video was shown. When none is available it returns false without
    /// requesting a load.
    /// </summary>
    public bool ShowRewarded()
    {
        if (IronSource.Agent.isRewardedVideoAvailable())
        {
            IronSource.Agent.showRewardedVideo();
            return true;
        }

        return false;
    }
}
