// Stand-in for Unity Ads (stubs/Advertisements): not supported on this platform, so no ad is ever ready.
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
        public bool pause;
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool allowPrecache;

        public static bool isSupported
        {
            // Fixed false here, whereas Unity Ads reports true on Android and iOS, so isReady is
            // never true.
            get { return false; }
        }

        public static void Initialize(string appId, bool testMode)
        {
            Debug.Log("Unity Ads: not supported on this platform, Initialize(" + appId + ") ignored");
        }

        public static bool isReady(string zone)
        {
            return isSupported;
        }

        public static void Show(string zone, ShowOptions options)
        {
            Debug.Log("Unity Ads: not supported on this platform, " + zone + " not shown");
            if (options != null && options.resultCallback != null)
                options.resultCallback(ShowResult.Failed);
        }

        internal static void ResetState()
        {
            allowPrecache = false;
        }
    }
}
