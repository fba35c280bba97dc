// Stand-in for Unity Ads (UnityEngine.Advertisements): no ad service; an ad is always ready and finishes at once when shown.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        static Advertisement() { Host.onReset += () => isInitialized = false; }

        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId, bool testMode) { isInitialized = true; }

        /// <summary>
        /// Always true here, whereas Unity Ads returns false until an ad for the placement has
        /// loaded.
        /// </summary>
        public static bool IsReady(string placementId) { return true; }

        public static void Show(string placementId, ShowOptions options)
        {
            if (options != null && options.resultCallback != null) options.resultCallback(ShowResult.Finished);
        }

        public static class Banner
        {
            static Banner() { Host.onReset += () => isShowing = false; }

            public static bool isShowing { get; private set; }
            public static void Show(string placementId) { isShowing = true; }
            public static void Hide(bool destroy = false) { isShowing = false; }
        }
    }
}
