using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Profile;
using Shop.CoolShop;
using Shop.Impl;
using UnityEngine;

namespace Shop
{
    /// <summary>
    /// Builds the shop once the player's profile exists (StatisticsManager makes it in Awake) and
    /// registers it, with the profile and the ads manager, in the ServiceLocator; the goods that
    /// cost no coins are the player's from the start. The unlock ways are asked in order:
    /// a rewarded video (forced requests only), coins, keys, Instagram, a challenge, special
    /// missions, days played.
    /// </summary>
    public class ShopInstaller : MonoBehaviour
    {
        [SerializeField] private CoolShopSettings coolShopSettings;

        /// <summary>
        /// Installs at once when the profile is already made (StatisticsManager's Awake ran first),
        /// so the menu finds the shop in its own Start; else waits for it.
        /// </summary>
        private IEnumerator Start()
        {
            if (installed)
                yield break;
            yield return new WaitUntil(() => StatisticsManager.Instance != null && StatisticsManager.Instance.UserProfileModel != null);
            Install(StatisticsManager.Instance.UserProfileModel);
        }

        private void Awake()
        {
            if (StatisticsManager.Instance != null && StatisticsManager.Instance.UserProfileModel != null)
                Install(StatisticsManager.Instance.UserProfileModel);
        }

        private bool installed;

        private void Install(IUserProfileModel model)
        {
            installed = true;
            CoolShopSettings settings = coolShopSettings != null ? coolShopSettings : CoolShopSettings.GetCurrentCoolShopSettings();
            ServiceLocator.Register<IUserProfileModel>(model);

            var inventory = new CoolGoodsInventory();
            inventory.Initialize();

            var unlockManager = new UnlockManager(model, new List<IUnlockService>
            {
                new UnlockWithAdsService(model),
                new UnlockWithCoinsService(model),
                new UnlockWithKeysService(model),
                new UnlockWithInstagramService(model),
                new UnlockWithChallengeService(model),
                new UnlockWithSpecialMissionsService(model),
                new UnlockWithDailyMissionsService(model)
            });

            // The goods that cost no coins (the default hero and ball) are the player's from the start.
            foreach (IGood good in inventory.Inventory.FindAll(good => good.IsLocked && good.Value is SoftCurrency && good.Value.Amount <= 0f))
                unlockManager.Unlock(good, false, null);

            var shop = new Impl.CoolShop(inventory.Inventory.Cast<IShopItem>().ToList(), inventory, unlockManager, settings.CoolShopGoods);
            shop.Open();
            ServiceLocator.Register<IShop>(shop);
            ServiceLocator.Register(new GameplayConfigurationsLoader());
            if (AdvertisingManager.Instance != null)
                ServiceLocator.Register(AdvertisingManager.Instance);
        }
    }
}
