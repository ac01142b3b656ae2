using System.Linq;
using UnityEngine;

namespace RALMEVIA.Core
{
    /// <summary>
    /// Session-wide game state: whether native ads run, missions, tournament and humans.
    /// </summary>
    public static class GameManager
    {
        public static bool NativeAdsEnabled { get; set; } = true;
        public static MissionController MissionController { get; } = new MissionController();
        public static TournamentManager TournamentManager { get; } = new TournamentManager();
        public static HumansData HumansData { get; } = new HumansData();
    }

    /// <summary>
    /// Counts reborns and the levels reached for the missions.
    /// </summary>
    public class MissionController
    {
        private const string REBORN_COUNT_KEY = "mission_reborn_count";
        private const string TOTAL_LEVEL_KEY = "mission_total_level";

        public int RebornCount => PlayerPrefs.GetInt(REBORN_COUNT_KEY, 0);

        public int TotalLevel
        {
            get => PlayerPrefs.GetInt(TOTAL_LEVEL_KEY, 0);
            set => PlayerPrefs.SetInt(TOTAL_LEVEL_KEY, value);
        }

        public void CheckCountOfReborn() => PlayerPrefs.SetInt(REBORN_COUNT_KEY, RebornCount + 1);

        public void EndCurrentSession() { }
    }

    /// <summary>
    /// Counts the levels completed for the tournament.
    /// </summary>
    public class TournamentManager
    {
        private const string TOURNAMENT_LEVELS_KEY = "tournament_levels";

        public int CompletedLevels => PlayerPrefs.GetInt(TOURNAMENT_LEVELS_KEY, 0);

        public void OnLevelCompleted() => PlayerPrefs.SetInt(TOURNAMENT_LEVELS_KEY, CompletedLevels + 1);
    }

    /// <summary>
    /// Whether every free human (priced at nothing) is in the player's inventory.
    /// </summary>
    public class HumansData
    {
        public bool IsAllHumansAreGranted()
        {
            var content = LevelManager.Instance != null ? LevelManager.Instance.Content : null;
            return content != null && content.CoolShopGoods.Goods
                .Where(good => good.InventoryType == Profile.InventoryType.Human && good.Price == 0)
                .All(good => ProfilesFacade.Instance.Profile.HasItem(good));
        }
    }
}
