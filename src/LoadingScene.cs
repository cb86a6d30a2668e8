/*
 * Runs the splash scene: it animates the loading label, waits two seconds and then loads "Home"
 * asynchronously, keeps the screen from sleeping, and writes default PlayerPrefs values for the
 * rate-us, sound, music and hint keys.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadingScene : MonoBehaviour {

    public Text LoadingText;
    
    void Start()
    {
        StartCoroutine(LoadingTextAnim());
        StartCoroutine(LoadAsyncScene("Home", 2f));
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        // Each default is written only when its key is absent, so values a player has already
        // changed survive later launches.
        if (!PlayerPrefs.HasKey("RateUs"))
        {
            PlayerPrefs.SetInt("RateUs", 0);
            PlayerPrefs.Save();
        }

        if (!PlayerPrefs.HasKey("RateUsCount"))
        {
            PlayerPrefs.SetInt("RateUsCount", 0);
            PlayerPrefs.Save();
        }

        
        if (!PlayerPrefs.HasKey("isSoundOn"))
        {
            PlayerPrefs.SetInt("isSoundOn", 1);
            PlayerPrefs.Save();
        }

        if (!PlayerPrefs.HasKey("isMusicOn"))
        {
            PlayerPrefs.SetInt("isMusicOn", 1);
            PlayerPrefs.Save();
        }
        if (!PlayerPrefs.HasKey("Hint"))
        {
            PlayerPrefs.SetInt("Hint", 0);
            PlayerPrefs.Save();
        }
        if (!PlayerPrefs.HasKey("CameraHint"))
        {
            PlayerPrefs.SetInt("CameraHint", 0);
            PlayerPrefs.Save();
        }
        
    }

    /// <summary>
    /// Waits Time seconds, starts the load, then yields once per frame until it completes; the
    /// loaded scene becomes active on its own.
    /// </summary>
    public IEnumerator LoadAsyncScene(string SceneName, float Time)
    {
        yield return new WaitForSeconds(Time);
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(SceneName);
        while (!asyncLoad.isDone)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Every 0.3 s adds one dot, up to three, then starts again at "Loading"; any other text also
    /// resets to "Loading". The loop never exits and stops only when its object is destroyed with
    /// the scene.
    /// </summary>
    IEnumerator LoadingTextAnim()
    {
        while(true)
        {
            yield return new WaitForSeconds(0.3f);
            if (LoadingText.text == "Loading")
            {
                LoadingText.text = "Loading.";
            }
            else if (LoadingText.text == "Loading.")
            {
                LoadingText.text = "Loading..";
            }
            else if (LoadingText.text == "Loading..")
            {
                LoadingText.text = "Loading...";
            }
            else
            {
                LoadingText.text = "Loading";
            }
        }
    }
}
