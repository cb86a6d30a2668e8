/*
 * Holds advertising identifiers as shared static strings; UnityAds.InitializeAds passes U_GameID
 * to Advertisement.Initialize. The fields are not readonly, so any code can replace them at
 * runtime.
 */
using UnityEngine;

public static class StaticAdsString
{

    public static string F_BannerId = "YOUR_BANNER_PLACEMENT_ID";
    public static string F_InterstitialId = "YOUR_INTERSTITIAL_PLACEMENT_ID";
    public static string F_RewardedId = "YOUR_PLACEMENT_ID";


    public static string A_AppId = "YOUR_ADMOB_APP_ID";
    public static string A_BannerId = "YOUR_ADMOB_BANNER_ID";
    public static string A_InterstitialId = "YOUR_ADMOB_INTERSTITIAL_ID";
    public static string A_RewardedId = "YOUR_ADMOB_REWARDED_ID";

    public static string U_GameID = "YOUR_UNITY_GAME_ID";

    public static string IS_AppKey = "YOUR_IRONSOURCE_APP_KEY"; 
    
}
