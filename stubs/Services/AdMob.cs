// Stand-in for the ad service: an ad shown is written as a line, nothing is loaded or paid.
using UnityEngine;

public class AdMob : MonoBehaviour
{
    public static AdMob Instance;

    void Awake()
    {
        Instance = this;
    }

    public void ShowInterstitial()
    {
        Debug.Log("ad: interstitial");
    }

    public void ShowInterstitialBanner()
    {
        Debug.Log("ad: interstitial banner");
    }
}
