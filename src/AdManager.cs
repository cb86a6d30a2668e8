/*
 * Chooses which ad network serves each banner, interstitial and rewarded request by working down
 * ordered provider tables. Start loads those tables from PlayerPrefs, or writes built-in defaults
 * on first run. After one second it fetches four remote JSON documents: one supplies network ids,
 * which are copied into StaticAdsString before every network is asked to load, and three replace
 * and persist the banner, interstitial and rewarded tables. Interstitial and rewarded shows walk
 * their table one provider per frame until one succeeds. Banners instead advance through the
 * shared BannerStackCnt index, which is moved on by load-failure callbacks from the banner
 * components.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Newtonsoft.Json;
using System.Net;
using UnityEngine;
using UnityEngine.Advertisements;

[Serializable]
public class AdManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, before any Start runs, so other components such as A_BannerAd's failure
    /// handler can reach the manager through it.
    /// </summary>
    public static AdManager _Instance;
    /// <summary>
    /// Raw per-network maps from the ids response, keyed by the network's top-level name. Only some
    /// of their entries are copied into StaticAdsString, and a map stays empty when the server does
    /// not list that network.
    /// </summary>
    public Dictionary<string, string> pushad;
    public Dictionary<string, string> admob;
    public Dictionary<string, string> fan;
    public Dictionary<string, string> mopub;
    public Dictionary<string, string> unity3d;
    public Dictionary<string, string> iron;

    /// <summary>
    /// Ordered provider tables whose keys begin with "priority" and whose values are network names
    /// such as "admob" or "iron". Position in the dictionary's enumeration decides the order tried;
    /// the number inside the key is never parsed.
    /// </summary>
    public Dictionary<string, string> AdsProvider_BannerAd;
    public Dictionary<string, string> AdsProvider_FullscreenAd;
    public Dictionary<string, string> AdsProvider_RewardedVideoAd;
    /// <summary>
    /// Index into AdsProvider_BannerAd of the banner network currently being tried. It is static
    /// and shared: A_BannerAd resets it to 0 when a banner loads, and SetBannerStackCnt moves it on
    /// after a failure.
    /// </summary>
    public static int BannerStackCnt;

    void Awake()
    {
        _Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        pushad = new Dictionary<string, string>();
        admob = new Dictionary<string, string>();
        fan = new Dictionary<string, string>();
        mopub = new Dictionary<string, string>();
        unity3d = new Dictionary<string, string>();
        iron = new Dictionary<string, string>();

        AdsProvider_BannerAd = new Dictionary<string, string>();
        AdsProvider_FullscreenAd = new Dictionary<string, string>();
        AdsProvider_RewardedVideoAd = new Dictionary<string, string>();

        BannerStackCnt = 0;

        if (AllowAds())
        {
            // Installs the tables saved by the last successful fetch, or the defaults, so shows
            // have providers to try before the server answers or when it cannot be reached.
            SetLocalPriority();
            // Delayed by one second; the four requests below do not hold up the frames, and each
            // applies its answer when it arrives.
            Invoke("CallApi", 1);
        }
    }

    /// <summary>
    /// The four requests are started back to back without waiting on each other, so their results
    /// can be applied in any order.
    /// </summary>
    private void CallApi()
    {
        GetAdvertisementIds();
        GetBannerAdPriority();
        GetFullScreenAdPriority();
        GetRewardedAdPriority();
    }

    /// <summary>
    /// Runs as async void, so the caller does not wait for it. The try block catches every failure
    /// inside. LoadAllAds runs on all three outcomes (parsed body, rejected body, exception), so
    /// the networks still load without remote ids, using whatever StaticAdsString already holds.
    /// </summary>
    public async void GetAdvertisementIds()
    {
        try
        {
            string url = "https://ads-config.example/gears/android/v2/ids.json";

            WebRequest request = WebRequest.Create(url);
            request.ContentType = "application/json";
            request.Method = "GET";

            HttpWebResponse response = await request.GetResponseAsync() as HttpWebResponse;
            // A response with an empty CharacterSet is decoded as UTF-8; otherwise the named
            // encoding is used.
            System.Text.Encoding encoding = response.CharacterSet == string.Empty
                ? System.Text.Encoding.UTF8
                : System.Text.Encoding.GetEncoding(response.CharacterSet);

            using (var streamResponse = response.GetResponseStream())
            {
                var reader = new System.IO.StreamReader(streamResponse, encoding);
                string stringResult = await reader.ReadToEndAsync();

                // The body is accepted when the text "true" appears anywhere in the raw string,
                // before any parsing. A body that is not an object of string-to-string objects
                // makes DeserializeObject throw, and control goes to the catch block.
                if (stringResult.Contains("true"))
                {
                    Dictionary<string, Dictionary<string, string>> dictAds =
                        JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(stringResult);

                    foreach (var primaryAd in dictAds)
                    {
                        if (primaryAd.Key == "pushad")
                        {
                            pushad = primaryAd.Value;
                        }

                        if (primaryAd.Key == "admob")
                        {
                            admob = primaryAd.Value;
                            // Indexing with [] throws KeyNotFoundException when a key is missing.
                            // The catch then logs and still calls LoadAllAds, but networks later
                            // in this loop are not read.
                            StaticAdsString.A_BannerId = admob["banner"];
                            StaticAdsString.A_InterstitialId = admob["interstitial"];
                            StaticAdsString.A_RewardedId = admob["rewarded"];
                        }

                        if (primaryAd.Key == "fan")
                        {
                            fan = primaryAd.Value;
                            StaticAdsString.F_BannerId = fan["banner"];
                            StaticAdsString.F_InterstitialId = fan["interstitial"];
                            StaticAdsString.F_RewardedId = fan["rewarded"];
                        }

                        if (primaryAd.Key == "mopub")
                        {
                            mopub = primaryAd.Value;
                        }

                        if (primaryAd.Key == "unity3d")
                        {
                            unity3d = primaryAd.Value;
                            StaticAdsString.U_GameID = unity3d["gameid"];
                        }

                        if (primaryAd.Key == "iron")
                        {
                            iron = primaryAd.Value;
                            StaticAdsString.IS_AppKey = iron["gameid"];
                        }
                    }

                    // Runs only after every listed network's ids have been copied, so the SDK load
                    // requests use the fetched ids.
                    LoadAllAds();
                }
                else
                {
                    Debug.Log("=== GetAdvertisementIds fail : " + stringResult);
                    LoadAllAds();
                }
            }
        }
        catch (Exception e)
        {
            Debug.Log("==== ERROR GetAdvertisementIds : " + e.Message);
            LoadAllAds();
        }
    }

    /// <summary>
    /// The three priority fetches share one flow. On an accepted body with an "ads" map, the table
    /// is cleared, refilled with only the "priority" keys, and saved under the PlayerPrefs key that
    /// SetLocalPriority reads at the next launch. A rejected body, a missing "ads" map or any
    /// exception leaves the current table unchanged.
    /// </summary>
    public async void GetBannerAdPriority()
    {
        try
        {
            string url = "https://ads-config.example/gears/android/v2/banner.json";

            WebRequest request = WebRequest.Create(url);
            request.ContentType = "application/json";
            request.Method = "GET";

            HttpWebResponse response = await request.GetResponseAsync() as HttpWebResponse;
            System.Text.Encoding encoding = response.CharacterSet == string.Empty
                ? System.Text.Encoding.UTF8
                : System.Text.Encoding.GetEncoding(response.CharacterSet);

            using (var streamResponse = response.GetResponseStream())
            {
                var reader = new System.IO.StreamReader(streamResponse, encoding);
                string stringResult = await reader.ReadToEndAsync();

                if (stringResult.Contains("true"))
                {
                    Dictionary<string, Dictionary<string, string>> dictAds =
                        JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(stringResult);
                    if (dictAds.ContainsKey("ads"))
                    {
                        // Clearing first is required because addPriorityOnly uses Add, which
                        // throws on a key that is already present.
                        AdsProvider_BannerAd.Clear();
                        addPriorityOnly(dictAds["ads"], "banner");
                        SaveLocalPriority("BannerLocalPriority", AdsProvider_BannerAd);
                    }
                }
                else
                {
                    Debug.Log("=== GetBannerAdPriority fail : " + stringResult);
                }
            }
        }
        catch (Exception e)
        {
            Debug.Log("==== ERROR GetBannerAdPriority : " + e.Message);
        }
    }

    public async void GetFullScreenAdPriority()
    {
        try
        {
            string url = "https://ads-config.example/gears/android/v2/interstitial.json";

            WebRequest request = WebRequest.Create(url);
            request.ContentType = "application/json";
            request.Method = "GET";

            HttpWebResponse response = await request.GetResponseAsync() as HttpWebResponse;
            System.Text.Encoding encoding = response.CharacterSet == string.Empty
                ? System.Text.Encoding.UTF8
                : System.Text.Encoding.GetEncoding(response.CharacterSet);

            using (var streamResponse = response.GetResponseStream())
            {
                var reader = new System.IO.StreamReader(streamResponse, encoding);
                string stringResult = await reader.ReadToEndAsync();

                if (stringResult.Contains("true"))
                {
                    Dictionary<string, Dictionary<string, string>> dictAds =
                        JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(stringResult);
                    if (dictAds.ContainsKey("ads"))
                    {
                        AdsProvider_FullscreenAd.Clear();
                        addPriorityOnly(dictAds["ads"], "fullscreen");
                        // Saved under InterstitialLocalPriority, the key that SetLocalPriority
                        // reads into AdsProvider_FullscreenAd.
                        SaveLocalPriority("InterstitialLocalPriority", AdsProvider_FullscreenAd);
                    }
                }
                else
                {
                    Debug.Log("=== GetFullScreenAdPriority fail : " + stringResult);
                }

            }
        }
        catch (Exception e)
        {
            Debug.Log("==== ERROR GetFullScreenAdPriority : " + e.Message);
        }
    }

    public async void GetRewardedAdPriority()
    {
        try
        {
            string url = "https://ads-config.example/gears/android/v2/rewarded.json";

            WebRequest request = WebRequest.Create(url);
            request.ContentType = "application/json";
            request.Method = "GET";

            HttpWebResponse response = await request.GetResponseAsync() as HttpWebResponse;
            System.Text.Encoding encoding = response.CharacterSet == string.Empty
                ? System.Text.Encoding.UTF8
                : System.Text.Encoding.GetEncoding(response.CharacterSet);

            using (var streamResponse = response.GetResponseStream())
            {
                var reader = new System.IO.StreamReader(streamResponse, encoding);
                string stringResult = await reader.ReadToEndAsync();
                if (stringResult.Contains("true"))
                {
                    Dictionary<string, Dictionary<string, string>> dictAds =
                        JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(stringResult);
                    if (dictAds.ContainsKey("ads"))
                    {
                        AdsProvider_RewardedVideoAd.Clear();
                        addPriorityOnly(dictAds["ads"], "rewarded");
                        // Saved under RewardedLocalPriority, the key that SetLocalPriority reads
                        // into AdsProvider_RewardedVideoAd.
                        SaveLocalPriority("RewardedLocalPriority", AdsProvider_RewardedVideoAd);
                    }
                }
                else
                {
                    Debug.Log("=== GetRewardedAdPriority fail : " + stringResult);
                }
            }
        }
        catch (Exception e)
        {
            Debug.Log("==== ERROR GetRewardedAdPriority : " + e.Message);
        }
    }

    /// <summary>
    /// Copies entries whose key starts with "priority" into the table named by adType. Other keys
    /// in the "ads" map are dropped, and an adType other than the three known names adds nothing.
    /// Example: {"priority1":"admob","count":"2"} with "banner" adds only priority1.
    /// </summary>
    private void addPriorityOnly(Dictionary<string, string> dict, string adType)
    {
        foreach (var ad in dict)
        {
            if (ad.Key.StartsWith("priority"))
            {
                if (adType == "banner")
                {
                    AdsProvider_BannerAd.Add(ad.Key, ad.Value);
                }
                else
                {
                    if (adType == "fullscreen")
                    {
                        AdsProvider_FullscreenAd.Add(ad.Key, ad.Value);
                    }
                    else
                    {
                        if (adType == "rewarded")
                        {
                            AdsProvider_RewardedVideoAd.Add(ad.Key, ad.Value);
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Debug helper that logs a header line and then one line per entry.
    /// </summary>
    public void ShowDictionary(Dictionary<string, string> dict, string message)
    {
        Debug.Log("================ " + message + " =================");
        foreach (var entry in dict)
        {
            Debug.Log("KEY : " + entry.Key + "\t VALUE : " + entry.Value);
        }
    }

    //----------------show admanager methods
    public void ShowInterstitialAd()
    {
        if (AllowAds())
        {
            // Runs as a coroutine so each provider gets its own frame; this call returns before
            // any ad is shown.
            StartCoroutine(ShowFullScreenAd());
        }
    }

    public void ShowRewardedAd()
    {
        if (AllowAds())
        {
            StartCoroutine(ShowRewardBaseAd());
        }
    }

    public void ShowBannerAd()
    {
        // Banners are skipped in the Windows editor and when the table is empty. The network tried
        // is the one at BannerStackCnt, so after earlier failures this resumes further down the
        // table rather than at the top.
        if (AllowAds() && Application.platform != RuntimePlatform.WindowsEditor && AdsProvider_BannerAd.Count > 0)
        {
            ShowBannerAdsBasedOnPriority(GetValueByIndex(AdsProvider_BannerAd, BannerStackCnt));
        }
    }

    /// <summary>
    /// Tries providers in table order, one per frame, and stops at the first that returns true. A
    /// provider returns false when it has nothing ready; the admob one also starts a load then, so
    /// a later call can succeed. If every provider declines, nothing is shown.
    /// </summary>
    public IEnumerator ShowFullScreenAd()
    {
        for (int i = 0; i < AdsProvider_FullscreenAd.Count; i++)
        {
            if (ShowFullScreenAdsBasedOnPriority(GetValueByIndex(AdsProvider_FullscreenAd, i)))
                yield break;

            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Same walk for rewarded video, except that running off the end of the table, including an
    /// empty table, activates MainScreen.Instance.InfoScreen.
    /// </summary>
    public IEnumerator ShowRewardBaseAd()
    {
        var count = 0;
        for (int i = 0; i < AdsProvider_RewardedVideoAd.Count; i++)
        {
            if (ShowRewardedAdsBasedOnPriority(GetValueByIndex(AdsProvider_RewardedVideoAd, i)))
            {
                count++;
                yield break;
            }


            yield return new WaitForEndOfFrame();
        }

        // count is always 0 whenever the loop finishes, because a success leaves through yield
        // break before reaching this check.
        if (count == 0)
        {
            MainScreen.Instance.InfoScreen.SetActive(true);
        }
    }
    //--------end -- show admanager methods

    public void SetBannerStackCnt()
    {
        // Moves to the next banner network and retries while the index is still inside the table.
        // Example with 5 entries: a failure at index 3 moves to 4 and retries; a failure at 4
        // moves to 5, 5 <= 4 is false, and no banner is requested. The index then stays past the
        // end until something resets it.
        BannerStackCnt++;
        if (BannerStackCnt <= AdsProvider_BannerAd.Count - 1)
        {
            ShowBannerAd();
        }
    }

    public void CheckBannerStackCnt()
    {
        // Resets to the first network once the index has reached the last entry or gone beyond it.
        // With 5 entries, an index of 4 or more becomes 0, while 3 is kept.
        if (BannerStackCnt >= AdsProvider_BannerAd.Count - 1)
        {
            BannerStackCnt = 0;
        }

    }

    /// <summary>
    /// Maps a network name to that network's interstitial show call. pushad, mopub, startapp, null
    /// and unknown names return false, which makes ShowFullScreenAd move on to the next entry.
    /// </summary>
    private bool ShowFullScreenAdsBasedOnPriority(string adName)
    {
        if (adName == "pushad")
        {
            return false;  //default No Ads
        }
        else if (adName == "admob")
        {
            return A_FullScreenAd._Instance.ShowFullScreenAd();
        }
        else if (adName == "fan")
        {
            return F_FullScreenAd._Instance.ShowFullScreenAd();
        }
        else if (adName == "mopub")
        {
            return false;
        }
        else if (adName == "unity3d")
        {
            return UnityAds._Instance.U_ShowFullScreenAd();
        }
        else if (adName == "startapp")
        {
            return false;
        }
        else if (adName == "iron")
        {
            return IS_InterstitialAd.Instance.ShowInterstitial();
        }

        return false;
    }

    /// <summary>
    /// Rewarded counterpart of ShowFullScreenAdsBasedOnPriority, with the same false result for
    /// names that have no call here.
    /// </summary>
    private bool ShowRewardedAdsBasedOnPriority(string adName)
    {
        if (adName == "pushad")
        {
            return false;
        }
        else if (adName == "admob")
        {
            return A_RewardedAd._Instance.ShowRewardedAd();
        }
        else if (adName == "fan")
        {
            // While the fan rewarded id still equals this literal, fan is passed over without
            // calling F_RewardBaseAd. GetAdvertisementIds replaces the id when the server lists a
            // fan map.
            if (StaticAdsString.F_RewardedId == "YOUR_PLACEMENT_ID")
                return false;
            else
                return F_RewardBaseAd._Instance.ShowRewardedVideo();

        }
        else if (adName == "mopub")
        {
            return false;
        }
        else if (adName == "unity3d")
        {
            return UnityAds._Instance.U_ShowRewardbaseAd();
        }
        else if (adName == "startapp")
        {
            return false;
        }
        else if (adName == "iron")
        {
            return IS_RewardedAd.Instance.ShowRewarded();
        }

        return false;
    }

    /// <summary>
    /// Banner counterpart: admob, fan and iron start a load and report back through their own
    /// callbacks. Every other name, including the null from an index past the end, calls
    /// SetBannerStackCnt at once to try the next entry. A run of such names recurses through
    /// ShowBannerAd until a loadable network or the end of the table is reached.
    /// </summary>
    private void ShowBannerAdsBasedOnPriority(string adName)
    {
        if (adName == "pushad")
        {
            SetBannerStackCnt();


        }
        else if (adName == "admob")
        {
            A_BannerAd._Instance.RequestBanner();
        }
        else if (adName == "fan")
        {
            F_BannerAd._Instance.LoadBanner();
        }
        else if (adName == "mopub")
        {
            SetBannerStackCnt();
        }
        else if (adName == "unity3d")
        {
            SetBannerStackCnt();
        }
        else if (adName == "startapp")
        {
            SetBannerStackCnt();
        }
        else if (adName == "iron")
        {
            IS_BannerAd.Instance.LoadBanner();
        }
        else
        {
            SetBannerStackCnt();
        }
    }

    /// <summary>
    /// Starts loading interstitial and rewarded ads on each network. Banners are not loaded here;
    /// they load when ShowBannerAd is called. fan is skipped in the Windows editor. Each call
    /// relies on the component's _Instance, which its Start method sets.
    /// </summary>
    private void LoadAllAds()
    {
        A_FullScreenAd._Instance.RequestInterstitial();
        A_RewardedAd._Instance.RequestRewardBasedVideo();
        if (Application.platform != RuntimePlatform.WindowsEditor)
        {
            F_FullScreenAd._Instance.LoadInterstitial();
            F_RewardBaseAd._Instance.LoadRewardedVideo();
        }
        UnityAds._Instance.InitializeAds();
        IS_InterstitialAd.Instance.LoadInterstitial();
    }

    /// <summary>
    /// Returns the value of the index-th entry in the dictionary's enumeration order, or null when
    /// index is negative or at least Count. For example, index 5 on a 5-entry table returns null.
    /// </summary>
    private string GetValueByIndex(Dictionary<string, string> dict, int index)
    {
        int position = 0;
        foreach (KeyValuePair<string, string> item in dict)
        {
            if (position == index)
            {
                return item.Value;
            }

            position++;
        }

        return null;
    }

    /// <summary>
    /// Returns true on every call, so every AllowAds check in this class passes.
    /// </summary>
    public bool AllowAds()
    {
        return true;
    }

    /// <summary>
    /// For each of the three tables, reads the JSON saved under its PlayerPrefs key. On first run
    /// it instead installs the default order iron, fan, admob, unity3d, fan and saves it, so the
    /// next launch reads the same table. A table fetched later by the priority methods overwrites
    /// these saved values.
    /// </summary>
    private void SetLocalPriority()
    {
        #region banner

        if (!PlayerPrefs.HasKey("BannerLocalPriority"))
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            data.Add("priority1", "iron");
            data.Add("priority2", "fan");
            data.Add("priority3", "admob");
            data.Add("priority4", "unity3d");
            data.Add("priority5", "fan");
            AdsProvider_BannerAd = data;

            PlayerPrefs.SetString("BannerLocalPriority", ConvertDictToString(data));
            PlayerPrefs.Save();
        }
        else
        {
            AdsProvider_BannerAd = ConvertStringToDict(PlayerPrefs.GetString("BannerLocalPriority"));
        }

        #endregion

        #region Interstitial

        if (!PlayerPrefs.HasKey("InterstitialLocalPriority"))
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            data.Add("priority1", "iron");
            data.Add("priority2", "fan");
            data.Add("priority3", "admob");
            data.Add("priority4", "unity3d");
            data.Add("priority5", "fan");
            AdsProvider_FullscreenAd = data;

            PlayerPrefs.SetString("InterstitialLocalPriority", ConvertDictToString(data));
            PlayerPrefs.Save();
        }
        else
        {
            AdsProvider_FullscreenAd = ConvertStringToDict(PlayerPrefs.GetString("InterstitialLocalPriority"));
        }

        #endregion

        #region Rewarded

        if (!PlayerPrefs.HasKey("RewardedLocalPriority"))
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            data.Add("priority1", "iron");
            data.Add("priority2", "fan");
            data.Add("priority3", "admob");
            data.Add("priority4", "unity3d");
            data.Add("priority5", "fan");
            AdsProvider_RewardedVideoAd = data;

            PlayerPrefs.SetString("RewardedLocalPriority", ConvertDictToString(data));
            PlayerPrefs.Save();
        }
        else
        {
            AdsProvider_RewardedVideoAd = ConvertStringToDict(PlayerPrefs.GetString("RewardedLocalPriority"));
        }

        #endregion
    }

    /// <summary>
    /// adType is the PlayerPrefs key, such as "BannerLocalPriority", not an ad type name.
    /// </summary>
    private void SaveLocalPriority(string adType, Dictionary<string, string> dict)
    {
        PlayerPrefs.SetString(adType, ConvertDictToString(dict));
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Tables are stored as JSON objects so that ConvertStringToDict can read them back with the
    /// same keys and values.
    /// </summary>
    private string ConvertDictToString(Dictionary<string, string> dict)
    {
        return JsonConvert.SerializeObject(dict);
    }

    private Dictionary<string, string> ConvertStringToDict(string str)
    {
        return JsonConvert.DeserializeObject<Dictionary<string, string>>(str);
    }
}
