using UnityEngine;

using AudienceNetwork;

/// <summary>
/// Facebook Audience Network banner; reports load failure to AdManager so the next banner provider
/// is tried.
/// </summary>
public class F_BannerAd : MonoBehaviour
{
    public static F_BannerAd _Instance;
    private AdView adView;

    private void Awake()
    {
        _Instance = this;
    }

    public void LoadBanner()
    {
        // The old banner is disposed before a new one is created, so only one AdView exists at a
        // time.
        if (adView != null)
        {
            adView.Dispose();
        }
        adView = new AdView(StaticAdsString.F_BannerId, AdSize.BANNER_HEIGHT_50);
        adView.Register(this.gameObject);

        adView.AdViewDidLoad = delegate ()
        {
            adView.Show(AdPosition.BOTTOM);
            // A loaded banner resets the fallback chain to the top priority.
            AdManager.BannerStackCnt = 0;
        };
        adView.AdViewDidFailWithError = delegate (string error)
        {
            AdManager._Instance.SetBannerStackCnt();
        };

        adView.LoadAd();
    }
}
