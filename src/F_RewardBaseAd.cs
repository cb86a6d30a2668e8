using UnityEngine;
using UnityEngine.SceneManagement;

using AudienceNetwork;


/// <summary>
/// Facebook Audience Network rewarded video wrapper. Whichever instance wakes last becomes
/// _Instance.
/// </summary>
public class F_RewardBaseAd : MonoBehaviour
{
    public static F_RewardBaseAd _Instance;
    private RewardedVideoAd rewardedVideoAd;

    // rewarded video status
    private bool isLoaded;
    private bool didClose;

    private void Awake()
    {
        _Instance = this;
    }

    /// <summary>
    /// Disposes the previous ad object, builds a fresh one, wires its callbacks and starts a load.
    /// The close callback calls this again, so a new ad starts loading after each one is shown.
    /// </summary>
    public void LoadRewardedVideo()
    {
        if (rewardedVideoAd != null)
        {
            rewardedVideoAd.Dispose();
        }

        RewardData rewardData = new RewardData()
        {
            UserId = "USER_ID",
            Currency = "REWARD_ID"
        };

        rewardedVideoAd = new RewardedVideoAd(StaticAdsString.F_RewardedId, rewardData);
        rewardedVideoAd.Register(this.gameObject);

        // Set delegates for get callback
        rewardedVideoAd.RewardedVideoAdDidLoad = delegate () // the callback when rewarded video ad loaded
        {
            // Only a completed load makes the ad showable. Clearing didClose lets the
            // destroyed-activity check apply to this ad.
            isLoaded = true;
            didClose = false;
        };
        rewardedVideoAd.RewardedVideoAdDidFailWithError = delegate (string error) // the callback when rewarded video ad load failed
        {
        };
        rewardedVideoAd.RewardedVideoAdWillLogImpression = delegate () // the callback when the impression event is on its way to Facebook’s servers, after the ad content has rendered on the screen.
        {
        };
        rewardedVideoAd.RewardedVideoAdDidClick = delegate ()
        {
        };
        rewardedVideoAd.RewardedVideoAdDidSucceed = delegate ()
        {
        };
        rewardedVideoAd.RewardedVideoAdDidFail = delegate ()
        {
        };

        rewardedVideoAd.RewardedVideoAdDidClose = delegate () // the callback when rewarded video ad is closed
        {
            // The reward is granted when the ad closes, however the viewing ended.
            LevelCreator.Instance.GiveReward();

            didClose = true;

            if (rewardedVideoAd != null)
            {
                rewardedVideoAd.Dispose();
            }

            // Reload straight away so the next ShowRewardedVideo call can succeed.
            LoadRewardedVideo();
        };

        rewardedVideoAd.rewardedVideoAdActivityDestroyed = delegate () // the callback when the ad activity is destroyed
        {
            // If the activity is destroyed without a close callback, GiveReward has not run for
            // this ad.
            if (!didClose)
            {
                Debug.Log("=== Facebook Rewarded video activity destroyed without being closed first.");
                Debug.Log("=== Facebook Game should resume. User should not get a reward.");
            }
        };

        rewardedVideoAd.LoadAd();
    }

    public void LoadRewardBaseAd()
    {
        // Does nothing until LoadRewardedVideo has created the first ad object.
        if (!isLoaded && rewardedVideoAd != null)
        {
            LoadRewardedVideo();
        }
    }

    public bool ShowRewardedVideo()
    {
        if (rewardedVideoAd != null)
        {
            if (isLoaded)
            {
                rewardedVideoAd.Show();
                // Cleared on show so the same ad is never shown twice. The close callback starts
                // the next load.
                isLoaded = false;
                return true;
            }

            else
            {
                // Not ready yet, so request a load and return false to let the caller fall back.
                LoadRewardBaseAd();
                return false;
            }
        }

        return false;
    }

    private void OnDestroy()
    {
        if (rewardedVideoAd != null)
        {
            rewardedVideoAd.Dispose();
        }
    }

    public void NextScene()
    {
        SceneManager.LoadScene("NativeAdScene");
    }
}
