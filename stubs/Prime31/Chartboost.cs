// Stand-in for Prime31's Chartboost ad network plug-in (stubs/Prime31): a requested video is cached at once and a show completes it.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
    public static class Chartboost
    {
        private const int RewardAmount = 1;
        private static readonly HashSet<string> cached = new HashSet<string>();

        public static event Action<string> didCacheRewardedVideoEvent;
        public static event Action<string, string> didFailToLoadRewardedVideoEvent;
        public static event Action<string, string> didFinishRewardedVideoEvent;
        public static event Action<int> didCompleteRewardedVideoEvent;

        public static void init(string androidAppId, string androidSignature, string iosAppId, string iosSignature, bool shouldRequestInterstitialsInFirstSession)
        {
            Debug.Log("Chartboost: init (app " + androidAppId + ")");
        }

        public static void cacheRewardedVideo(string location)
        {
            cached.Add(location);
            Debug.Log("Chartboost: rewarded video cached at " + location);
            if (didCacheRewardedVideoEvent != null)
                didCacheRewardedVideoEvent(location);
        }

        public static bool hasCachedRewardedVideo(string location)
        {
            return cached.Contains(location);
        }

        // Spends the cache, then raises complete (with the reward) and finish.
        public static void showRewardedVideo(string location)
        {
            if (!cached.Remove(location))
            {
                Debug.Log("Chartboost: no rewarded video cached at " + location);
                if (didFailToLoadRewardedVideoEvent != null)
                    didFailToLoadRewardedVideoEvent(location, "NoAdFound");
                return;
            }
            Debug.Log("Chartboost: rewarded video at " + location + " watched, reward " + RewardAmount);
            if (didCompleteRewardedVideoEvent != null)
                didCompleteRewardedVideoEvent(RewardAmount);
            Debug.Log("Chartboost: rewarded video at " + location + " closed");
            if (didFinishRewardedVideoEvent != null)
                didFinishRewardedVideoEvent(location, "Closed");
        }

        internal static void ResetState()
        {
            cached.Clear();
            didCacheRewardedVideoEvent = null;
            didFailToLoadRewardedVideoEvent = null;
            didFinishRewardedVideoEvent = null;
            didCompleteRewardedVideoEvent = null;
        }
    }
}
