/*
 * Connects the game to Google Play Games and persists across scenes. Start sets the IDs, activates
 * the platform with debug logging and signs in; after that, the other methods report scores and
 * achievements through Unity's Social API. The IDs are assigned only in Start, so reports made
 * before it runs use unset values.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class SocialScript : MonoBehaviour {

    public static SocialScript Instance;

    string leaderboardID, ach_1, ach_2, ach_3, ach_4, ach_5;

    void Start()
    {
        Instance = this;

        DontDestroyOnLoad(gameObject);

        leaderboardID = "YOUR_LEADERBOARD_ID";

        ach_1 = "YOUR_ACHIEVEMENT_ID_1";
        ach_2 = "YOUR_ACHIEVEMENT_ID_2";
        ach_3 = "YOUR_ACHIEVEMENT_ID_3";
        ach_4 = "YOUR_ACHIEVEMENT_ID_4";
        ach_5 = "YOUR_ACHIEVEMENT_ID_5";

        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
            .Build();

        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.InitializeInstance(config);

        // Activate the Google Play Games platform
        PlayGamesPlatform.Activate();
        SignIn();
    }

    void SignIn()
    {
        // Skips sign-in when the user is already authenticated; the callback only logs the
        // outcome.
        if (Social.localUser.authenticated)
        {
            return;
        }

        Social.localUser.Authenticate((bool success) =>
        {
            if (success)
            {
                Debug.Log("=== gpg login success");
            }
            else
            {
                Debug.Log("=== gpg login failed");
            }
        });
    }

    public void ShowLeaderboard()
    {
        Social.ShowLeaderboardUI();
    }

    public void ReportScore(int score)
    {
        // Reports against the single leaderboard; WinChecker passes the level number as the score.
        Social.ReportScore(score, leaderboardID, (bool success) =>
        {
            if (success)
            {
                Debug.Log("score reported");
            }
            else
            {
                Debug.Log("score reporting failed");
            }
        });
    }

    public void ShowAchievement()
    {
        Social.ShowAchievementsUI();
    }

    public void UnlockAchievement(string achievementId)
    {
        // A progress of 100 marks the achievement as complete; the callback only logs.
        Social.ReportProgress(achievementId, 100.0f, (bool success) =>
        {
            if (success)
            {
                Debug.Log("achievement unlocked");
            }
            else
            {
                Debug.Log("achievement unlock failed");
            }
        });
    }

    public void CheckAchievement(int levelNo)
    {
        // Levels 10, 20, 30, 40 and 50 unlock ach_1 through ach_5 in that order; any other level
        // unlocks nothing.
        if(levelNo == 10)
        {
            UnlockAchievement(ach_1);
        }
        else if(levelNo == 20)
        {
            UnlockAchievement(ach_2);
        }
        else if (levelNo == 30)
        {
            UnlockAchievement(ach_3);
        }
        else if (levelNo == 40)
        {
            UnlockAchievement(ach_4);
        }
        else if (levelNo == 50)
        {
            UnlockAchievement(ach_5);
        }

    }
    
}
