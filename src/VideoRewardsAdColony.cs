/*
 * Holds iOS and Android video ids and a readiness flag for rewarded video. Both methods have empty
 * bodies.
 */
using UnityEngine;
using System;

public class VideoRewardsAdColony : MonoBehaviour
{
    public string iosVideoId = String.Empty;
    public string androidVideoId = String.Empty;

    public bool adColonyVideoReady;

    public void Start()
    {
    }

    public void showRewardVideoAdColony()
    {

    }
}
