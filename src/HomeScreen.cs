/*
 * Drives the home menu. On start it reopens the level list when GameManager asks for it, shows the
 * banner and starts music, and its public methods serve as button handlers. The back key closes
 * the first open panel in a fixed order, or opens the quit prompt when none is open. Sharing
 * captures the screen to a PNG in the temporary cache and hands it to NativeShare with a store
 * link.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class HomeScreen : MonoBehaviour
{
    public static HomeScreen Instance;

    public GameObject HowtoPlayScreen;
    public GameObject LevelScreen;
    public GameObject SettingsScreen;
    public GameObject ResetGameScreen;
    public GameObject QuitScreen;

    public GameObject BannerPanel;

    void Start()
    {
        Instance = this;

        // The flag is cleared once used, so later visits to Home open the plain menu unless it is
        // set again.
        if (GameManager.Instance.showLevelScreen)
        {
            GameManager.Instance.showLevelScreen = false;
            LevelScreen.SetActive(true);
        }

        if (AdManager._Instance != null)
        {
            AdManager._Instance.ShowBannerAd();
        }

        if (SoundManager.This != null)
        {
            SoundManager.This.PlayMusic();
            SoundManager.This.PlayWaterWheel();
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Only one panel closes per key press. With both How to Play and Levels open, the
            // first press closes How to Play.
            if (HowtoPlayScreen.activeSelf)
            {
                HowtoPlayScreen.SetActive(false);
            }
            else
            if (LevelScreen.activeSelf)
            {
                LevelScreen.SetActive(false);
            }
            else
            if (SettingsScreen.activeSelf)
            {
                SettingsScreen.SetActive(false);
            }
            else
            if (ResetGameScreen.activeSelf)
            {
                ResetGameScreen.SetActive(false);
            }
            else
            if (QuitScreen.activeSelf)
            {
                QuitScreen.SetActive(false);
            }
            else
            {
                QuitScreen.SetActive(true);
            }
        }
    }

    public void OnShare()
    {
        StartCoroutine(TakeSSAndShare());
    }
    public void OnPlay()
    {
        LevelScreen.SetActive(true);
    }
    public void OnShowLeaderboard()
    {
        if (SocialScript.Instance != null)
        {
            SocialScript.Instance.ShowLeaderboard();
        }
    }
    public void OnShowAchievement()
    {
        if (SocialScript.Instance != null)
        {
            SocialScript.Instance.ShowAchievement();
        }
    }
    public void OnSettings()
    {
        if (AdManager._Instance != null)
        {
            AdManager._Instance.ShowInterstitialAd();
        }
    }

    public void OnRateUs()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=" + Application.identifier);
    }
    public void OnResetYes()
    {
        GameManager.Instance.ResetGame();
    }

    public void OnQuitYes()
    {
        Application.Quit();
    }

    public void PlayClickSound()
    {
        if (SoundManager.This != null)
        {
            SoundManager.This.PlaySound(0);
        }
    }

    IEnumerator TakeSSAndShare()
    {
        // Waiting for the end of the frame lets rendering finish, so ReadPixels copies a complete
        // screen.
        yield return new WaitForEndOfFrame();

        Texture2D ss = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        ss.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        ss.Apply();

        string filePath = System.IO.Path.Combine(Application.temporaryCachePath, "shared_img.png");
        // A fixed file name means each share overwrites the previous image.
        System.IO.File.WriteAllBytes(filePath, ss.EncodeToPNG());

        // The texture is needed only for encoding, so it is released before sharing.
        Destroy(ss);

        string appUrl = "https://play.google.com/store/apps/details?id=" + Application.identifier;

        new NativeShare().AddFile(filePath)
            .SetTitle("Share")
            .SetSubject("Gears Island 3D")
            .SetText("I am really enjoyed this game. Try it now : " + appUrl).Share();
    }
}
