/*
 * Controls the in-game screen: it places the camera for the chosen view and eases the orthographic
 * size toward a target zoom, and it routes the Escape key and UI buttons to overlays, scene loads
 * and GameManager state. It also starts the water-wheel sound on entry. Instance is set in Start
 * so that other scripts, such as WinChecker, can open its win and fail screens.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainScreen : MonoBehaviour {

    public static MainScreen Instance;

    public GameObject SettingScreen;
    public GameObject ResetScreen;
    public GameObject LevelWinScreen;
    public GameObject FailScreen;
    public GameObject OutOfMoveScreen;
    public GameObject PauseScreen;
    public GameObject InfoScreen;

    public float zoom = 5.5f;
    /// <summary>
    /// Lerp rate factor: with a deltaTime of 0.02, each frame covers 6% of the remaining gap to the
    /// target zoom.
    /// </summary>
    float smooth = 3f;

    public bool isZoomed = true;

    void Start()
    {
        Instance = this;
        SetCameraView();
        if (SoundManager.This != null)
        {
            SoundManager.This.PlayWaterWheel();
        }
    }

    private void OnDestroy()
    {
        if (SoundManager.This != null)
        {
            SoundManager.This.HeartBeat.Stop();
        }
    }

    void Update()
    {
        // One Escape press acts on the first match only: an end-of-level screen closes and returns
        // to "Home", an open overlay closes, and with nothing open the pause screen opens if
        // LevelCreator reports coolingDown.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (LevelWinScreen.activeSelf)
            {
                LevelWinScreen.SetActive(false);
                SceneManager.LoadScene("Home");
            }
            else if (FailScreen.activeSelf)
            {
                FailScreen.SetActive(false);
                SceneManager.LoadScene("Home");
            }
            else if (OutOfMoveScreen.activeSelf)
            {
                OutOfMoveScreen.SetActive(false);
                SceneManager.LoadScene("Home");
            }
            else if (SettingScreen.activeSelf)
            {
                SettingScreen.SetActive(false);
            }
            else if (ResetScreen.activeSelf)
            {
                ResetScreen.SetActive(false);
            }
            else if (InfoScreen.activeSelf)
            {
                InfoScreen.SetActive(false);
            }
            else if (PauseScreen.activeSelf)
            {
                PauseScreen.SetActive(false);
            }
            else if (LevelCreator.Instance.coolingDown)
            {
                PauseScreen.SetActive(true);
            }
            
        }

        if (isZoomed)
        {
            
            // Going from 6.5 toward 5.5 with t at 0.06, the first frame gives 6.44; the gap
            // shrinks by the same fraction each frame and never reaches exactly zero.
            Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, zoom, Time.deltaTime * smooth);

            // Easing ends once both values format to the same string, so sizes that print
            // identically count as arrived.
            if (Camera.main.orthographicSize.ToString() == zoom.ToString())
            {
                isZoomed = false;
            }
        }
    }

    public void OnPause()
    {
        if (LevelCreator.Instance.coolingDown)
        {
            PauseScreen.SetActive(true);
        }
    }

    public void OnResetYes()
    {
        GameManager.Instance.ResetGame();
    }

    public void OnNextLevel()
    {
        // The reloaded scene starts with the incremented GameManager.LevelNo.
        GameManager.Instance.LevelNo++;
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }


    public void OnReplay()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().name); 
    }

    public void OnHome()
    {
        SceneManager.LoadScene("Home");
    }

    public void WatchVideo()
    {
        if (AdManager._Instance != null)
        {
            AdManager._Instance.ShowRewardedAd();
        }
    }

    public void OnContinue()
    {
        // Only restores the time scale; this method does not hide PauseScreen.
        Time.timeScale = 1;
    }

    public void OnLevels()
    {
        GameManager.Instance.showLevelScreen = true;
        SceneManager.LoadScene("Home");
    }

    public void CameraView()
    {
        // Toggles the view; CameraHint is saved as 1 only when switching to the main camera, and
        // this code never sets it back.
        GameManager.Instance.IsMainCamera = !GameManager.Instance.IsMainCamera;
        SetCameraView();
        if (GameManager.Instance.IsMainCamera)
        {
            PlayerPrefs.SetInt("CameraHint", 1);
            PlayerPrefs.Save();
        }
    }

    void SetCameraView()
    {
        // Position and angle change at once, while Update eases the size toward zoom: 6.5 for the
        // angled main view and 5.5 for the straight-down view.
        isZoomed = true;
        if (GameManager.Instance.IsMainCamera)
        {
            zoom = 6.5f;
            Camera.main.transform.position = new Vector3(-9.8f, 10, -10.2f);
            Camera.main.transform.eulerAngles = new Vector3(30, 45,0);
           

        }
        else
        {
            zoom = 5.5f;
            Camera.main.transform.position = new Vector3(0.9f, 10, 0.26f);
            Camera.main.transform.eulerAngles = new Vector3(90, 0, 0);
            
        }
    }


    public void PlayClickSound()
    {
        if (SoundManager.This != null)
        {
            SoundManager.This.PlaySound(0);
        }
    }

    void ClearLevel()
    {
        LevelCreator.Instance.ResetGrid();
    }


}
