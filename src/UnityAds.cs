/*
 * Wraps Unity Ads. Each show call first initializes the SDK if needed, shows the placement only
 * when it is ready, and returns whether an ad was started, so a caller can react to false.
 * Rewarded views report their outcome through HandleShowResult.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAds : MonoBehaviour {

    /// <summary>
    /// Set in Start, so it stays null until this component has started.
    /// </summary>
    public static UnityAds _Instance;

    void Start()
    {
        _Instance = this;
    }

    public void InitializeAds()
    {
        if (!Advertisement.isInitialized)
        {
            Advertisement.Initialize(StaticAdsString.U_GameID);
        }
    }

    public bool U_ShowFullScreenAd()
    {
        InitializeAds();
        if (Advertisement.IsReady("video"))
        {
            Advertisement.Show("video");
            return true;
        }

        return false;
    }

    

    public bool U_ShowRewardbaseAd()
    {
        InitializeAds();
        if (Advertisement.IsReady("rewardedVideo"))
        {
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
            return true;
        }

        return false;

    }

    void HandleShowResult(ShowResult result)
    {
        // Only a finished view grants the reward through LevelCreator; skipped and failed views
        // are just logged.
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("=== unity The ad was successfully shown.");
                LevelCreator.Instance.GiveReward();
                break;
            case ShowResult.Skipped:
                Debug.Log("=== unity The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("=== unity The ad failed to be shown.");
                break;
        }
    }


}
