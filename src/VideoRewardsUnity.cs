/*
 * Shows Unity Ads rewarded videos from the "rewardedVideoZone" zone and reports the outcome to
 * giveVideoReward on this GameObject. Start initialises the SDK with androidGameId only on
 * supported platforms.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class VideoRewardsUnity : MonoBehaviour
{
    public string iosGameId = string.Empty;
    public string androidGameId = string.Empty;
    public bool enableTestMode;

    public void Start()
    {
        if (UnityEngine.Advertisements.Advertisement.isSupported)
        {
            UnityEngine.Advertisements.Advertisement.allowPrecache = true;
            UnityEngine.Advertisements.Advertisement.Initialize(androidGameId, enableTestMode);
        }
        else
        {
            Debug.Log("VideoRewardsUnity: UnityPlatform not supported");
        }
    }

    public void showRewardVideoUnity()
    {
        if (UnityEngine.Advertisements.Advertisement.isReady("rewardedVideoZone"))
        {
            ShowOptions options = new ShowOptions { pause = true, resultCallback = handleShowResult }; // We pause the game and use the callback
            UnityEngine.Advertisements.Advertisement.Show("rewardedVideoZone", options);
        }
        else
        { // Just in case
            // Reporting failure right away keeps the reward flow from waiting for a callback that
            // will never come.
            gameObject.SendMessage("giveVideoReward", false);
        }
    }

    /// <summary>
    /// Only Finished counts as a success. Skipped and Failed both send false, and each case logs at
    /// its own level.
    /// </summary>
    public void handleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                gameObject.SendMessage("giveVideoReward", true);
                Debug.Log("The ad was successfully shown.");
                break;
            case ShowResult.Skipped:
                gameObject.SendMessage("giveVideoReward", false);
                Debug.LogWarning("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                gameObject.SendMessage("giveVideoReward", false);
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }
}
