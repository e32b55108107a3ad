/*
 * Connects rewarded videos from the Prime31 Chartboost plugin to the reward flow. Awake optionally
 * initialises the plugin, and Start caches a video after 5 seconds. While the component is
 * enabled, plugin events keep chartboostVideoReady current and call giveVideoReward on this
 * GameObject with true on completion or false otherwise. Every video that ends triggers a new
 * cache request.
 */
using UnityEngine;
using System.Collections;
using Prime31;
using System;

public class VideoRewardsChartboost : MonoBehaviour
{
    public bool chartboostVideoReady;
    private bool videoWatchedFinished;

    //Chatboost object settings
    public bool initFromHere = true;
    public string androidAppID = String.Empty;
    public string androidSignature = String.Empty;

    //iOS keys:
    public string iosAppID = String.Empty;
    public string iosSignature = String.Empty;

    public void Awake()
    {
        if (initFromHere)
        {
            // A missing id is only logged; init still runs with the values as they are.
            if (androidAppID == String.Empty || androidSignature == String.Empty || iosAppID == String.Empty || iosSignature == String.Empty)
                Debug.LogError("VideoRewardsChartboost: Some values are not set in inspector");
            Chartboost.init(androidAppID, androidSignature, iosAppID, iosSignature, false);
        }
    }
    public IEnumerator Start()
    {
        yield return new WaitForSeconds(5);
        Chartboost.cacheRewardedVideo("None");
    }

    /// <summary>
    /// The plugin events are static, so the handlers are added in OnEnable and removed in
    /// OnDisable. This keeps them from firing while the component is disabled and from being added
    /// twice.
    /// </summary>
    public void OnEnable()
    {
        Chartboost.didCacheRewardedVideoEvent += didCacheRewardedVideoEvent;
        Chartboost.didFailToLoadRewardedVideoEvent += onFailToLoadRewardedVideo;
        Chartboost.didFinishRewardedVideoEvent += didFinishRewardedVideoEvent;
        Chartboost.didCompleteRewardedVideoEvent += didCompleteRewardedVideoEvent;
    }

    public void OnDisable()
    {
        Chartboost.didCacheRewardedVideoEvent -= didCacheRewardedVideoEvent;
        Chartboost.didFailToLoadRewardedVideoEvent -= onFailToLoadRewardedVideo;
        Chartboost.didFinishRewardedVideoEvent -= didFinishRewardedVideoEvent;
        Chartboost.didCompleteRewardedVideoEvent -= didCompleteRewardedVideoEvent;
    }


    public void showRewardVideoChartboost()
    {
        // Cleared before each show, so only this show's completion event can mark it as watched.
        videoWatchedFinished = false;
        Chartboost.showRewardedVideo("None");
    }

    public void didCacheRewardedVideoEvent(string loc)
    {
        Debug.Log("(CHART) Cached Chartboost reward Video");
        chartboostVideoReady = true;
    }

    /// <summary>
    /// Adapts the two-argument failure event to the one-argument handler; the error text is
    /// dropped.
    /// </summary>
    private void onFailToLoadRewardedVideo(string location, string error)
    {
        didFailToLoadRewardedVideoEvent(location);
    }

    public void didFailToLoadRewardedVideoEvent(string loc)
    {
        Debug.Log("(CHART) Failed to Cache Chartboost reward Video");
        chartboostVideoReady = false;
    }

    public void didFinishRewardedVideoEvent(string loc, string reason)
    {
        Debug.Log("(CHART) Finished Chartboost reward Video with reason: " + reason);
        // When the completion event has already set videoWatchedFinished, that handler has already
        // granted the reward and recached. Otherwise the video ended without completing and counts
        // as a failure.
        if (!videoWatchedFinished)
        {
            chartboostVideoReady = false;
            Chartboost.cacheRewardedVideo("None");
            gameObject.SendMessage("giveVideoReward", false);
        }
    }

    public void didCompleteRewardedVideoEvent(int rewardAmount)
    {
        Debug.Log("(CHART) Completed Chartboost reward Video, and Chartboost reward is: " + rewardAmount);
        chartboostVideoReady = false;
        videoWatchedFinished = true;
        Chartboost.cacheRewardedVideo("None");
        gameObject.SendMessage("giveVideoReward", true);
    }
}
