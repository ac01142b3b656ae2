using System.Collections.Generic;
using System.Threading.Tasks;
using Core.Utils;
using Dratenex.CrossPromo;
using Dratenex.CrossPromo.Adapter.ServiceLocator;
using Dratenex.CrossPromo.Analytics;
using Dratenex.CrossPromo.Cache;
using Dratenex.CrossPromo.Configuration;
using Dratenex.CrossPromo.Data;
using Dratenex.CrossPromo.Utils;
using Integration.RemoteConfig;
using Prinomex.Base;
using UnityEngine;

/// <summary>
/// The game's cross-promo installer: the game's analytics and statistics, the AppsFlyer promo
/// tracker and the feature selector of the Resources asset "CrossPromoConfig". It is also the
/// user's cross-promo manager whose promo list the video cache keeps.
/// </summary>
public class CrossPromoManager : CrossPromoInstaller<CrossPromoManager>, ICrossPromoManager
{
    private Task loading;

    public IEnumerable<CrossPromoData> CrossPromoList { get; private set; } = new List<CrossPromoData>();

    public CrossPromoManager()
    {
        UserController.Instance.CrossPromoManager = this;
    }

    /// <summary>
    /// Shows the cross-promo view of the main screen once the promos are loaded and their videos
    /// cached.
    /// </summary>
    public async void ShowMainScreenCrossPromoInfo()
    {
        await Load();
        UiManager.Instance?.ShowMainScreenCrossPromo();
    }

    /// <summary>
    /// The same for the restart screen.
    /// </summary>
    public async void ShowRestartScreenCrossPromoInfo()
    {
        await Load();
        UiManager.Instance?.ShowRestartScreenCrossPromo();
    }

    /// <summary>
    /// Once per session: the campaign's countries and the player's segment, the recommended promos
    /// of the config, then the cache of their videos (downloads awaited).
    /// </summary>
    private Task Load()
    {
        return loading ?? (loading = LoadAsync());
    }

    private async Task LoadAsync()
    {
        InAppCampaignCondition.TargetCountries.Clear();
        InAppCampaignCondition.TargetCountries.AddRange(((CrossPromoConfig)Get<ICrossPromoConfig>()).targetCountries);
        SegmentationUtils.CurrentSegment = RemoteConfig.GetCurrent().TestGroup;

        CrossPromoList = await Get<CrossPromoRepository>().GetCrossPromo(CrossPromo.RECOMMENDATION_ID);
        var cache = Get<CrossPromoCacheController>();
        await cache.InitAsync(new CrossPromoCachePrimer());
        await cache;
    }

    protected override ICrossPromoAnalytics CreateICrossPromoAnalytics() => new AppsFlyerCrossPromoAnalytics();

    protected override IAnalytics CreateIAnalytics() => AnalyticsManager.Instance;

    protected override IGameStatsProvider CreateIGameStatsProvider() => StatisticsManager.Instance;

    protected override ICrossPromoFeatureSelector CreateCrossPromoFeatureSelector() =>
        new CrossPromoFeatureSelector(Resources.Load<CrossPromoConfig>("CrossPromoConfig"));
}
