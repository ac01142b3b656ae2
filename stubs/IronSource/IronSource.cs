// Stand-in for the IronSource ads SDK (IronSource, IronSourceEvents, IronSourcePlacement,
// IronSourceError, banner size/position): interstitial and rewarded video are always available,
// shown at once, and report closed (and, for a rewarded video, the reward first) through
// IronSourceEvents on the next frame; init reports the rewarded video available.
using System;
using System.Collections.Generic;
using UnityEngine;

public class IronSourceError
{
    private readonly int code;
    private readonly string description;

    public override string ToString() => code + " : " + description;
}

public class IronSourcePlacement
{
    private readonly string placementName;
    private readonly string rewardName;
    private readonly int rewardAmount;

    public IronSourcePlacement(string placementName, string rewardName, int rewardAmount)
    {
        this.placementName = placementName;
        this.rewardName = rewardName;
        this.rewardAmount = rewardAmount;
    }

    public override string ToString() => placementName + " : " + rewardName + " : " + rewardAmount;
}

public class IronSourceAdUnits
{
    public static string REWARDED_VIDEO = "rewardedvideo";
    public static string INTERSTITIAL = "interstitial";
    public static string BANNER = "banner";
}

public class IronSourceBannerSize
{
    public static IronSourceBannerSize BANNER = new IronSourceBannerSize("BANNER");

    private readonly string description;

    public IronSourceBannerSize(string description) { this.description = description; }

    public string Description => description;
}

public enum IronSourceBannerPosition { BOTTOM = 2 }

public class IronSource
{
    private static readonly IronSource agent = new IronSource();

    public static IronSource Agent => agent;

    public void init(string appKey, params string[] adUnits)
    {
        Debug.Log("[IronSource] init " + appKey + " " + string.Join(",", adUnits));
        IronSourceEvents.Post(() => IronSourceEvents.RaiseRewardedVideoAvailabilityChanged(true));
    }

    /// <summary>
    /// Always true in this stub; the SDK answers true only once a rewarded video has loaded.
    /// </summary>
    public bool isRewardedVideoAvailable() => true;

    public void showRewardedVideo(string placementName)
    {
        Debug.Log("[IronSource] showRewardedVideo " + placementName);
        var placement = new IronSourcePlacement(placementName, "Virtual Item", 1);
        IronSourceEvents.Post(() => IronSourceEvents.RaiseRewardedVideoShown(placement));
    }

    public void loadInterstitial() => Debug.Log("[IronSource] loadInterstitial");

    public void showInterstitial(string placementName)
    {
        Debug.Log("[IronSource] showInterstitial " + placementName);
        IronSourceEvents.Post(IronSourceEvents.RaiseInterstitialShown);
    }

    public void loadBanner(IronSourceBannerSize size, IronSourceBannerPosition position)
    {
        Debug.Log("[IronSource] loadBanner " + size.Description + " " + position);
        IronSourceEvents.Post(IronSourceEvents.RaiseBannerLoaded);
    }

    public void displayBanner() => Debug.Log("[IronSource] displayBanner");

    public void hideBanner() => Debug.Log("[IronSource] hideBanner");

    public void destroyBanner() => Debug.Log("[IronSource] destroyBanner");
}

/// <summary>The SDK's events; raised on the next frame by this hidden object, as the native callbacks are.</summary>
public class IronSourceEvents : MonoBehaviour
{
    public static event Action<bool> onRewardedVideoAvailabilityChangedEvent;
    public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
    public static event Action onRewardedVideoAdClosedEvent;
    /// <summary>
    /// This and the other failure events are never raised in this stub, while the SDK raises them
    /// when loading or showing an ad fails.
    /// </summary>
    public static event Action<IronSourceError> onRewardedVideoAdShowFailedEvent;

    public static event Action<IronSourceError> onInterstitialAdLoadFailedEvent;
    public static event Action onInterstitialAdClosedEvent;

    public static event Action onBannerAdLoadedEvent;
    public static event Action<IronSourceError> onBannerAdLoadFailedEvent;

    private static IronSourceEvents instance;
    private readonly List<Action> queue = new List<Action>();

    internal static void Post(Action action)
    {
        if (instance == null)
        {
            var go = new GameObject("IronSourceEvents");
            DontDestroyOnLoad(go);
            instance = go.AddComponent<IronSourceEvents>();
        }
        instance.queue.Add(action);
    }

    internal static void RaiseRewardedVideoAvailabilityChanged(bool available) => onRewardedVideoAvailabilityChangedEvent?.Invoke(available);

    /// <summary>
    /// The reward always comes before the close here, and availability turns true again at once;
    /// the SDK promises neither that order nor a new video being ready.
    /// </summary>
    internal static void RaiseRewardedVideoShown(IronSourcePlacement placement)
    {
        Debug.Log("[IronSource] rewarded " + placement);
        onRewardedVideoAdRewardedEvent?.Invoke(placement);
        Debug.Log("[IronSource] rewarded video closed");
        onRewardedVideoAdClosedEvent?.Invoke();
        onRewardedVideoAvailabilityChangedEvent?.Invoke(true);
    }

    internal static void RaiseInterstitialShown()
    {
        Debug.Log("[IronSource] interstitial closed");
        onInterstitialAdClosedEvent?.Invoke();
    }

    internal static void RaiseBannerLoaded() => onBannerAdLoadedEvent?.Invoke();

    private void Update()
    {
        var actions = queue.ToArray();
        queue.Clear();
        foreach (var action in actions)
        {
            action();
        }
    }
}
