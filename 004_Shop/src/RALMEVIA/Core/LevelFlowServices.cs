using System.Linq;
using UnityEngine;

namespace RALMEVIA.Core
{
    /// <summary>
    /// Social goals: remembers the highest level the player has completed.
    /// </summary>
    public class SocialGoalSystem
    {
        private const string BEST_COMPLETED_LEVEL_KEY = "social_best_completed_level";

        private static readonly SocialGoalSystem instance = new SocialGoalSystem();

        public static SocialGoalSystem GetInstance() => instance;

        public int BestCompletedLevel => PlayerPrefs.GetInt(BEST_COMPLETED_LEVEL_KEY, 0);

        public void OnPlayerCompletedLevel(int levelNumber)
        {
            if (levelNumber > BestCompletedLevel)
                PlayerPrefs.SetInt(BEST_COMPLETED_LEVEL_KEY, levelNumber);
        }
    }

    /// <summary>
    /// The gift prize: a skin the player does not own yet, while there is one.
    /// </summary>
    public class TempRewardPrizeSystem
    {
        private static TempRewardPrizeSystem instance;

        public static TempRewardPrizeSystem GetInstance(bool isCreateNew)
        {
            if (instance == null || isCreateNew)
                instance = new TempRewardPrizeSystem();
            return instance;
        }

        public bool IsPrizeAvailable() => Profile.Inst.NextRandomHuman != null || Profile.Inst.NextRandomBall != null;
    }

    /// <summary>
    /// Counts the rewards claimed per kind of run.
    /// </summary>
    public class Stats
    {
        private static readonly Stats instance = new Stats();

        public static Stats GetInstance() => instance;

        public int GetClaimedRewardsCount(ChallengeType challengeType) => PlayerPrefs.GetInt("stats_rewards_" + challengeType, 0);

        public void ClaimReward(ChallengeType challengeType)
        {
            PlayerPrefs.SetInt("stats_rewards_" + challengeType, GetClaimedRewardsCount(challengeType) + 1);
        }
    }

    /// <summary>
    /// Humans of the shop the player can still buy for coins, and how often each was offered.
    /// </summary>
    public static class HumanManager
    {
        public static string[] GetHumanIdsAvailableForBuy()
        {
            var content = LevelManager.Instance != null ? LevelManager.Instance.Content : null;
            if (content == null || content.CoolShopGoods == null || ProfilesFacade.Instance.Profile == null)
                return new string[0];

            return content.CoolShopGoods.Goods
                .Where(good => good.InventoryType == Profile.InventoryType.Human && good.Currency == Shop.CoolShop.CoolShopGoods.Currency.Coin
                               && !ProfilesFacade.Instance.Profile.HasItem(good))
                .Select(good => good.InventoryId)
                .ToArray();
        }

        public static int GetAskHumanForBuyHumanPopupCount(string humanId) => PlayerPrefs.GetInt("ask_human_for_buy_popup_" + humanId, 0);

        public static void AddAskHumanForBuyHumanPopupCount(string humanId)
        {
            PlayerPrefs.SetInt("ask_human_for_buy_popup_" + humanId, GetAskHumanForBuyHumanPopupCount(humanId) + 1);
        }
    }

    /// <summary>
    /// Per-level settings: the level's name and number; no level names a human of its own.
    /// </summary>
    public class CLevelConfigConfig
    {
        public string humanId;
        public string Name;
        public int LevelSerialNumerForFirebase;

        public static CLevelConfigConfig GetLevelConfigById(int levelNumber) =>
            new CLevelConfigConfig { Name = "Level_" + levelNumber, LevelSerialNumerForFirebase = levelNumber };
    }
}
