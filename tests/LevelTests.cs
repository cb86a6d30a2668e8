/*
 * Loads levels and checks what a start, a win and a Play Games run leave behind. The first test
 * reads the same level text the game uses. It compares the moves, rotation and 5 by 5 shape grid
 * with LevelCreator's labels, start block and placed pieces. The others launch fresh or continue
 * on the same device to check hints, saved progress and reported scores.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class LevelTests : GameTest
{
    [Fact]
    public void LevelStartParsesTheFilePlacesThePiecesAndTurnsTheStarter()
    {
        var file = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "Levels", "Level1.txt"));
        Run("wait 2.1", "click HomeScreen OnPlay", "click Level1 OnLevelClick", "wait 0.2");
        var creator = LevelCreator.Instance;
        Assert.Equal(file[0], "MOVES " + creator.txtMoves.text);
        Assert.Equal("1", creator.txtLevelNo.text);
        Assert.Equal(file[1], "ROTATION " + creator.startBlock.direction);
        Assert.False(GameManager.Instance.Loading.activeSelf);
        for (int cell = 0; cell < 25; cell++)
        {
            var piece = creator.AllBlocks[cell].child;
            // A cell index maps to row cell / 5 and column cell % 5; for example, cell 22 is row
            // 4, column 2.
            int shape = int.Parse(file[3 + cell / 5].Split(' ')[cell % 5]);
            // Cells holding 0 are empty, except cell 22, which always holds the starter wheel
            // whatever its number.
            Assert.Equal(shape == 0 && cell != 22, piece == null);
            if (piece != null)
            {
                Assert.Equal(cell == 22 ? ShapeType.StarterWheel : (ShapeType)shape, piece.shapeType);
                // Each piece sits half a unit above its grid cell.
                Assert.Equal(Scenes.Cell(cell / 5, cell % 5) + new Vector3(0, 0.5f, 0), piece.transform.position);
            }
        }
    }

    [Fact]
    public void EachHintShowsOncePerDeviceAndTheLevelOneHintHoldsTheTimer()
    {
        // The first pass sees a new device; the second relaunches on the same one.
        foreach (bool first in new[] { true, false })
        {
            Launch();
            Run("wait 2.1", "click HomeScreen OnPlay", "click Level1 OnLevelClick", "wait 1.7");
            var creator = LevelCreator.Instance;
            Assert.Equal(first, creator.HintPanel.activeSelf);
            // While the level-one hint is up, the timer bar stays full.
            Assert.Equal(first, creator.Loader.fillAmount == 1);
            Run("click MainScreen OnNextLevel", "wait 0.7");
            // The camera hint shows on entering the next level on the first run only, and it is
            // gone 2 s later.
            Assert.Equal(first, LevelCreator.Instance.CameraHint[0].activeSelf && LevelCreator.Instance.CameraHint[1].activeSelf);
            Run("wait 2");
            Assert.False(LevelCreator.Instance.CameraHint[0].activeSelf);
        }
    }

    [Fact]
    public void WinningShowsTheWinScreenSavesProgressAndOpensTheNextLevel()
    {
        string won = Run("wait 2.1", "click HomeScreen OnPlay", "click Level1 OnLevelClick", "wait 0.7", "drag 1_0 1_2", "wait 1.2", "look");
        Assert.Contains("panels: LevelComplete\n", won);
        Assert.Contains("LevelComplete stars: 3\n", won);
        // Progress is saved as JSON: the won level with its stars, plus the next level opened with
        // 0.
        Assert.Equal("[{\"LevelNo\":1,\"Stars\":3,\"IsLocked\":false},{\"LevelNo\":2,\"Stars\":0,\"IsLocked\":false}]", PlayerPrefs.GetString("LevelData"));
        Assert.Contains("levels: 1:3* 2:0* 3-50:locked", Run("key escape", "wait 0.1", "click HomeScreen OnPlay", "look"));
        // Relaunching on the same device reads the saved list back.
        Launch();
        Assert.Contains("levels: 1:3* 2:0* 3-50:locked", Run("wait 2.1", "click HomeScreen OnPlay", "look"));
        Assert.Contains("text txtLevelNo: 2\n", Run("click Level2 OnLevelClick", "wait 0.2", "look"));
    }

    [Fact]
    public void PlayGamesSignsInAndShowsTheScoreAndAchievementOfALevelTenWin()
    {
        Assert.Contains("=== gpg login success", Run("wait 2.1"));
        Assert.True(Social.localUser.authenticated);
        // Opens level 10 without playing the first nine.
        GameManager.Instance.UnlockLevel(9, 1);
        string won = Run("click HomeScreen OnPlay", "click Level10 OnLevelClick", "wait 0.7", "drag 1_2 2_2", "drag 0_2 1_2", "wait 1.2");
        Assert.Contains("score reported", won);
        Assert.Contains("achievement unlocked", won);
        Run("key escape", "wait 0.1");
        Assert.Contains("[leaderboard] YOUR_LEADERBOARD_ID 10", Run("click HomeScreen OnShowLeaderboard"));
        Assert.Contains("[achievements] YOUR_ACHIEVEMENT_ID_1 100", Run("click HomeScreen OnShowAchievement"));
    }
}
