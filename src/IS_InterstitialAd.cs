using UnityEngine;
using UnityEngine.SceneManagement;
#pragma warning disable

/// <summary>
/// ironSource interstitial wrapper. After each close it starts loading the next ad.
/// </summary>
public class IS_InterstitialAd : MonoBehaviour
{
    public static IS_InterstitialAd Instance;

    /// <summary>
    /// Handlers are attached in Start, after the SDK was initialised in IS_BannerAd.Awake. Each
    /// instance that starts adds its own set of handlers.
    /// </summary>
    void Start()
    {
        Instance = this;

        IronSourceEvents.onInterstitialAdReadyEvent += InterstitialAdReadyEvent;
        IronSourceEvents.onInterstitialAdLoadFailedEvent += InterstitialAdLoadFailedEvent;
        IronSourceEvents.onInterstitialAdShowSucceededEvent += InterstitialAdShowSucceededEvent;
        IronSourceEvents.onInterstitialAdShowFailedEvent += InterstitialAdShowFailedEvent;
        IronSourceEvents.onInterstitialAdClickedEvent += InterstitialAdClickedEvent;
        IronSourceEvents.onInterstitialAdOpenedEvent += InterstitialAdOpenedEvent;
        IronSourceEvents.onInterstitialAdClosedEvent += InterstitialAdClosedEvent;
    }

    //Invoked when the interstitial ad has failed to load.
    //@param error - contains information about the failure.
    void InterstitialAdLoadFailedEvent(IronSourceError error)
    {
        Debug.Log("IS Interstitial fail to load.");
    }
    // Invoked right before the Interstitial screen is about to open.
    void InterstitialAdShowSucceededEvent()
    {
    }
    //Invoked when the ad fails to show.
    void InterstitialAdShowFailedEvent(IronSourceError error)
    {
    }
    // Invoked when end user clicked on the interstitial ad
    void InterstitialAdClickedEvent()
    {
    }
    //Invoked when the interstitial ad closed and the user goes back to the application screen.
    void InterstitialAdClosedEvent()
    {
        // Load the next interstitial right after one closes, so one is usually ready by the next
        // show request.
        LoadInterstitial();
    }

    void InterstitialAdReadyEvent()
    {
    }
    // Invoked when the Interstitial Ad Unit has opened. This is the impression indication.
    void InterstitialAdOpenedEvent()
    {
    }

    public void LoadInterstitial()
    {
        IronSource.Agent.loadInterstitial();
    }
    /// <summary>
    /// Returns true only when an ad was actually shown. Otherwise it requests a load and returns
    /// false, so the caller can skip or fall back.
    /// </summary>
    public bool ShowInterstitial()
    {
        if (IronSource.Agent.isInterstitialReady())
        {
            IronSource.Agent.showInterstitial();
            return true;
        }
        else
        {
            LoadInterstitial();
            return false;
        }
    }
}
