// Stand-in for the ads service: no ads; a rewarded video counts as watched (rewardedResult), other calls are logged and counted.
using System;
using System.Collections.Generic;
using UnityEngine;

public delegate void OnRequestAdResult(AdsType type, bool result);
public enum AdsType { RewardedVideo, Interstitial }

public class AdsManager
{
    static AdsManager _instance;
    static List<string> _trackedAds;
    public static AdsManager Instance => _instance ??= new AdsManager();
    public static List<string> trackedAds => _trackedAds ??= new List<string>();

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

    public static void TrackingAds(int eventId, string place)
    {
        Debug.Log($"Ads: tracking {place} (event {eventId})");
        trackedAds.Add(place);
    }
}
