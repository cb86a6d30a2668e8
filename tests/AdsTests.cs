/*
 * Checks how the game picks ad providers and ad ids. Each test writes JSON priority lists and an
 * ids file into a temporary folder, points ADS_CONFIG at it and relaunches. It then reads the
 * provider lists, the id fields, the saved prefs and the "[ad]" lines in the text Run returns.
 * Saved prefs carry over between Serve calls on the same device, so a later call can check what an
 * earlier fetch left behind.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

public class AdsTests : GameTest, IDisposable
{
    /// <summary>
    /// Serve empties this folder before writing, so each call sees only its own files.
    /// </summary>
    static readonly string Folder = Path.Combine(Path.GetTempPath(), "gears-island-tests", "ads-config");
    /// <summary>
    /// Ids file with every id filled in; the ids "a-b", "f-i", "u-g" and "i-k" are later found
    /// copied into StaticAdsString.
    /// </summary>
    const string Ids = "{\"status\":{\"ok\":\"true\"},\"admob\":{\"banner\":\"a-b\",\"interstitial\":\"a-i\",\"rewarded\":\"a-r\"},"
        + "\"fan\":{\"banner\":\"f-b\",\"interstitial\":\"f-i\",\"rewarded\":\"f-r\"},\"unity3d\":{\"gameid\":\"u-g\"},\"iron\":{\"gameid\":\"i-k\"}}";

    /// <summary>
    /// Serves a folder holding the given files, each priority list given as its providers in order,
    /// and starts the game afresh on the same device.
    /// </summary>
    void Serve(string banner, string interstitial, string rewarded, string ids = Ids)
    {
        // CreateDirectory does nothing if the folder exists. Deleting its files keeps an earlier
        // call's lists from being fetched again.
        Directory.CreateDirectory(Folder);
        foreach (var file in Directory.GetFiles(Folder))
        {
            File.Delete(file);
        }
        var files = new Dictionary<string, string> { ["banner"] = banner, ["interstitial"] = interstitial, ["rewarded"] = rewarded };
        // A null argument writes no file for that ad type, so the fetch for it finds nothing.
        foreach (var (name, providers) in files.Where(f => f.Value != null))
        {
            // Each space-separated provider gets a numbered key. For example, "iron admob" gives
            // {"priority1":"iron","priority2":"admob"}, which is wrapped with status ok "true".
            var ads = providers.Split(' ').Select((p, i) => ("priority" + (i + 1), p)).ToDictionary(x => x.Item1, x => x.p);
            File.WriteAllText(Path.Combine(Folder, name + ".json"), JsonConvert.SerializeObject(new { status = new { ok = "true" }, ads }));
        }
        if (ids != null)
        {
            File.WriteAllText(Path.Combine(Folder, "ids.json"), ids);
        }
        Environment.SetEnvironmentVariable("ADS_CONFIG", Folder);
        Launch();
    }

    /// <summary>
    /// Joins a provider dictionary's values with spaces, the same form Serve takes, so a list can
    /// be compared as one string.
    /// </summary>
    static string List(Dictionary<string, string> providers)
    {
        return string.Join(" ", providers.Values);
    }

    [Fact]
    public void FetchedIdsAndListsReplaceTheCacheAndAFailedFetchKeepsIt()
    {
        Serve("admob fan", "fan", "iron admob");
        Run("wait 0.9");
        // Before the fetch answers, the banner list is still the one the game starts with.
        Assert.Equal("iron fan admob unity3d fan", List(AdManager._Instance.AdsProvider_BannerAd));
        // The requests leave 1.02 s after start and the frame goes on without their answers.
        Run("wait 0.12");
        Assert.NotEqual("a-b", StaticAdsString.A_BannerId);
        Run("wait 0.1");
        // By 1.12 s the fetched ids are in StaticAdsString and each list has replaced the cache.
        // The rewarded list is also saved as JSON under RewardedLocalPriority.
        Assert.Equal(("a-b", "f-i", "u-g", "i-k"), (StaticAdsString.A_BannerId, StaticAdsString.F_InterstitialId, StaticAdsString.U_GameID, StaticAdsString.IS_AppKey));
        Assert.Equal("admob fan", List(AdManager._Instance.AdsProvider_BannerAd));
        Assert.Equal("fan", List(AdManager._Instance.AdsProvider_FullscreenAd));
        Assert.Equal("{\"priority1\":\"iron\",\"priority2\":\"admob\"}", PlayerPrefs.GetString("RewardedLocalPriority"));

        // Two failing fetches: no files at all, and an ids file whose status ok is "false".
        foreach (var failing in new[] { (string)null, "{\"status\":{\"ok\":\"false\"}}" })
        {
            Serve(null, null, null, failing);
            // Overwrites every file present with the failing text; in the null case Serve left
            // none to overwrite.
            Directory.GetFiles(Folder).ToList().ForEach(f => File.WriteAllText(f, failing));
            Run("wait 1.1");
            // The lists from the last good fetch survive the relaunch. The interstitial still
            // comes from Audience Network, the only entry in the kept list.
            Assert.Equal("admob fan", List(AdManager._Instance.AdsProvider_BannerAd));
            Assert.Equal("iron admob", List(AdManager._Instance.AdsProvider_RewardedVideoAd));
            Assert.Contains("[ad] Audience Network interstitial", Run("wait 1", "click HomeScreen OnSettings"));
        }
    }

    [Fact]
    public void BannerFallsToTheNextProviderAndStartsAgainFromTheTopAfterALoad()
    {
        // The banner comes from fan, third in the list. AdMob, after it, is never asked, and
        // BannerStackCnt is back at 0 after the load.
        Serve("unity3d pushad fan admob", "iron", "iron");
        string home = Run("wait 2.1");
        Assert.Contains("[ad] Audience Network banner f-b", home);
        Assert.DoesNotContain("AdMob banner", home);
        Assert.Equal(0, AdManager.BannerStackCnt);
    }

    [Fact]
    public void InterstitialGoesToTheFirstProviderAbleToShowOne()
    {
        // Unity Ads, third in the list, shows the interstitial; AdMob, after it, is never used.
        Serve("iron", "pushad mopub unity3d admob", "iron");
        string shown = Run("wait 2.1", "click HomeScreen OnSettings", "wait 0.1");
        Assert.Contains("[ad] Unity Ads video", shown);
        Assert.DoesNotContain("AdMob", shown);
    }

    [Fact]
    public void WithNoRewardedProviderTheInfoScreenOpens()
    {
        // With only pushad and mopub listed for rewarded, WatchVideo opens InfoScreen instead of a
        // video.
        Serve("iron", "iron", "pushad mopub");
        Play("10000 00000 00100 00100 00000");
        Run("click MainScreen WatchVideo", "wait 0.1");
        Assert.True(MainScreen.Instance.InfoScreen.activeSelf);
    }

    [Fact]
    public void EachProviderShowsInterstitialsAndRewardedVideosAndReloadsAfterAClose()
    {
        foreach (var (provider, interstitial, video) in new[]
        {
            ("admob", "AdMob interstitial", "AdMob rewarded video"), ("fan", "Audience Network interstitial", "Audience Network rewarded video"),
            ("iron", "ironSource interstitial", "ironSource rewarded video"), ("unity3d", "Unity Ads video", "Unity Ads rewardedVideo")
        })
        {
            Serve("iron", provider, provider);
            Play("10000 00000 00100 00100 00000", moves: 1);
            // Each drag spends the only move, which shows an interstitial; WatchVideo then shows a
            // rewarded video and gives the move back. Doing this twice shows each ad type loads
            // again after a close, and the count ends at 1.
            string shown = Run("wait 0.6", "drag 0_0 0_1", "wait 0.1", "click MainScreen WatchVideo", "wait 0.1",
                "drag 0_1 0_2", "wait 0.1", "click MainScreen WatchVideo", "wait 0.1");
            // Splitting on the marker gives one more piece than there are matches, so 3 pieces
            // means 2 shows.
            Assert.Equal(2, shown.Split("[ad] " + interstitial).Length - 1);
            Assert.Equal(2, shown.Split("[ad] " + video).Length - 1);
            Assert.Equal("1", LevelCreator.Instance.txtMoves.text);
        }
    }

    /// <summary>
    /// Clears ADS_CONFIG before the base teardown, so later tests launch without the folder.
    /// </summary>
    public new void Dispose()
    {
        Environment.SetEnvironmentVariable("ADS_CONFIG", null);
        base.Dispose();
    }
}
