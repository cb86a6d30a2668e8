using UnityEngine;

using AudienceNetwork;

/// <summary>
/// Facebook Audience Network interstitial wrapper; keeps one ad loaded and reloads after each
/// close.
/// </summary>
public class F_FullScreenAd : MonoBehaviour
{
    public static F_FullScreenAd _Instance;
    private InterstitialAd interstitialAd;
    private bool isLoaded;

    private void Awake()
    {
        _Instance = this;
    }

    /// <summary>
    /// Disposes the previous ad object, builds a fresh one, wires its callbacks and starts a load.
    /// The close callback calls this again, so a new ad starts loading after each one is shown.
    /// </summary>
    public void LoadInterstitial()
    {
        if (interstitialAd != null)
        {
            interstitialAd.Dispose();
        }
        interstitialAd = new InterstitialAd(StaticAdsString.F_InterstitialId);
        interstitialAd.Register(this.gameObject);

        interstitialAd.InterstitialAdDidLoad = delegate ()
        {
            isLoaded = true;
        };
        interstitialAd.InterstitialAdDidFailWithError = delegate (string error)
        {
            Debug.Log("=== Facebook interstitial failed to load: " + error);
        };
        interstitialAd.InterstitialAdDidClose = delegate ()
        {
            LoadInterstitial();
        };

        interstitialAd.LoadAd();
    }

    /// <summary>
    /// Returns true only when a loaded ad was shown; otherwise starts a load and returns false so
    /// the caller falls back.
    /// </summary>
    public bool ShowFullScreenAd()
    {
        if (isLoaded)
        {
            interstitialAd.Show();
            isLoaded = false;
            return true;
        }

        LoadInterstitial();
        return false;
    }
}
