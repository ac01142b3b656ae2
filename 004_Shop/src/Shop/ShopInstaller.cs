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
    /// Builds the shop once the player's profile exists (StatisticsManager makes it in Start) and
    /// registers it, with the profile, in the ServiceLocator. The unlock ways are asked in order:
    /// a rewarded video (forced requests only), coins, keys, Instagram, a challenge, special
    /// missions, days played.
    /// </summary>
    public class ShopInstaller : MonoBehaviour
    {
        [SerializeField] private CoolShopSettings coolShopSettings;

        private IEnumerator Start()
        {
            yield return new WaitUntil(() => StatisticsManager.Instance != null && StatisticsManager.Instance.UserProfileModel != null);
            Install(StatisticsManager.Instance.UserProfileModel);
        }

        public IShop Install(IUserProfileModel model)
        {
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

            var shop = new Impl.CoolShop(inventory.Inventory.Cast<IShopItem>().ToList(), inventory, unlockManager, settings.CoolShopGoods);
            shop.Open();
            ServiceLocator.Register<IShop>(shop);
            ServiceLocator.Register(new GameplayConfigurationsLoader());
            return shop;
        }
    }
}
