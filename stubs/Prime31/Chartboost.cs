// Stand-in for Prime31's Chartboost ad network plug-in (stubs/Prime31): a requested video is ready a few seconds
// later (game time, as its download would be) and a show completes it.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
    public static class Chartboost
    {
        /// <summary>
        /// A fixed reward of 1 here, whereas real Chartboost passes the reward amount set for the
        /// location in its dashboard.
        /// </summary>
        private const int RewardAmount = 1;
        private const float LoadSeconds = 3f;
        private static readonly HashSet<string> cached = new HashSet<string>();
        private static readonly Dictionary<string, float> loading = new Dictionary<string, float>();
        private static GameObject manager;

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
            if (cached.Contains(location) || loading.ContainsKey(location))
                return;
            // Ready after three seconds of game time with no network request, whereas the real SDK
            // caches only after a download that can fail.
            loading[location] = Time.time + LoadSeconds;
            if (manager == null)
            {
                manager = new GameObject("ChartboostManager");
                manager.AddComponent<ChartboostManager>();
            }
        }

        // Called each frame by the manager object: a loaded video becomes cached.
        internal static void Tick()
        {
            foreach (KeyValuePair<string, float> entry in new List<KeyValuePair<string, float>>(loading))
            {
                if (Time.time < entry.Value)
                    continue;
                loading.Remove(entry.Key);
                cached.Add(entry.Key);
                Debug.Log("Chartboost: rewarded video cached at " + entry.Key);
                if (didCacheRewardedVideoEvent != null)
                    didCacheRewardedVideoEvent(entry.Key);
            }
        }

        public static bool hasCachedRewardedVideo(string location)
        {
            return cached.Contains(location);
        }

        // Spends the cache, then raises complete (with the reward) and finish.
        public static void showRewardedVideo(string location)
        {
            // Complete and finish are raised at once, on the caller's stack, whereas the real SDK
            // raises them only after the user watches and closes the video.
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
            loading.Clear();
            manager = null;
            didCacheRewardedVideoEvent = null;
            didFailToLoadRewardedVideoEvent = null;
            didFinishRewardedVideoEvent = null;
            didCompleteRewardedVideoEvent = null;
        }
    }

    public class ChartboostManager : MonoBehaviour
    {
        private void Update()
        {
            Chartboost.Tick();
        }
    }
}
