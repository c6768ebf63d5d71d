// Stand-in for the ads service: no ads; a rewarded video counts as watched (rewardedResult), interstitials are counted, calls are logged.
using System;
using UnityEngine;

public delegate void OnRequestAdResult(AdsType type, bool result);
public enum AdsType { RewardedVideo }

public class AdsManager
{
    static AdsManager _instance;
    public static AdsManager Instance => _instance ??= new AdsManager();

    public event OnRequestAdResult requestAdResultEvent;
    public bool rewardedResult = true;
    public int interstitialCount;

    public void ShowRewardedVideoAd(Action<bool> onResult = null)
    {
        Debug.Log("Ads: rewarded video -> " + rewardedResult);
        onResult?.Invoke(rewardedResult);
        requestAdResultEvent?.Invoke(AdsType.RewardedVideo, rewardedResult);
    }

    public void ShowInterstitialAd()
    {
        Debug.Log("Ads: interstitial");
        interstitialCount++;
    }

    public static void TrackingAds(int eventId, string place) => Debug.Log($"Ads: tracking {place} (event {eventId})");
}
