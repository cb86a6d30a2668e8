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

        /// <summary>
        /// Raises AdViewDidLoad before LoadAd returns. The real plug-in loads over the network and
        /// raises it later.
        /// </summary>
        public void LoadAd()
        {
            AdViewDidLoad?.Invoke();
        }

        /// <summary>
        /// The position is ignored here and the banner is only printed. The real AdView places it
        /// at the top or bottom of the screen.
        /// </summary>
        public bool Show(AdPosition position)
        {
            Engine.Print("[ad] Audience Network banner " + placementId);
            return true;
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// What the interstitial and the rewarded video share: a load fills at once, and a show of a
    /// loaded ad raises what the kind reports, then stays unloaded until the next load.
    /// </summary>
    public abstract class FullScreenAd
    {
        readonly string line;
        bool loaded;

        protected FullScreenAd(string line)
        {
            this.line = line;
        }

        public void Register(GameObject gameObject)
        {
        }

        public void Dispose()
        {
        }

        protected void Fill(Action didLoad)
        {
            loaded = true;
            didLoad?.Invoke();
        }

        protected bool Present(Action watched)
        {
            if (!loaded)
            {
                return false;
            }
            loaded = false;
            Engine.ShowAd(line, watched);
            return true;
        }
    }

    public class InterstitialAd : FullScreenAd
    {
        public Action InterstitialAdDidLoad { get; set; }
        public Action<string> InterstitialAdDidFailWithError { get; set; }
        public Action InterstitialAdWillLogImpression { get; set; }
        public Action InterstitialAdDidClose { get; set; }

        public InterstitialAd(string placementId) : base("Audience Network interstitial " + placementId)
        {
        }

        public void LoadAd()
        {
            Fill(InterstitialAdDidLoad);
        }

        public bool Show()
        {
            return Present(() =>
            {
                InterstitialAdWillLogImpression?.Invoke();
                InterstitialAdDidClose?.Invoke();
            });
        }
    }

    public class RewardedVideoAd : FullScreenAd
    {
        public Action RewardedVideoAdDidLoad { get; set; }
        public Action<string> RewardedVideoAdDidFailWithError { get; set; }
        public Action RewardedVideoAdWillLogImpression { get; set; }
        public Action RewardedVideoAdDidClick { get; set; }
        public Action RewardedVideoAdDidSucceed { get; set; }
        public Action RewardedVideoAdDidFail { get; set; }
        public Action RewardedVideoAdDidClose { get; set; }
        public Action rewardedVideoAdActivityDestroyed { get; set; }

        public RewardedVideoAd(string placementId, RewardData rewardData = null) : base("Audience Network rewarded video " + placementId)
        {
        }

        public void LoadAd()
        {
            Fill(RewardedVideoAdDidLoad);
        }

        public bool Show()
        {
            return Present(() =>
            {
                RewardedVideoAdWillLogImpression?.Invoke();
                RewardedVideoAdDidSucceed?.Invoke();
                RewardedVideoAdDidClose?.Invoke();
            });
        }
    }
}
