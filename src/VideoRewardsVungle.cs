/*
 * Holds iOS and Android app ids and a readiness flag; both methods have empty bodies.
 */
using UnityEngine;

public class VideoRewardsVungle : MonoBehaviour
{
    public string iosAppId = string.Empty;
    public string androidAppId = string.Empty;

    public bool vungleVideoReady;

    public void Start()
    {
    }

    public void showRewardVideoVungle()
    {

    }
}
