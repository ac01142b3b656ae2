/*
 * Wraps the IronSource agent for rewarded videos, interstitials and a bottom banner, and holds ads
 * back when no-ads is owned or the shop is open. The SDK callbacks only record flags, states and
 * error text. Update later turns a rewarded outcome or a close into one call of the caller's
 * callback through AdsCompleted. Menu and shop events toggle isInShop, which blocks interstitials,
 * and a successful no-ads purchase hides and destroys the banner. Closing an interstitial raises
 * OnAdsShow, which AdsChecker uses to stop and reset its pacing.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.Purchasing.Extension;
using Prinomex;
using Ui.Screens.Shop;

public partial class AdvertisingManager : MonoBehaviour
{
    /// <summary>
    /// Raised when an interstitial closes. AdsChecker answers by stopping its play timer and
    /// setting its spacing deadline back to the negative value that starts a fresh round.
    /// </summary>
    public static event Action OnAdsShow;
    /// <summary>
    /// Forwards the SDK's rewarded availability, but only while isRewardedAvailableStatusEventReady
    /// is true.
    /// </summary>
    public static event Action<bool> OnRewardedAvailable;

    private const string WATCHED_ADS_COUNTS = "watched_ads_count";
    private const string APP_KEY = "YOUR_APP_KEY";
    
    /// <summary>
    /// These record the last outcome of each ad kind. Failed is 0 in all three enums, and the start
    /// values none or None mean nothing has happened yet.
    /// </summary>
    private RewardedState rewardedState         = RewardedState.None;
    private InterstitialState interstitialState = InterstitialState.none;
    private BannerState bannerState             = BannerState.none;

    private int[] watchedAdsInfo;

    /// <summary>
    /// The callback for the rewarded request in progress. AdsCompleted takes it and clears it, so
    /// it fires at most once.
    /// </summary>
    private Action<bool> rewardedCallback;

    /// <summary>
    /// Set by ShowBanner and cleared by a no-ads purchase. BannerAdLoadedEvent displays the banner
    /// only while it is set.
    /// </summary>
    private bool isNeedShowBanner;

    /// <summary>
    /// Set by either shop-opening menu event and cleared by the shop's back button. While it is
    /// set, ShowInterstitial returns at once.
    /// </summary>
    private bool isInShop;

    private bool isRewardCallbackAvailable;
    private bool isInterstitialCallbackAvailable;
    private bool isBannerCallbackAvailable;

    /// <summary>
    /// Written by the rewarded SDK callbacks and read by Update, which clears isRewardShowSuccesses
    /// once it has reported.
    /// </summary>
    private bool isRewardShowSuccesses;
    private bool isSuccesses;

    private bool isNeedClosed;

    private bool isFirstBannerLoad;

    private string placement;

    private string rewardError;
    private string bannerError;
    private string interError;

    /// <summary>
    /// The last availability the SDK reported. AdsChecker skips its interstitial while this is
    /// false.
    /// </summary>
    public bool isRewardedAvailable;
    private List<object> rewardedObjects;
    
    private bool isRewardedAvailableStatusEventReady;

    private static AdvertisingManager instance;
    /// <summary>
    /// Set in Awake, so it is null before any AdvertisingManager wakes and refers to the latest one
    /// afterwards.
    /// </summary>
    public static AdvertisingManager Instance
    {
        get
        {
            return instance;
        }
    }

    private int WatchedAdsCount
    {
        get
        {
            // Persisted through PlayerPrefs under "watched_ads_count".
            return PlayerPrefs.GetInt(WATCHED_ADS_COUNTS);
        }

        set
        {
            PlayerPrefs.SetInt(WATCHED_ADS_COUNTS, value);
        }
    }

    private void Awake()
    {
        instance = this;
        rewardedObjects = new List<object>();

        // Read once here and passed to every interstitial show.
        placement = cashSec.StringForMath("PLACEMENT");

        // OnDestroy undoes each of these subscriptions, so the static events keep no handler of a
        // destroyed manager.
        IAPManager.OnIAPPurchaseCompleted += IapManagerOnIapPurchaseCompleted;
        Map.OnMapCreated += MapOnMapCreated;
        Map.OnMapDestroyed += MapOnMapDestroyed;
        // Both shop entries set the same isInShop flag.
        MenuScreen.OnOpenShop += MenuScreenOnOpenShop;
        MenuScreen.OnOpenBallShop += MenuScreenOnOpenShop;
        ShopWindow.OnBackClicked += ShopWindowOnBackClicked;
    }

    private void OnDestroy()
    {
        IAPManager.OnIAPPurchaseCompleted -= IapManagerOnIapPurchaseCompleted;
        Map.OnMapCreated -= MapOnMapCreated;
        Map.OnMapDestroyed -= MapOnMapDestroyed;
        MenuScreen.OnOpenShop -= MenuScreenOnOpenShop;
        MenuScreen.OnOpenBallShop -= MenuScreenOnOpenShop;
        ShopWindow.OnBackClicked -= ShopWindowOnBackClicked;
    }

    private void RewardedVideoAvailabilityChangedEvent(bool isAvailable)
    {
        // Records that the SDK has reported availability at least once.
        isRewardCallbackAvailable = true;
        if (isRewardedAvailableStatusEventReady)
        {
            OnRewardedAvailable?.Invoke(isAvailable);
        }

        if (isRewardedAvailable == isAvailable)
        {
            return;
        }

        isRewardedAvailable = isAvailable;
    }

    private void Update()
    {
        // A reward or a failed show reports its outcome here, and the state then records which of
        // the two it was.
        if (isRewardShowSuccesses)
        {
            isRewardShowSuccesses = false;
            AdsCompleted(isSuccesses);
            rewardedState = isSuccesses ? RewardedState.Success : RewardedState.Failed;
        }

        // The close is handled after the reward. A reward and a close in one frame report the
        // reward only, and leave the state Closed.
        if (isNeedClosed)
        {
            isNeedClosed = false;
            AdsCompleted(false);
            rewardedState = RewardedState.Closed;
        }
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        // Coming back from the background (pauseStatus false) tries an interstitial. The no-ads
        // and shop checks in ShowInterstitial still apply.
        if (!pauseStatus)
        {
            ShowInterstitial();
        }
    }

    private void RewardedVideoAdRewardedEvent(IronSourcePlacement placement)
    {
        // Only sets flags. Update reports the reward on its next run.
        isRewardShowSuccesses   = true;
        isSuccesses             = true;
    }

    private void RewardedVideoAdShowFailedEvent(IronSourceError error)
    {
        // A failed show goes through the same path as a reward, with isSuccesses false, and the
        // SDK error text is kept.
        isRewardShowSuccesses  = true;
        isSuccesses            = false;
        rewardError            = error.ToString();
    }

    private void RewardedVideoAdClosedEvent()
    {
        // Update reports a close as false, unless a reward has already taken the callback.
        isNeedClosed = true;
    }
  
    public void ShowRewardedVideo( string placement, object who, [Optional] Action<bool> callback )
    {
        // The request runs as a coroutine on this component, and callers may omit the callback.
        StartCoroutine(ShowRewardedVideoRoutine(placement, who, callback));
    }

    /// <summary>
    /// Shows an interstitial unless no-ads is owned or the player is in the shop.
    /// </summary>
    public void ShowInterstitial()
    {
        if (StatisticsManager.Instance.IsNoAds || isInShop)
        {
            return;
        }

        // The state is marked Success before the SDK call. A later load failure overwrites it with
        // Failed.
        interstitialState = InterstitialState.Success;
        IronSource.Agent.showInterstitial(placement);
    }

    private void InterstitialAdLoadFailedEvent(IronSourceError error)
    {
        isInterstitialCallbackAvailable = true;
        interstitialState = InterstitialState.Failed;
        interError = error.ToString();
    }

    private void InterstitialAdClosedEvent()
    {
        OnAdsShow?.Invoke();
    }

    /// <summary>
    /// Shows the banner unless no-ads is owned.
    /// </summary>
    public void ShowBanner()
    {
        if (StatisticsManager.Instance.IsNoAds)
        {
            return;
        }

        isNeedShowBanner = true;
        // This only requests a load. Display waits for BannerAdLoadedEvent.
        IronSource.Agent.loadBanner(IronSourceBannerSize.BANNER, IronSourceBannerPosition.BOTTOM);
    }

    private void BannerAdLoadedEvent()
    {
        isBannerCallbackAvailable = true;
        bannerState = BannerState.Success;
        // Both conditions are checked again here because a no-ads purchase can land between the
        // load request and this callback.
        if (isNeedShowBanner && !StatisticsManager.Instance.IsNoAds)
        {
            IronSource.Agent.displayBanner();
        }
    }

    private void BannerAdLoadFailedEvent(IronSourceError error)
    {
        isBannerCallbackAvailable = true;
        bannerState = BannerState.Failed;
        bannerError = error.ToString();
    }

    private void MenuScreenOnOpenShop()
    {
        isInShop = true;
    }

    private void ShopWindowOnBackClicked()
    {
        isInShop = false;
    }

    /// <summary>
    /// Bought no-ads: the banner goes away.
    /// </summary>
    private void IapManagerOnIapPurchaseCompleted(IAPType iapType, bool success)
    {
        // Only a successful NoADS or NoADSOffer purchase removes the banner. Clearing
        // isNeedShowBanner also keeps any later load from displaying it.
        if (success && (iapType == IAPType.NoADS || iapType == IAPType.NoADSOffer))
        {
            isNeedShowBanner = false;
            IronSource.Agent.hideBanner();
            IronSource.Agent.destroyBanner();
        }
    }

    private void MapOnMapCreated(Map map)
    {
    }

    private void MapOnMapDestroyed()
    {
    }

    private void AdsCompleted(bool isSuccess)
    {
        // One result per request: the close that follows a reward does not report again.
        var callback = rewardedCallback;
        rewardedCallback = null;
        callback?.Invoke(isSuccess);
    }

    private enum BannerState
    {
        Failed = 0,
        Success = 1,
        none = 2,
    }

    private enum InterstitialState
    {
        Failed = 0,
        Success = 1,
        none = 2,
    }

    private enum RewardedState
    {
        Failed = 0,
        Closed = 1,
        Success = 2,
        None = 3,
    }
}
