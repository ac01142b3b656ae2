/*
 * Gives every MonoBehaviour three shared helpers through extension methods. Analytics builds
 * LogEvent calls with named parameters, Sounds maps popup sound types onto the game's sound set,
 * and Wallet grants coins. The helpers are single static instances with no fields, so the source
 * argument only enables the this.Analytics() call style, and every popup uses the same objects.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// this.Analytics(), this.Sounds() and this.Wallet() of the popups: analytics through
/// AnalyticsManager, sounds through SoundManger, coins through the profile.
/// </summary>
public static class PopupExtensions
{
    /// <summary>
    /// Created once and shared by all popups; none of the helpers keeps state.
    /// </summary>
    private static readonly PopupAnalytics analytics = new PopupAnalytics();
    private static readonly PopupSounds sounds = new PopupSounds();
    private static readonly PopupWallet wallet = new PopupWallet();

    public static PopupAnalytics Analytics(this MonoBehaviour source) => analytics;

    public static PopupSounds Sounds(this MonoBehaviour source) => sounds;

    public static PopupWallet Wallet(this MonoBehaviour source) => wallet;
}

public class PopupAnalytics
{
    public void ShowScreen(ScreenVisit visit)
    {
        // Event "screen_visit" carries the screen type and name as strings and Value as a double.
        AnalyticsManager.LogEvent("screen_visit", new List<CustomParameter>
        {
            new CustomParameter { key = "screen", stringValue = visit.ScreenType.ToString() },
            new CustomParameter { key = "name", stringValue = visit.Name },
            new CustomParameter { key = "value", doubleValue = visit.Value }
        });
    }

    public void SendImpression(ImpressionType type, ImpressionPlace place)
    {
        AnalyticsManager.LogEvent("ad_impression", new List<CustomParameter>
        {
            new CustomParameter { key = "type", stringValue = type.ToString() },
            new CustomParameter { key = "place", stringValue = place.ToString() }
        });
    }

    public void SendRewardedVideoEvent(RewardType rewardType, RewardPlace place, int level, int amount)
    {
        // Level and amount go out as doubles, so level 7 and amount 50 are sent as 7.0 and 50.0.
        AnalyticsManager.LogEvent("rewarded_video", new List<CustomParameter>
        {
            new CustomParameter { key = "reward", stringValue = rewardType.ToString() },
            new CustomParameter { key = "place", stringValue = place.ToString() },
            new CustomParameter { key = "level", doubleValue = level },
            new CustomParameter { key = "amount", doubleValue = amount }
        });
    }
}

public class PopupSounds
{
    public void PlaySound(SoundType soundType)
    {
        // With no sound manager in the scene, the sound is skipped silently.
        if (SoundManger.Instance == null)
        {
            return;
        }
        // Several popup types share one game sound: FX_REWARD and FX_BONUS2 both play OpenReward,
        // and any type not listed plays ButtonPress.
        switch (soundType)
        {
            case SoundType.FX_COINS:
                SoundManger.Instance.Play(GameSoundType.CoinCollect);
                break;
            case SoundType.FX_REWARD:
            case SoundType.FX_BONUS2:
                SoundManger.Instance.Play(GameSoundType.OpenReward);
                break;
            case SoundType.FX_GEM:
                SoundManger.Instance.Play(GameSoundType.ClaimReward);
                break;
            default:
                SoundManger.Instance.Play(GameSoundType.ButtonPress);
                break;
        }
    }
}

public class PopupWallet
{
    public void Add(int coins)
    {
        // With no profile model loaded, Inst adds nothing. A negative amount that would take the
        // balance below zero is refused by UpdateWallet.
        Profile.Inst.AddCoins(coins);
    }
}
