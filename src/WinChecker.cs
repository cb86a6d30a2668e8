/*
 * Acts as a trigger on end-of-level markers. When the object named "Player" enters a trigger named
 * "WinPoint", it saves the level as won with GameManager's current Stars, reports it to Play
 * Games, plays the win animation and opens the win screen. Any other trigger opens the fail screen
 * instead.
 */
using UnityEngine;

public class WinChecker : MonoBehaviour {

    void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.name == "Player")
        {
            if(this.name == "WinPoint")
            {
                int LevelNo = GameManager.Instance.LevelNo;
                GameManager.Instance.UnlockLevel(LevelNo, GameManager.Instance.Stars);

                if(SocialScript.Instance != null)
                {
                    SocialScript.Instance.ReportScore(LevelNo);
                    SocialScript.Instance.CheckAchievement(LevelNo);
                }
                

                LevelCreator.Instance.player.SetInteger("PlayerWin", 2);
                LevelCreator.Instance.player.Play("save_and_joy");

                MainScreen.Instance.LevelWinScreen.SetActive(true);



            }
            else
            {
                MainScreen.Instance.FailScreen.SetActive(true);
            }
        }
    }


}
