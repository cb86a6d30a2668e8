using UnityEngine;
using UnityEngine.SceneManagement;
#pragma warning disable

/// <summary>
/// ironSource banner wrapper. Its Awake also initialises the ironSource SDK, which the interstitial
/// and rewarded wrappers rely on.
/// </summary>
public class IS_BannerAd : MonoBehaviour
{
    public static IS_BannerAd Instance;

    void Awake()
    {
        Instance = this;

        // Init runs in Awake, ahead of every Start, so the IS_ classes that hook events in Start
        // find the agent ready.
        IronSource.Agent.init(StaticAdsString.IS_AppKey);
        IronSource.Agent.validateIntegration();

        IronSourceEvents.onBannerAdLoadedEvent += BannerAdLoadedEvent;
        IronSourceEvents.onBannerAdLoadFailedEvent += BannerAdLoadFailedEvent;
        IronSourceEvents.onBannerAdClickedEvent += BannerAdClickedEvent;
        IronSourceEvents.onBannerAdScreenPresentedEvent += BannerAdScreenPresentedEvent;
        IronSourceEvents.onBannerAdScreenDismissedEvent += BannerAdScreenDismissedEvent;
        IronSourceEvents.onBannerAdLeftApplicationEvent += BannerAdLeftApplicationEvent;
    }

    //Invoked once the banner has loaded
    void BannerAdLoadedEvent()
    {
        // Resets AdManager's banner counter once a banner has loaded.
        AdManager.BannerStackCnt = 0;
    }
    //Invoked when the banner loading process has failed.
    //@param error - contains information about the failure.
    void BannerAdLoadFailedEvent(IronSourceError error)
    {
        Debug.Log("IS banner fail to load. " + error);
    }
    // Invoked when end user clicks on the banner ad
    void BannerAdClickedEvent()
    {
    }
    //Notifies the presentation of a full screen content following user click
    void BannerAdScreenPresentedEvent()
    {
    }
    //Notifies the presented screen has been dismissed
    void BannerAdScreenDismissedEvent()
    {
    }
    //Invoked when the user leaves the app
    void BannerAdLeftApplicationEvent()
    {
    }

    public void LoadBanner()
    {
        // Requests a 340x50 banner anchored to the bottom of the screen. Showing and hiding it
        // afterwards go through DisplayBanner and HideBanner.
        IronSource.Agent.loadBanner(new IronSourceBannerSize(340, 50), IronSourceBannerPosition.BOTTOM);
    }
    public void HideBanner()
    {
        IronSource.Agent.hideBanner();
    }
    public void DisplayBanner()
    {
        IronSource.Agent.displayBanner();
    }
    public void DestroyBanner()
    {
        IronSource.Agent.destroyBanner();
    }

}
