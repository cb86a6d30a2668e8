/*
 * Exercises the Main screen's buttons, back key and spinning parts on a small board where 0_0
 * holds a piece. Tests start a level with Play and wait 0.6 s where input needs it. After each Run
 * they read MainScreen, LevelCreator, the camera and the active scene.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MainScreenTests : GameTest
{
    const string Board = "10000 00000 00100 00100 00000";

    [Fact]
    public void MainButtonsPauseReplayChangeLevelsViewsAndClearTheBoard()
    {
        Play(Board, level: 92);
        Play(Board);
        Run("wait 0.6", "click MainScreen OnPause");
        Assert.True(MainScreen.Instance.PauseScreen.activeSelf);
        // Sets timeScale to 0 so the check shows that OnContinue restores it to 1.
        Time.timeScale = 0;
        Run("click MainScreen OnContinue");
        Assert.Equal(1, Time.timeScale);

        // CameraView toggles between a top view at zoom 5.5 and the normal view at zoom 6.5.
        // Switching records CameraHint as 1.
        Run("click MainScreen CameraView");
        Assert.False(GameManager.Instance.IsMainCamera);
        Assert.Equal((new Vector3(0.9f, 10, 0.26f), 5.5f), (Camera.main.transform.position, MainScreen.Instance.zoom));
        Run("click MainScreen CameraView");
        Assert.Equal((new Vector3(-9.8f, 10, -10.2f), 6.5f), (Camera.main.transform.position, MainScreen.Instance.zoom));
        Assert.Equal(1, PlayerPrefs.GetInt("CameraHint"));

        // ClearLevel removes every piece except the starter wheel.
        Run("click MainScreen ClearLevel");
        Assert.Equal(new[] { ShapeType.StarterWheel }, Object.FindObjectsOfType<ShapeBlock>().Select(s => s.shapeType));
        Assert.Null(LevelCreator.Instance.GetBlock(0, 0).child);

        // OnReplay reloads Main with the board as it started.
        Assert.Contains("[scene] Main", Run("click MainScreen OnReplay", "wait 0.1"));
        Assert.NotNull(LevelCreator.Instance.GetBlock(0, 0).child);
        Run("click MainScreen OnNextLevel", "wait 0.1");
        Assert.Equal("92", LevelCreator.Instance.txtLevelNo.text);
        Run("click MainScreen OnLevels", "wait 0.1");
        Assert.True(HomeScreen.Instance.LevelScreen.activeSelf);
        // Plays again so OnHome starts from Main; unlike OnLevels, it leaves LevelScreen closed.
        Play(Board);
        Run("click MainScreen OnHome", "wait 0.1");
        Assert.Equal("Home", SceneManager.GetActiveScene().name);
        Assert.False(HomeScreen.Instance.LevelScreen.activeSelf);
    }

    [Fact]
    public void MainBackKeyClosesPanelsInOrderPausesAndLeavesResultScreens()
    {
        Play(Board);
        var screen = MainScreen.Instance;
        // In the first 0.6 s escape does nothing; after that it pauses.
        Run("key escape");
        Assert.False(screen.PauseScreen.activeSelf);
        Run("wait 0.6", "key escape");
        Assert.True(screen.PauseScreen.activeSelf);
        screen.SettingScreen.SetActive(true);
        // Escape closes SettingScreen first and keeps the pause. With InfoScreen open, two presses
        // close it and then the pause.
        Run("key escape");
        Assert.Equal((false, true), (screen.SettingScreen.activeSelf, screen.PauseScreen.activeSelf));
        screen.InfoScreen.SetActive(true);
        Run("key escape", "key escape");
        Assert.Equal((false, false), (screen.InfoScreen.activeSelf, screen.PauseScreen.activeSelf));
        // On the out-of-moves screen, escape leaves for Home.
        screen.OutOfMoveScreen.SetActive(true);
        Run("key escape", "wait 0.1");
        Assert.Equal("Home", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void DecorationsAndTurningWheelsSpin()
    {
        // The piece at 3_2 sits next to the starter wheel's cell 4_2 and turns; the piece at 4_0
        // is apart and stays still.
        Play("00000 00000 00000 00100 10000");
        Run("wait 1");
        var decoration = GameObject.Find("WaterWheel").transform;
        float spun = decoration.eulerAngles.x;
        var still = LevelCreator.Instance.GetBlock(4, 0).child.OneWheel.transform.eulerAngles.z;
        float turning = LevelCreator.Instance.GetBlock(3, 2).child.OneWheel.transform.eulerAngles.z;
        Run("wait 1");
        Assert.Equal(still, LevelCreator.Instance.GetBlock(4, 0).child.OneWheel.transform.eulerAngles.z);
        // In one second the turning wheel's z angle drops by 50 degrees, written as adding 310 mod
        // 360; for example, 100 becomes 50. The check rounds to whole degrees.
        Assert.Equal((turning + 310) % 360, LevelCreator.Instance.GetBlock(3, 2).child.OneWheel.transform.eulerAngles.z, 0);
        // The water wheel gains 50 degrees on x each second.
        Assert.Equal(spun + 50, decoration.eulerAngles.x, 0);
    }
}
