using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's shared services as the daily and challenge popups reach them: the reward configs
/// (remoteConfig), the no-ads offer shown after the last daily day (LenivayaOchko) and the
/// analytics level (firebase).
/// </summary>
public class CompanyAPI
{
    private static CompanyAPI instance;

    public readonly CompanyRemoteConfig remoteConfig = new CompanyRemoteConfig();
    public readonly DailyOffer LenivayaOchko = new DailyOffer();
    public readonly CompanyFirebase firebase = new CompanyFirebase();

    public static CompanyAPI GetInstance()
    {
        return instance ?? (instance = new CompanyAPI());
    }
}

/// <summary>
/// The reward configs: the daily rewards (Resources/DailyReward) and the map challenge prizes.
/// </summary>
public class CompanyRemoteConfig
{
    public DailyReward DailyReward => Resources.Load<DailyReward>("DailyReward");

    public MapChallengeTest MapChallengeTest { get; } = new MapChallengeTest();
}

public class MapChallengeTest
{
    public List<ChallengeRewardInfo> RewardInfos = new List<ChallengeRewardInfo>();
}

/// <summary>
/// The no-ads offer of the daily calendar: SaveOffer starts its day, ShowOffer opens its popup.
/// </summary>
public class DailyOffer
{
    public void SaveOffer()
    {
        StatisticsManager.Instance.EndOfferTime = DateTime.Now.AddDays(1.0).ToString();
    }

    public void ShowOffer()
    {
        Common.PopupManager.Instance.ShowOfferPopup(null);
    }
}

public class CompanyFirebase
{
    public readonly FirebaseLevel Base = new FirebaseLevel();
}

/// <summary>
/// The player's level for analytics: the days played.
/// </summary>
public class FirebaseLevel
{
    public void SetLevel(int level)
    {
        AnalyticsManager.LogEvent("set_level", new List<CustomParameter>
        {
            new CustomParameter { key = "level", doubleValue = level }
        });
    }
}
