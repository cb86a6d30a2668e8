/*
 * Follows the level timer through its bar and star sprites: draining, the heartbeat warning, pause
 * holding, failing when empty, and the stars a win keeps. BarStars reads the three star images as
 * grey or lit, in order.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TimerTests : GameTest
{
    static string[] BarStars()
    {
        var creator = LevelCreator.Instance;
        return creator.StarEffects.Select(s => s.GetComponent<Image>().sprite == creator.BlankStar ? "grey" : "lit").ToArray();
    }

    [Fact]
    public void TimerDrainsGreysStarsBeatsOnceAndFailsWhenEmpty()
    {
        // With a 4 s timer, the first star is grey after 2 s and the second after 3.5 s.
        Play("00000 00000 00100 00100 00000", timer: 4);
        Run("wait 2");
        Assert.Equal(new[] { "grey", "lit", "lit" }, BarStars());
        string beat = Run("wait 1.5");
        Assert.Equal(new[] { "grey", "grey", "lit" }, BarStars());
        beat += Run("wait 1.2");
        // The heartbeat plays only once, however long the bar stays low.
        Assert.Single(Regex.Matches(beat, "HeartBeat"));
        // At 4.7 s the bar is empty, the player is dead and the camera has zoomed in to 2 at a
        // fixed spot. 0.9 s later the player's first child and the fail screen show.
        Assert.Equal(0, LevelCreator.Instance.Loader.fillAmount);
        Assert.Equal(new[] { "grey", "grey", "grey" }, BarStars());
        Assert.Equal("dead", LevelCreator.Instance.player.state);
        Assert.Equal(2f, MainScreen.Instance.zoom);
        Assert.Equal(new Vector3(-13f, 15.5f, -11f), Camera.main.transform.position);
        Run("wait 0.9");
        Assert.True(LevelCreator.Instance.player.transform.GetChild(0).gameObject.activeSelf);
        Assert.True(MainScreen.Instance.FailScreen.activeSelf);
        string fail = Run("wait 2");
        Assert.Contains("[ad] ", fail);
        Assert.Contains("[sound] Fail", fail);
    }

    [Fact]
    public void PausePanelsHoldTheTimer()
    {
        Play("00000 00000 00100 00100 00000", timer: 10);
        // The pause screen stops the bar; closing it with escape lets it drain again.
        Run("wait 1", "click MainScreen OnPause");
        float held = LevelCreator.Instance.Loader.fillAmount;
        Run("wait 1");
        Assert.Equal(held, LevelCreator.Instance.Loader.fillAmount);
        Run("key escape", "wait 1");
        Assert.True(LevelCreator.Instance.Loader.fillAmount < held);
    }

    [Fact]
    public void StarsFollowTheBarAtTheWinAndLightTheWinScreen()
    {
        // Pairs a wait before the winning drag on a 10 s timer with the stars it earns: 0.6 s
        // gives 3, 5.5 s gives 2 and 7.5 s gives 1.
        foreach (var (wait, stars) in new[] { (0.6f, 3), (5.5f, 2), (7.5f, 1) })
        {
            Play("00000 10000 00100 00100 00000", timer: 10);
            Run("wait " + wait, "drag 1_0 1_2");
            Assert.Equal(stars, GameManager.Instance.Stars);
            // A win before the heartbeat, due 1 s after the bar passes 0.33, keeps it silent.
            Assert.DoesNotContain("HeartBeat", Run("wait 1.2"));
            var dialog = MainScreen.Instance.LevelWinScreen.GetComponent<DialogManager>();
            Assert.True(dialog.gameObject.activeSelf);
            // Lit stars on the win screen are the white ones. The first is always lit; the third
            // and the stamp animation appear only for 3 stars. The bar's star effects show the
            // same count.
            Assert.Equal(stars, new[] { dialog.star1, dialog.star2, dialog.star3 }.Count(s => s.color == Color.white));
            Assert.Equal(Color.white, dialog.star1.color);
            Assert.Equal(stars == 3, dialog.star3.color == Color.white);
            Assert.Equal(stars, LevelCreator.Instance.StarEffects.Count(s => s.transform.GetChild(0).gameObject.activeSelf));
            Assert.Equal(stars == 3, dialog.stampAnim.enabled);
        }
    }
}
