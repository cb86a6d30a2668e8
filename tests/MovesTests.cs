/*
 * Covers the move counter: which drags spend a move, what happens when the last move is used with
 * and without finishing the level, losing at the end block, and buying a move back with a rewarded
 * video. Play sets the board, the move count and the start rotation; with rotation -1, the end
 * block turns to -1 and the player dies.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MovesTests : GameTest
{
    [Fact]
    public void SetMovesSpendsOnlyRealMovesAndEndsTheLevelAtZero()
    {
        Play("10001 00000 00100 00100 00000", moves: 2);
        var creator = LevelCreator.Instance;
        // Dropping a piece on its own cell spends nothing.
        Run("wait 0.6", "drag 0_0 0_0");
        Assert.Equal("2", creator.txtMoves.text);
        Run("drag 0_0 0_1");
        Assert.Equal("1", creator.txtMoves.text);
        Assert.False(MainScreen.Instance.OutOfMoveScreen.activeSelf);
        // Spending the last move shows OutOfMoveScreen, ends the cooldown and logs the fail sound
        // and an ad.
        string last = Run("drag 0_1 0_0");
        Assert.Equal("0", creator.txtMoves.text);
        Assert.True(MainScreen.Instance.OutOfMoveScreen.activeSelf);
        Assert.False(creator.coolingDown);
        Assert.Contains("[sound] Fail", last);
        Assert.Contains("[ad] ", last);

        // A win on the last move shows no out-of-moves screen.
        Play("00000 10000 00100 00100 00000", moves: 1);
        Run("wait 0.6", "drag 1_0 1_2");
        Assert.Equal("0", LevelCreator.Instance.txtMoves.text);
        // An end-block direction of 1 marks the win.
        Assert.Equal(1, LevelCreator.Instance.endBlock.direction);
        Assert.False(MainScreen.Instance.OutOfMoveScreen.activeSelf);

        // Nor does a loss on the last move.
        Play("00000 10000 00100 00100 00000", moves: 1, rotation: -1);
        string lost = Run("wait 0.6", "drag 1_0 1_2", "wait 0.1");
        Assert.Equal(-1, LevelCreator.Instance.endBlock.direction);
        Assert.False(MainScreen.Instance.OutOfMoveScreen.activeSelf);
        Assert.DoesNotContain("[ad] ", lost);

        // With no moves at all, a drop shows the screen again, without the sound or the ad.
        Play("00000 10000 00100 00100 00000", moves: 0);
        string none = Run("wait 0.6", "drag 1_0 1_1", "wait 0.1");
        Assert.True(MainScreen.Instance.OutOfMoveScreen.activeSelf);
        Assert.DoesNotContain("[sound] Fail", none);
        Assert.DoesNotContain("[ad] ", none);
    }

    [Fact]
    public void WrongRotationLosesAtTheEndBlockAndFailPointShowsTheFailScreen()
    {
        Play("00000 10000 00100 00100 00000", rotation: -1);
        Run("wait 0.6", "drag 1_0 1_2");
        var creator = LevelCreator.Instance;
        Assert.Equal(-1, creator.endBlock.direction);
        Assert.Equal("dead", creator.player.state);
        Assert.False(creator.coolingDown);
        // After the loss, the collider on the piece at 2_2 is turned off.
        Assert.False(creator.GetBlock(2, 2).child.GetComponent<MeshCollider>().enabled);
        // The fail screen follows a second later; by 2.2 s the bar is empty and every star is
        // blank.
        Run("wait 1");
        Assert.True(MainScreen.Instance.FailScreen.activeSelf);
        Run("wait 1.2");
        Assert.Equal(0, creator.Loader.fillAmount);
        Assert.All(creator.StarEffects, s => Assert.Equal(creator.BlankStar, s.GetComponent<Image>().sprite));
    }

    [Fact]
    public void RewardedVideoAddsAMoveHidesOutOfMovesAndRestartsTheTimer()
    {
        Play("10000 00000 00100 00100 00000", moves: 1);
        Run("wait 0.6", "drag 0_0 0_1", "wait 0.5");
        var creator = LevelCreator.Instance;
        // The bar holds while the out-of-moves screen is up; this is its held level.
        float held = creator.Loader.fillAmount;
        Assert.Contains("[ad] ", Run("click MainScreen WatchVideo", "wait 0.1"));
        Assert.Equal("1", creator.txtMoves.text);
        Assert.False(MainScreen.Instance.OutOfMoveScreen.activeSelf);
        Run("wait 1");
        // After the video, the bar drains again from the held level.
        Assert.True(creator.Loader.fillAmount < held);
    }
}
