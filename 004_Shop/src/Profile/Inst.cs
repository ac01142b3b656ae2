using System;
using Shop;
using Shop.Impl;
using UnityEngine;

namespace Profile
{
    /// <summary>
    /// The player's profile as the HUD and menu read it (Profile.Inst): balances by tag, the wallet
    /// event, the no-ads and offer state, challenge wins and the screen timer. It reads the
    /// game's one profile model, StatisticsManager's UserProfileModel.
    /// </summary>
    public static class Inst
    {
        public const string ROULETTE_SPIN_COUNT_NAME = "roulette_spin_count";

        private static IUserProfileModel hookedModel;
        private static event Action<ICurrency, float> walletUpdated;

        /// <summary>
        /// Keys the key bar fills before a chest opens.
        /// </summary>
        public static float GameKeyCountPerChest = 3f;

        public static float ScreenStartTime { get; private set; }

        public static IAPData IAPData { get; } = new IAPData();

        public static WinsOvertimeChallenges WinsOvertimeChallenges { get; } = new WinsOvertimeChallenges();

        /// <summary>
        /// A locked ball and a locked hero, picked at random, for the buy-hero popup.
        /// </summary>
        public static IShopItem NextRandomBall => RandomLocked(true);

        public static IShopItem NextRandomHuman => RandomLocked(false);

        public static event Action<ICurrency, float> OnWalletUpdated
        {
            add
            {
                Hook();
                walletUpdated += value;
            }
            remove { walletUpdated -= value; }
        }

        private static IUserProfileModel Model
        {
            get
            {
                Hook();
                return hookedModel;
            }
        }

        public static int GetCurrentCurrency(CurrencyType type)
        {
            if (Model == null)
            {
                return 0;
            }

            switch (type)
            {
                case CurrencyType.Coin:
                    return Mathf.FloorToInt(Model.GetWallet<SoftCurrency>().Amount);
                case CurrencyType.GameKey:
                    return Mathf.FloorToInt(Model.GetWallet<KeyCurrency>().Amount);
                case CurrencyType.ChallengeProgress:
                    return Mathf.FloorToInt(Model.GetWallet<ChallengeUnlockCurrency>().Amount);
                default:
                    return 0;
            }
        }

        public static void AddCoins(int amount)
        {
            Model?.UpdateWallet<SoftCurrency>(amount);
        }

        public static void AddKeys(int amount)
        {
            if (Model != null && Model.UpdateWallet<KeyCurrency>(amount))
            {
                Shop.CoolShop.CoolShopGoods.RaiseKeysAmountUpdated();
            }
        }

        /// <summary>
        /// Gives the item (a prize) to the player and saves.
        /// </summary>
        public static void GiveItem(IInventoryItem item)
        {
            if (Model == null || item == null)
            {
                return;
            }
            Model.AddItem(item);
            Model.Save();
        }

        public static void ResetScreenStartTime()
        {
            ScreenStartTime = Time.time;
        }

        public static Color GetColor(ShopType shopType)
        {
            return Color.white;
        }

        private static void Hook()
        {
            IUserProfileModel model = StatisticsManager.Instance != null ? StatisticsManager.Instance.UserProfileModel : null;
            if (model == null || model == hookedModel)
            {
                return;
            }
            if (hookedModel != null)
            {
                hookedModel.OnWalletUpdated -= RaiseWalletUpdated;
            }
            hookedModel = model;
            hookedModel.OnWalletUpdated += RaiseWalletUpdated;
        }

        /// <summary>
        /// The HUD counts keys in chests (the key bar fills GameKeyCountPerChest keys a chest), so a
        /// key change reaches it as that share of a chest.
        /// </summary>
        private static void RaiseWalletUpdated(ICurrency currency, float difference)
        {
            walletUpdated?.Invoke(currency, currency is KeyCurrency ? difference / GameKeyCountPerChest : difference);
        }

        private static IShopItem RandomLocked(bool isBall)
        {
            IShop shop = ServiceLocator.Get<IShop>();
            var items = (isBall ? shop.BallSkinView : shop.HumanSkinView).FindAll(item => item.IsLocked);
            return items.Count > 0 ? items[UnityEngine.Random.Range(0, items.Count)] : null;
        }
    }

    /// <summary>
    /// The no-ads entitlement and the state of the no-ads offer.
    /// </summary>
    public class IAPData
    {
        /// <summary>
        /// Owned no-ads (StatisticsManager.IsNoAds, written only by a paid purchase).
        /// </summary>
        public bool NoAds => StatisticsManager.Instance != null && StatisticsManager.Instance.IsNoAds;

        /// <summary>
        /// Pressed while the offer's time runs (StatisticsManager.EndOfferTime is set).
        /// </summary>
        public IAPState State => string.IsNullOrEmpty(EndOfferTime) ? IAPState.None : IAPState.Pressed;

        /// <summary>
        /// When the offer ends.
        /// </summary>
        public DateTime Time => DateTime.TryParse(EndOfferTime, out DateTime end) ? end : DateTime.MinValue;

        private static string EndOfferTime => StatisticsManager.Instance != null ? StatisticsManager.Instance.EndOfferTime : "";
    }

    /// <summary>
    /// Challenges the player has won: the challenge-progress balance.
    /// </summary>
    public class WinsOvertimeChallenges
    {
        public int OverallWins => Inst.GetCurrentCurrency(CurrencyType.ChallengeProgress);
    }
}
