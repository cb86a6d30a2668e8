/*
 * Drives one button on the level-select screen: at start it merges saved progress from
 * GameManager.levelInfo into its display, and a click on an unlocked level stores the level number
 * in GameManager and loads the "Main" scene. LevelInfo is the per-level record, matched by
 * LevelNo.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelData : MonoBehaviour {

    public int LevelNo;
    public int Stars;

    public Image[] Img_Stars;
    public GameObject txtLevelNo;
    public GameObject Lock;

    public Sprite FilledStar;

    public bool IsLocked = true;

    /// <summary>
    /// Takes this level's saved progress, if any, then shows its number, the lock while locked and
    /// one filled star image per star earned.
    /// </summary>
    void Start()
    {
        // Without a matching record, the inspector values of IsLocked and Stars stay in use.
        LevelInfo info = GameManager.Instance.levelInfo.Find(x => x.LevelNo == LevelNo);
        if (info != null)
        {
            IsLocked = info.IsLocked;
            Stars = info.Stars;
        }

        txtLevelNo.GetComponent<Text>().text = LevelNo.ToString();
        Lock.SetActive(IsLocked);
        // Bounded by both counts: Stars 3 with two images fills two, and Stars 0 fills none.
        for (int i = 0; i < Stars && i < Img_Stars.Length; i++)
        {
            Img_Stars[i].sprite = FilledStar;
        }
    }

    public void PlayClickSound()
    {
        if (SoundManager.This != null)
        {
            SoundManager.This.PlaySound(0);
        }
    }

    public void OnLevelClick()
    {
        if (!IsLocked)
        {
            GameManager.Instance.Loading.SetActive(true);
            GameManager.Instance.LevelNo = LevelNo;
            // Invoke finds ShowGameScreen by its name, so renaming that method stops the scene
            // load.
            Invoke("ShowGameScreen", 0.1f);
        }
    }

    private void ShowGameScreen()
    {
        SceneManager.LoadScene("Main");
    }

}

public class LevelInfo
{
    public int LevelNo { get; set; }
    public int Stars { get; set; }
    public bool IsLocked { get; set; }
}
