using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// AdMob interstitial wrapper; keeps one ad loaded and reloads after each close.
/// </summary>
public class A_FullScreenAd : MonoBehaviour
{
    public static A_FullScreenAd _Instance;
    private InterstitialAd interstitial;
    private AdRequest request;

    void Start()
    {
        _Instance = this;
        MobileAds.Initialize(StaticAdsString.A_AppId);
    }

    public void RequestInterstitial()
    {
        // Initialize an InterstitialAd.
        interstitial = new InterstitialAd(StaticAdsString.A_InterstitialId);
        // Called when an ad request has successfully loaded.
        interstitial.OnAdLoaded += HandleOnAdLoaded;
        // Called when an ad request failed to load.
        interstitial.OnAdFailedToLoad += HandleOnAdFailedToLoad;
        // Called when an ad is shown.
        interstitial.OnAdOpening += HandleOnAdOpened;
        // Called when the ad is closed.
        interstitial.OnAdClosed += HandleOnAdClosed;
        // Called when the ad click caused the user to leave the application.
        interstitial.OnAdLeavingApplication += HandleOnAdLeavingApplication;

        // Add TestDevice for testing
        request = new AdRequest.Builder().
            AddTestDevice("TEST_DEVICE_ID_1").
            AddTestDevice("TEST_DEVICE_ID_2")
               .AddTestDevice("TEST_DEVICE_ID_3")
               .AddTestDevice("TEST_DEVICE_ID_4")
               .AddTestDevice("TEST_DEVICE_ID_5")
               .AddTestDevice("TEST_DEVICE_ID_6")
            .Build();
        // Load the interstitial with the request.
        interstitial.LoadAd(request);
    }

    public bool ShowFullScreenAd()
    {
        // Assumes RequestInterstitial has already run; interstitial is null before that.
        if (interstitial.IsLoaded())
        {
            interstitial.Show();
            return true;
        }
        else
        {
            // A failed show triggers a reload so the next attempt may succeed.
            LoadFullScreenAd();
            return false;
        }
    }

    public void LoadFullScreenAd()
    {
        if (!interstitial.IsLoaded())
        {
            interstitial.LoadAd(request);
        }
    }
    // ------------------------------------------
    //  When the FullScreen content has  Loaded 
    //-------------------------------------------
    public void HandleOnAdLoaded(object sender, System.EventArgs args)
    {
    }
    //-----------------------------------------------
    // when the Full Screen content has not Loaded
    //----------------------------------------------
    public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {

    }

    public void HandleOnAdOpened(object sender, System.EventArgs args)
    {

    }

    public void HandleOnAdClosed(object sender, System.EventArgs args)
    {
        // Each shown interstitial is single-use, so a new one is requested once it closes.
        RequestInterstitial();

    }

    public void HandleOnAdLeavingApplication(object sender, System.EventArgs args)
    {

    }

}
