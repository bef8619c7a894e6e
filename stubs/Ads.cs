// Stand-ins for the two ad services of the "Ads" object, Unity Ads (UniAd) and StartApp (StartAppAd):
// no ad network; each prints which ad was asked for and counts it.
using UnityEngine;

public class UniAd : MonoBehaviour
{
    public int fullAds;
    public int skipAds;

    public void ShowAdFull()
    {
        fullAds++;
        Debug.Log("[ad stand-in] Unity Ads: full-screen ad");
    }

    public void ShowAdSkip()
    {
        skipAds++;
        Debug.Log("[ad stand-in] Unity Ads: skippable ad");
    }
}

public class StartAppAd : MonoBehaviour
{
    public int rewardAds;
    public int interAds;

    public void ShowReward()
    {
        rewardAds++;
        Debug.Log("[ad stand-in] StartApp: rewarded ad");
    }

    public void ShowInter()
    {
        interAds++;
        Debug.Log("[ad stand-in] StartApp: interstitial ad");
    }
}
