// Stand-in for the Google Mobile Ads (AdMob) plug-in: every load fills at once; a shown ad is
// printed and raises its callbacks on the next frame, then stays unloaded until the next load. An
// interstitial is single-use: once shown, it loads no more.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId)
        {
        }
    }

    public class AdRequest
    {
        public class Builder
        {
            public Builder AddTestDevice(string deviceId)
            {
                return this;
            }

            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdSize
    {
        public readonly int Width, Height;

        public AdSize(int width, int height)
        {
            Width = width;
            Height = height;
        }
    }

    public enum AdPosition
    {
        Top,
        Bottom
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message;
    }

    public class Reward : EventArgs
    {
    }

    public class BannerView
    {
        readonly string adUnitId;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            this.adUnitId = adUnitId;
        }

        /// <summary>
        /// Ignores the request and raises OnAdLoaded before returning. The real SDK loads over the
        /// network and raises the event later.
        /// </summary>
        public void LoadAd(AdRequest request)
        {
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Only prints, where the real BannerView draws the ad on screen at its position.
        /// </summary>
        public void Show()
        {
            Engine.Print("[ad] AdMob banner " + adUnitId);
        }

        public void Destroy()
        {
        }
    }

    /// <summary>
    /// What the interstitial and the rewarded video share: a load fills at once, and a show raises
    /// opening, what the kind adds, then closed.
    /// </summary>
    public abstract class FullScreenAd
    {
        bool loaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        protected void Fill()
        {
            loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        protected void Present(string line, Action watched)
        {
            if (!loaded)
            {
                return;
            }
            loaded = false;
            Engine.ShowAd(line, () =>
            {
                OnAdOpening?.Invoke(this, EventArgs.Empty);
                watched();
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            });
        }
    }

    public class InterstitialAd : FullScreenAd
    {
        readonly string adUnitId;
        bool shown;

        public InterstitialAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            if (!shown)
            {
                Fill();
            }
        }

        public void Show()
        {
            shown = shown || IsLoaded();
            Present("AdMob interstitial " + adUnitId, () => { });
        }
    }

    public class RewardBasedVideoAd : FullScreenAd
    {
        static RewardBasedVideoAd instance = new RewardBasedVideoAd();
        string adUnitId;

        static RewardBasedVideoAd()
        {
            Engine.Resetting += () => instance = new RewardBasedVideoAd();
        }

        public static RewardBasedVideoAd Instance
        {
            get { return instance; }
        }

        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            this.adUnitId = adUnitId;
            Fill();
        }

        public void Show()
        {
            Present("AdMob rewarded video " + adUnitId, () =>
            {
                OnAdStarted?.Invoke(this, EventArgs.Empty);
                OnAdRewarded?.Invoke(this, new Reward());
            });
        }
    }
}
