// Stand-in for the Facebook Audience Network plug-in: every load fills at once; a shown ad is
// printed and raises its callbacks on the next frame, then stays unloaded until the next load.
using System;
using UnityEngine;

namespace AudienceNetwork
{
    public enum AdSize
    {
        BANNER_HEIGHT_50
    }

    public enum AdPosition
    {
        TOP,
        BOTTOM
    }

    public class RewardData
    {
        public string UserId;
        public string Currency;
    }

    public class AdView
    {
        readonly string placementId;

        public Action AdViewDidLoad { get; set; }
        public Action<string> AdViewDidFailWithError { get; set; }

        public AdView(string placementId, AdSize size)
        {
            this.placementId = placementId;
        }

        public void Register(GameObject gameObject)
        {
        }

        public void LoadAd()
        {
            AdViewDidLoad?.Invoke();
        }

        public bool Show(AdPosition position)
        {
            Engine.Print("[ad] Audience Network banner " + placementId);
            return true;
        }

        public void Dispose()
        {
        }
    }

    public class InterstitialAd
    {
        readonly string placementId;
        bool loaded;

        public Action InterstitialAdDidLoad { get; set; }
        public Action<string> InterstitialAdDidFailWithError { get; set; }
        public Action InterstitialAdWillLogImpression { get; set; }
        public Action InterstitialAdDidClose { get; set; }

        public InterstitialAd(string placementId)
        {
            this.placementId = placementId;
        }

        public void Register(GameObject gameObject)
        {
        }

        public void LoadAd()
        {
            loaded = true;
            InterstitialAdDidLoad?.Invoke();
        }

        public bool Show()
        {
            if (!loaded)
            {
                return false;
            }
            loaded = false;
            Engine.ShowAd("Audience Network interstitial " + placementId, () =>
            {
                InterstitialAdWillLogImpression?.Invoke();
                InterstitialAdDidClose?.Invoke();
            });
            return true;
        }

        public void Dispose()
        {
        }
    }

    public class RewardedVideoAd
    {
        readonly string placementId;
        bool loaded;

        public Action RewardedVideoAdDidLoad { get; set; }
        public Action<string> RewardedVideoAdDidFailWithError { get; set; }
        public Action RewardedVideoAdWillLogImpression { get; set; }
        public Action RewardedVideoAdDidClick { get; set; }
        public Action RewardedVideoAdDidSucceed { get; set; }
        public Action RewardedVideoAdDidFail { get; set; }
        public Action RewardedVideoAdDidClose { get; set; }
        public Action rewardedVideoAdActivityDestroyed { get; set; }

        public RewardedVideoAd(string placementId, RewardData rewardData = null)
        {
            this.placementId = placementId;
        }

        public void Register(GameObject gameObject)
        {
        }

        public void LoadAd()
        {
            loaded = true;
            RewardedVideoAdDidLoad?.Invoke();
        }

        public bool Show()
        {
            if (!loaded)
            {
                return false;
            }
            loaded = false;
            Engine.ShowAd("Audience Network rewarded video " + placementId, () =>
            {
                RewardedVideoAdWillLogImpression?.Invoke();
                RewardedVideoAdDidSucceed?.Invoke();
                RewardedVideoAdDidClose?.Invoke();
            });
            return true;
        }

        public void Dispose()
        {
        }
    }
}
