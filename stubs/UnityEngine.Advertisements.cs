// Stand-in for Unity Ads (UnityEngine.Advertisements): ready once initialised; a shown ad is
// printed and reports ShowResult.Finished on the next frame.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        static Advertisement()
        {
            Engine.Resetting += () => isInitialized = false;
        }

        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId)
        {
            isInitialized = true;
        }

        public static bool IsReady(string placementId)
        {
            return isInitialized;
        }

        public static void Show(string placementId, ShowOptions options = null)
        {
            Engine.ShowAd("Unity Ads " + placementId, () => options?.resultCallback?.Invoke(ShowResult.Finished));
        }
    }
}
