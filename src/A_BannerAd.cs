using UnityEngine;
using GoogleMobileAds.Api;
/// <summary>
/// AdMob banner; reports load failure to AdManager so the next banner provider is tried.
/// </summary>
public class A_BannerAd : MonoBehaviour
{
    public static A_BannerAd _Instance;
    private BannerView bannerView;
    public bool isLoaded;
    private AdRequest request;

    void Start()
    {
        _Instance = this;
        MobileAds.Initialize(StaticAdsString.A_AppId);
    }

    public void RequestBanner()
    {
        // The old banner is destroyed before a new one is created, so only one BannerView exists
        // at a time.
        HideBannerAd();
        AdSize adSize = new AdSize(340, 50);
        bannerView = new BannerView(StaticAdsString.A_BannerId, adSize, AdPosition.Bottom);
        //Called when an ad request has successfully loaded.
        bannerView.OnAdLoaded += HandleOnAdLoaded;
        //Called when an ad request failed to load.
        bannerView.OnAdFailedToLoad += HandleOnAdFailedToLoad;
        //Called when an ad is clicked.
        bannerView.OnAdOpening += HandleOnAdOpened;
        //Called when the user returned from the app after an ad click.
        bannerView.OnAdClosed += HandleOnAdClosed;
        //Called when the ad click caused the user to leave the application.
        bannerView.OnAdLeavingApplication += HandleOnAdLeavingApplication;
        // Load the banner with the request.
        request = new AdRequest.Builder().AddTestDevice("TEST_DEVICE_ID_1")
                .AddTestDevice("TEST_DEVICE_ID_2")
                .AddTestDevice("TEST_DEVICE_ID_3")
                .AddTestDevice("TEST_DEVICE_ID_4")
                .AddTestDevice("TEST_DEVICE_ID_5")
                .AddTestDevice("TEST_DEVICE_ID_6")
            .Build();
        bannerView.LoadAd(request);
    }

    public void HandleOnAdLoaded(object sender, System.EventArgs args)
    {
        isLoaded = true;
        bannerView.Show();
        // A successful load resets the fallback chain so the next ShowBannerAd starts from the top
        // priority.
        AdManager.BannerStackCnt = 0;
    }

    public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        isLoaded = false;
        // Moves on to the next banner provider in the priority list.
        AdManager._Instance.SetBannerStackCnt();
    }

    public void HandleOnAdOpened(object sender, System.EventArgs args)
    {
    }

    public void HandleOnAdClosed(object sender, System.EventArgs args)
    {
        isLoaded = false;
    }

    public void HandleOnAdLeavingApplication(object sender, System.EventArgs args)
    {
    }

    public void HideBannerAd()
    {
        if (bannerView != null)
        {
            bannerView.Destroy();
        }
    }
}
