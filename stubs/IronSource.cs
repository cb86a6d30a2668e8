// Stand-in for the ironSource mediation SDK: a banner or interstitial load fills at once, the
// rewarded video is available once init ran, and a shown ad is printed and raises its events on
// the next frame; the rewarded video is available again after it closes.
using System;
using UnityEngine;

public class IronSource
{
    static IronSource agent = new IronSource();
    bool interstitialReady, rewardedAvailable;

    static IronSource()
    {
        Engine.Resetting += () => agent = new IronSource();
    }

    public static IronSource Agent
    {
        get { return agent; }
    }

    public void init(string appKey)
    {
        rewardedAvailable = true;
    }

    public void validateIntegration()
    {
    }

    public void loadBanner(IronSourceBannerSize size, IronSourceBannerPosition position)
    {
        Engine.Print("[ad] ironSource banner");
        IronSourceEvents.onBannerAdLoadedEvent?.Invoke();
    }

    /// <summary>
    /// Does nothing here; the real SDK hides the banner, and displayBanner and destroyBanner
    /// likewise do nothing where it shows or removes it.
    /// </summary>
    public void hideBanner()
    {
    }

    public void displayBanner()
    {
    }

    public void destroyBanner()
    {
    }

    public void loadInterstitial()
    {
        interstitialReady = true;
        IronSourceEvents.onInterstitialAdReadyEvent?.Invoke();
    }

    public bool isInterstitialReady()
    {
        return interstitialReady;
    }

    public void showInterstitial()
    {
        if (!interstitialReady)
        {
            return;
        }
        interstitialReady = false;
        Engine.ShowAd("ironSource interstitial", () =>
        {
            IronSourceEvents.onInterstitialAdOpenedEvent?.Invoke();
            IronSourceEvents.onInterstitialAdShowSucceededEvent?.Invoke();
            IronSourceEvents.onInterstitialAdClosedEvent?.Invoke();
        });
    }

    public bool isRewardedVideoAvailable()
    {
        return rewardedAvailable;
    }

    public void showRewardedVideo()
    {
        if (!rewardedAvailable)
        {
            return;
        }
        rewardedAvailable = false;
        Engine.ShowAd("ironSource rewarded video", () =>
        {
            IronSourceEvents.onRewardedVideoAvailabilityChangedEvent?.Invoke(false);
            IronSourceEvents.onRewardedVideoAdOpenedEvent?.Invoke();
            IronSourceEvents.onRewardedVideoAdStartedEvent?.Invoke();
            IronSourceEvents.onRewardedVideoAdEndedEvent?.Invoke();
            // The reward is always this placement with amount 1. The real SDK reports the
            // placement and reward set up for the app on the ironSource side.
            IronSourceEvents.onRewardedVideoAdRewardedEvent?.Invoke(new IronSourcePlacement("DefaultRewardedVideo", "move", 1));
            IronSourceEvents.onRewardedVideoAdClosedEvent?.Invoke();
            rewardedAvailable = true;
            IronSourceEvents.onRewardedVideoAvailabilityChangedEvent?.Invoke(true);
        });
    }
}

public static class IronSourceEvents
{
    /// <summary>
    /// These are plain static fields here, so game code may assign them with = and a reset clears
    /// them by reflection. The real SDK declares them as events, which allow only += and -=.
    /// </summary>
    public static Action onBannerAdLoadedEvent;
    public static Action<IronSourceError> onBannerAdLoadFailedEvent;
    public static Action onBannerAdClickedEvent;
    public static Action onBannerAdScreenPresentedEvent;
    public static Action onBannerAdScreenDismissedEvent;
    public static Action onBannerAdLeftApplicationEvent;

    public static Action onInterstitialAdReadyEvent;
    public static Action<IronSourceError> onInterstitialAdLoadFailedEvent;
    public static Action onInterstitialAdShowSucceededEvent;
    public static Action<IronSourceError> onInterstitialAdShowFailedEvent;
    public static Action onInterstitialAdClickedEvent;
    public static Action onInterstitialAdOpenedEvent;
    public static Action onInterstitialAdClosedEvent;

    public static Action onRewardedVideoAdOpenedEvent;
    public static Action onRewardedVideoAdClosedEvent;
    public static Action<bool> onRewardedVideoAvailabilityChangedEvent;
    public static Action onRewardedVideoAdStartedEvent;
    public static Action onRewardedVideoAdEndedEvent;
    public static Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
    public static Action<IronSourceError> onRewardedVideoAdShowFailedEvent;

    static IronSourceEvents()
    {
        Engine.Resetting += () =>
        {
            foreach (var field in typeof(IronSourceEvents).GetFields())
            {
                field.SetValue(null, null);
            }
        };
    }
}

public class IronSourceBannerSize
{
    public readonly int Width, Height;

    public IronSourceBannerSize(int width, int height)
    {
        Width = width;
        Height = height;
    }
}

public enum IronSourceBannerPosition
{
    TOP,
    BOTTOM
}

public class IronSourceError
{
    public readonly int Code;
    public readonly string Description;

    public IronSourceError(int code, string description)
    {
        Code = code;
        Description = description;
    }

    public override string ToString()
    {
        return Code + " : " + Description;
    }
}

public class IronSourcePlacement
{
    public readonly string PlacementName, RewardName;
    public readonly int RewardAmount;

    public IronSourcePlacement(string placementName, string rewardName, int rewardAmount)
    {
        PlacementName = placementName;
        RewardName = rewardName;
        RewardAmount = rewardAmount;
    }
}
