using Dratenex.CrossPromo.Adapter.ServiceLocator;
using Dratenex.CrossPromo.Analytics;
using Dratenex.CrossPromo.Configuration;
using Dratenex.CrossPromo.Data;
using Prinomex.Base;
using UnityEngine;

/// <summary>
/// The game's cross-promo installer: the game's analytics and statistics, the AppsFlyer promo
/// tracker and the feature selector of the Resources asset "CrossPromoConfig".
/// </summary>
public class CrossPromoManager : CrossPromoInstaller<CrossPromoManager>
{
    /// <summary>
    /// Shows the cross-promo view of the main screen.
    /// </summary>
    public void ShowMainScreenCrossPromoInfo()
    {
        UiManager.Instance?.ShowMainScreenCrossPromo();
    }

    protected override ICrossPromoAnalytics CreateICrossPromoAnalytics() => new AppsFlyerCrossPromoAnalytics();

    protected override IAnalytics CreateIAnalytics() => AnalyticsManager.Instance;

    protected override IGameStatsProvider CreateIGameStatsProvider() => StatisticsManager.Instance;

    protected override ICrossPromoFeatureSelector CreateCrossPromoFeatureSelector() =>
        new CrossPromoFeatureSelector(Resources.Load<CrossPromoConfig>("CrossPromoConfig"));
}
