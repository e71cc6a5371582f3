using UnityEngine;

/// <summary>
/// Asks the ad bridge for an ad every GameConfig.SHOW_ADS_MATCH matches, unless ads were removed.
/// </summary>
public class AdsManager : SingletonMono<AdsManager>
{
    int matchCount = 0;

    public void ShowAds()
    {
        if (SingletonMono<DataManager>.I.saveData.isUnlockAds)
            return;
        matchCount++;
        if (matchCount < GameConfig.SHOW_ADS_MATCH)
            return;
        matchCount = 0;
#if UNITY_ANDROID
        AndroidJavaClass Mainclass = new AndroidJavaClass("com.hatred.regret.Ryze");
        Mainclass.CallStatic("oShowAd", "ShowAds");
#endif
    }
}
