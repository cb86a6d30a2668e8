/*
 * Keeps level progress in a singleton that survives scene loads, stored as a JSON list of
 * LevelInfo under one PlayerPrefs key. Awake reads that list back, UnlockLevel updates it and
 * rewrites the key, and ResetGame deletes the key, empties the list and returns to the Home scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

using Newtonsoft.Json;

public class GameManager : MonoBehaviour
{
    public static GameManager Instance;

    public List<LevelInfo> levelInfo;
    public int LevelNo = 1;
    public int Stars;
    public bool showLevelScreen;

    public bool IsMainCamera = true;
    public GameObject Loading;

    void Awake()
    {
        // A second copy that arrives with a later scene is destroyed, so the first instance stays
        // the shared one.
        if (Instance)
            Destroy(gameObject);
        else
        {
            DontDestroyOnLoad(gameObject);
            Instance = this;
        }

        // Progress saved by UnlockLevel is read back, so levels won stay open on a new start.
        levelInfo = PlayerPrefs.HasKey("LevelData")
            ? JsonConvert.DeserializeObject<List<LevelInfo>>(PlayerPrefs.GetString("LevelData"))
            : new List<LevelInfo>();
    }


    public void UnlockLevel(int levelNo, int starCount)
    {
        if (levelInfo.Exists(x => x.LevelNo == levelNo))
        {
            LevelInfo data = levelInfo.Find(x => x.LevelNo == levelNo);
            // Only a higher count replaces the stored one: stored 3 and new 2 keeps 3, while
            // stored 1 and new 3 becomes 3.
            data.Stars = data.Stars < starCount ? starCount : data.Stars;
        }
        else
        {
            LevelInfo data = new LevelInfo();
            data.LevelNo = levelNo;
            data.Stars = starCount;
            data.IsLocked = false;

            levelInfo.Add(data);
        }



        // Winning level 5 adds level 6 as an open entry with 0 stars. If level 6 is already
        // listed, it is left alone, so stars earned there are kept.
        if (!levelInfo.Exists(x => x.LevelNo == levelNo + 1))
        {
            LevelInfo data = new LevelInfo();
            data.LevelNo = levelNo + 1;
            data.Stars = 0;
            data.IsLocked = false;

            levelInfo.Add(data);
        }

        string myData = JsonConvert.SerializeObject(levelInfo);

        PlayerPrefs.SetString("LevelData", myData);
        PlayerPrefs.Save(); 
    }

    public void ResetGame()
    {
        PlayerPrefs.DeleteKey("LevelData");
        PlayerPrefs.Save();

        Instance.levelInfo.Clear();
        Instance.LevelNo = 1;
        Instance.Stars = 0;

        SceneManager.LoadScene("Home");
    }
}
