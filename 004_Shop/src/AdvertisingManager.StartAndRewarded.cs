using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The ads SDK's start and the rewarded-video request.
/// </summary>
public partial class AdvertisingManager
{
    private const float REWARDED_WAIT_TIME = 3f;

    private void Start()
    {
        IronSource.Agent.init(APP_KEY, IronSourceAdUnits.REWARDED_VIDEO, IronSourceAdUnits.INTERSTITIAL, IronSourceAdUnits.BANNER);

        IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += RewardedVideoAvailabilityChangedEvent;
        IronSourceEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
        IronSourceEvents.onRewardedVideoAdShowFailedEvent += RewardedVideoAdShowFailedEvent;
        IronSourceEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;
        IronSourceEvents.onInterstitialAdLoadFailedEvent += InterstitialAdLoadFailedEvent;
        IronSourceEvents.onInterstitialAdClosedEvent += InterstitialAdClosedEvent;
        IronSourceEvents.onBannerAdLoadedEvent += BannerAdLoadedEvent;
        IronSourceEvents.onBannerAdLoadFailedEvent += BannerAdLoadFailedEvent;

        isRewardedAvailableStatusEventReady = true;
        RewardedVideoAvailabilityChangedEvent(IronSource.Agent.isRewardedVideoAvailable());
        IronSource.Agent.loadInterstitial();
    }

    /// <summary>
    /// Waits up to REWARDED_WAIT_TIME seconds for a rewarded video. None: the callback gets false at
    /// once. Else the video plays, and its reward or close reaches the callback from Update.
    /// </summary>
    private IEnumerator ShowRewardedVideoRoutine(string placement, object who, Action<bool> callback)
    {
        float waitTime = 0f;
        while (!IronSource.Agent.isRewardedVideoAvailable() && waitTime < REWARDED_WAIT_TIME)
        {
            waitTime += Time.deltaTime;
            yield return null;
        }

        if (!IronSource.Agent.isRewardedVideoAvailable())
        {
            callback?.Invoke(false);
            yield break;
        }

        rewardedCallback = callback;
        rewardedState = RewardedState.None;
        rewardedObjects.Add(who);
        WatchedAdsCount++;
        IronSource.Agent.showRewardedVideo(placement);
    }
}
