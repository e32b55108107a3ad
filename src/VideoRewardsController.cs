/*
 * Decides which ad network shows a rewarded video and passes the result to the object that asked.
 * The network preference comes from SIS player data: "UNITY" or "CHART" fixes the network, and
 * anything else alternates between them from a random start. showVideoReward tries the networks in
 * turn and sends the show message to the first one that is ready. Network components on this
 * GameObject report back through giveVideoReward, which forwards the result to returnGO/returnFunc
 * and then clears them. Callers set returnGO and returnFunc before each request.
 */
using UnityEngine;
using System.Collections;

public class VideoRewardsController : MonoBehaviour
{
    public GameObject returnGO;
    public string returnFunc = string.Empty;
    /// <summary>
    /// The order is fixed as UNITY = 0, CHART = 1; networkPointer indexes it.
    /// </summary>
    private string[] adNetworks;
    private bool split;
    private string videoNetwork = string.Empty;
    private int networkPointer;

    public void Start()
    {
        if (SIS.DBManager.GetPlayerData("VideoNetwork") != null)
            if ((string)SIS.DBManager.GetPlayerData("VideoNetwork") == "UNITY"
                || (string)SIS.DBManager.GetPlayerData("VideoNetwork") == "CHART")
                videoNetwork = (string)SIS.DBManager.GetPlayerData("VideoNetwork");

        adNetworks = new string[] {
            "UNITY",
            "CHART"
        };

        if (videoNetwork != "UNITY" && videoNetwork != "CHART")
        {
            split = true;
            networkPointer = Random.Range(0, adNetworks.Length);
        }
        else
        {
            split = false;
            if (videoNetwork == "UNITY")
                networkPointer = 0;
            if (videoNetwork == "CHART")
                networkPointer = 1;
        }
    }

    public void showVideoReward()
    {
        bool ok = false;
        int networkIndex = networkPointer;

        // In split mode the pointer moves on for the next call, so requests alternate networks.
        // For example, with pointer 1, this call tries CHART first and the next call tries UNITY
        // first.
        if (split)
        {
            networkPointer++;
            if (networkPointer >= adNetworks.Length)
                networkPointer = 0;
        }

        for (int i = 0; i < adNetworks.Length; i++)
        {
            // Every network is checked until one is ready. The ok guard stops later checks, so at
            // most one video is shown.
            if (!ok)
                if (isAdReady(adNetworks[networkIndex]))
                    ok = true;
            networkIndex++;
            if (networkIndex > adNetworks.Length - 1)
                networkIndex = 0;
        }

        if (!ok)
        {
            Hashtable requesterData = new Hashtable();
            requesterData.Add("Info", "No video available.");
            GameObject.Find("Panel-RequesterInfoOK").SendMessage("open", requesterData);

            giveVideoReward(false);
        }
    }

    public bool isAdReady(object videoNetwork)
    {
        bool retVal = false;
        string fireString = string.Empty;
        // When the check passes, the method also sends the show message, so it both tests the
        // network and starts its video.
        if (Equals(videoNetwork, "CHART") && Prime31.Chartboost.hasCachedRewardedVideo("None"))
        {
            fireString = "showRewardVideoChartboost";
            retVal = true;
        }
        if (Equals(videoNetwork, "UNITY") && UnityEngine.Advertisements.Advertisement.isSupported && UnityEngine.Advertisements.Advertisement.isReady("rewardedVideoZone"))
        {
            fireString = "showRewardVideoUnity";
            retVal = true;
        }

        if (retVal)
            gameObject.SendMessage(fireString);

        Debug.Log("videoNetwork=" + videoNetwork + ", ok=" + retVal);
        return retVal;
    }

    /// <summary>
    /// Checks both networks without showing anything.
    /// </summary>
    public bool isAnyVideoCachedNow()
    {
        bool ok = false;
        if (Prime31.Chartboost.hasCachedRewardedVideo("None"))
            ok = true;
        else if (UnityEngine.Advertisements.Advertisement.isSupported && UnityEngine.Advertisements.Advertisement.isReady("rewardedVideoZone"))
            ok = true;

        return ok;
    }

    public void giveVideoReward(bool success)
    {
        Debug.Log("VideoRewardsController: Video Reward completed= " + success);
        if (returnGO != null && returnFunc != string.Empty)
        {
            // A target that exists but is inactive gets nothing; a successful reward then goes to
            // the fallback instead.
            if (returnGO.activeInHierarchy)
                returnGO.SendMessage(returnFunc, success);
            else if (success)
                alternativeRewardCall();
        }
        else if (success)
            alternativeRewardCall();

        // The return target is used once; later results go to the fallback unless a new target is
        // set.
        returnGO = null;
        returnFunc = string.Empty;
    }

    public void configUpdate(string network)
    {
        if (network == "UNITY" ||
            network == "CHART")
            videoNetwork = network;
        else
            videoNetwork = string.Empty;
        split = videoNetwork == string.Empty;
        if (videoNetwork == "UNITY")
            networkPointer = 0;
        if (videoNetwork == "CHART")
            networkPointer = 1;

        // The raw string is stored even when it is not recognised, and Start later reads such a
        // value as split mode.
        SIS.DBManager.SetPlayerData("VideoNetwork", new SimpleJSON.JSONData(network));
        SIS.DBManager.Save();
    }

    public void alternativeRewardCall()
    {
        GameObject coinHandler = GameObject.Find("CoinHandler");
        // The fallback reward is a fixed 100 coins.
        coinHandler.SendMessage("addCoins", 100);
    }
}
