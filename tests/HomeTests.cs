/*
 * Drives the loading and home screens: launch defaults, the loading text, scene changes to Home
 * and Main, the back-key order of home panels, level-select locks, progress reset, share and store
 * links, sound gating and the how-to-play pager. Tests either launch afresh or wait 2.1 s, the
 * time the loading scene takes before Home appears. They then act through Run's click, key and
 * look commands and check its returned text and the live objects.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class HomeTests : GameTest
{
    [Fact]
    public void LaunchSeedsOnlyMissingDefaultsAnimatesTheDotsAndOpensHome()
    {
        // Saved before Launch, so the seeding must leave this existing key as it is.
        PlayerPrefs.SetInt("isSoundOn", 0);
        PlayerPrefs.Save();
        Launch();
        // The dots grow over time: one dot at 0.4 s, two by 0.7 s.
        Assert.Contains("text LoadingText: Loading.\n", Run("wait 0.4", "look"));
        Assert.Contains("text LoadingText: Loading..\n", Run("wait 0.3", "look"));
        // isSoundOn keeps the stored 0, while the missing keys get their defaults: isMusicOn 1 and
        // the rest 0.
        Assert.Equal((0, 1, 0, 0, 0, 0), (PlayerPrefs.GetInt("isSoundOn"), PlayerPrefs.GetInt("isMusicOn"),
            PlayerPrefs.GetInt("Hint"), PlayerPrefs.GetInt("CameraHint"), PlayerPrefs.GetInt("RateUs"), PlayerPrefs.GetInt("RateUsCount")));
        Assert.True(PlayerPrefs.HasKey("RateUsCount"));
        // At 2.0 s the Loading scene is still active; Home arrives within the next 0.1 s.
        Run("wait 1.3");
        Assert.Equal("Loading", SceneManager.GetActiveScene().name);
        Assert.Contains("[scene] Home", Run("wait 0.1"));
    }

    [Fact]
    public void HomeOpensTheFlaggedLevelScreenOnceAndMutesMusicByIsMusicOn()
    {
        // In Main the water wheel sound plays. Leaving through OnLevels opens Home with
        // LevelScreen up and mutes the water wheel, while Music follows isMusicOn.
        Play("10000 00000 00100 00100 00000");
        Assert.False(SoundManager.This.WaterWheel.mute);
        Run("click MainScreen OnLevels", "wait 0.1");
        Assert.True(HomeScreen.Instance.LevelScreen.activeSelf);
        Assert.False(SoundManager.This.Music.mute);
        Assert.True(SoundManager.This.WaterWheel.mute);

        // With isMusicOn at 0, Music is muted on arrival, and OnHome arrives without LevelScreen.
        PlayerPrefs.SetInt("isMusicOn", 0);
        Play("10000 00000 00100 00100 00000");
        Assert.True(SoundManager.This.WaterWheel.mute);
        Run("click MainScreen OnHome", "wait 0.1");
        Assert.False(HomeScreen.Instance.LevelScreen.activeSelf);
        Assert.True(SoundManager.This.Music.mute);
    }

    [Fact]
    public void BackKeyClosesHomePanelsInOrderThenAsksBeforeQuitting()
    {
        Run("wait 2.1");
        var home = HomeScreen.Instance;
        home.SettingsScreen.SetActive(true);
        home.LevelScreen.SetActive(true);
        // Escape closes the top panel first: LevelScreen goes while SettingsScreen stays.
        Run("key escape");
        Assert.Equal((false, true), (home.LevelScreen.activeSelf, home.SettingsScreen.activeSelf));
        // The second escape closes Settings; the third, with nothing open, asks to quit.
        Run("key escape", "key escape");
        Assert.Equal((false, true), (home.SettingsScreen.activeSelf, home.QuitScreen.activeSelf));
        Run("key escape");
        Assert.False(home.QuitScreen.activeSelf);
        // Escape on the closed quit prompt reopens it; OnQuitYes then logs "[quit]" and sets
        // Engine.QuitRequested.
        Assert.Contains("[quit]", Run("key escape", "click HomeScreen OnQuitYes"));
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void PlayOpensTheLevelSelectWhereOnlyUnlockedLevelsLoadMain()
    {
        string shown = Run("wait 2.1", "click HomeScreen OnPlay", "look");
        Assert.Contains("panels: LevelScreen\n", shown);
        // Only level 1 is open, with 0 stars; levels 2 to 50 show as one locked range.
        Assert.Contains("levels: 1:0* 2-50:locked", shown);
        // A locked level ignores the click: no Loading overlay, and the scene stays Home.
        Run("click Level2 OnLevelClick", "wait 0.5");
        Assert.Equal("Home", SceneManager.GetActiveScene().name);
        Assert.False(GameManager.Instance.Loading.activeSelf);
        // An open level shows Loading at once, and Main loads on the next step.
        Run("click Level1 OnLevelClick");
        Assert.True(GameManager.Instance.Loading.activeSelf);
        Assert.Contains("[scene] Main", Run("wait 0.1"));
        Assert.Equal(1, GameManager.Instance.LevelNo);
    }

    [Fact]
    public void ResetProgressFromHomeOrMainForgetsTheLevelsWon()
    {
        Run("wait 2.1");
        // Gives saved progress so the reset has something to remove.
        GameManager.Instance.UnlockLevel(1, 3);
        Assert.Contains("levels: 1:0* 2-50:locked", Run("click HomeScreen OnResetYes", "wait 0.1", "click HomeScreen OnPlay", "look"));
        Assert.False(PlayerPrefs.HasKey("LevelData"));

        GameManager.Instance.UnlockLevel(1, 3);
        Play("10000 00000 00100 00100 00000");
        Run("click MainScreen OnResetYes", "wait 0.1");
        Assert.Equal("Home", SceneManager.GetActiveScene().name);
        // Resetting from Main returns to Home, empties GameManager's list, goes back to level 1
        // with 0 stars and deletes LevelData.
        Assert.Equal((0, 1, 0), (GameManager.Instance.levelInfo.Count, GameManager.Instance.LevelNo, GameManager.Instance.Stars));
        Assert.False(PlayerPrefs.HasKey("LevelData"));
    }

    [Fact]
    public void ShareSendsAScreenshotAndRateUsOpensTheStorePage()
    {
        string shared = Run("wait 2.1", "click HomeScreen OnShare");
        // The screenshot is written to the temporary cache folder, and its path goes with the
        // share request.
        string file = Path.Combine(Application.temporaryCachePath, "shared_img.png");
        Assert.Contains("[share] file " + file + " | title Share | subject Gears Island 3D | text I am really enjoyed this game."
            + " Try it now : https://play.google.com/store/apps/details?id=com.example.gearsisland3d", shared);
        var png = File.ReadAllBytes(file);
        // Checks the first 24 bytes of the written file against a fixed sequence.
        Assert.Equal(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82, 0, 0, 2, 208, 0, 0, 5, 0 }, png[..24]);
        // Rate Us opens the same store page named in the share text.
        Assert.Contains("[url] https://play.google.com/store/apps/details?id=com.example.gearsisland3d", Run("click HomeScreen OnRateUs"));
    }

    [Fact]
    public void ClicksAndPopUpsSoundOnlyWhileSoundIsOn()
    {
        Run("wait 2.1");
        Assert.Contains("[sound] Click", Run("click HomeScreen PlayClickSound"));
        // Escape here opens the quit prompt, whose PopUp sound is logged between 0.3 s and 0.5 s
        // later.
        Assert.DoesNotContain("PopUp", Run("key escape", "wait 0.3"));
        Assert.Contains("[sound] PopUp", Run("wait 0.2"));
        // The sound setting is read when a sound plays, so switching it off mid-session silences
        // both the click and the popup.
        PlayerPrefs.SetInt("isSoundOn", 0);
        Assert.DoesNotContain("[sound]", Run("click HomeScreen PlayClickSound", "key escape", "key escape", "wait 0.5"));
    }

    [Fact]
    public void HowToPlayOpensOnItsFirstPage()
    {
        Run("wait 2.1");
        var howTo = HomeScreen.Instance.HowtoPlayScreen;
        var scroll = howTo.GetComponent<ScrollSnapRect>();
        // Leaves the pager on page 2 before the screen opens.
        scroll.SetPage(2);
        Run("open HowToPlay");
        // The page reset is delayed: the pager is still on page 2 after 0.06 s and back to page 0
        // after 0.12 s.
        Run("wait 0.06");
        Assert.Equal(2, scroll.page);
        Run("wait 0.06");
        Assert.Equal(0, scroll.page);
    }
}
