using System;
using System.Collections.Generic;
using Prinomex;
using Profile;
using Shop.CoolShop;

namespace Shop.Impl
{
    /// <summary>
    /// Инвентарь и абстракция для работы с хардкодом в базе
    /// </summary>
    public class CoolGoodsInventory : IGoodsInventory
    {
        /// <summary>
        /// Built by LoadInventory, and built again on each change of the profile's inventory
        /// before OnInventoryUpdated is raised.
        /// </summary>
        public List<IGood> Inventory { get; private set; }
        public event Action OnInventoryUpdated;

        private IUserProfileModel _userModel;

        // Конфиг со списком скинов, которые вшиты в игру
        private CoolShopGoods _coolShopGoods;

        public void Initialize()
        {
            // The profile model comes from a static holder, which must be set before Initialize is
            // called.
            _userModel = StatisticsManager.Instance.UserProfileModel;
            _userModel.OnInventoryUpdated += UserProfileModelOnInventoryUpdated;
            
            // Инветарь открывается только однажды, поэтому данные можно отдать однократно
            LoadInventory();
        }

        public void Dispose()
        {
            // The null check lets Dispose run safely when Initialize never ran.
            if (_userModel != null)
            {
                _userModel.OnInventoryUpdated -= UserProfileModelOnInventoryUpdated;
            }
        }

        private void LoadInventory()
        {
            // Загружаем конфиг скинов
            _coolShopGoods = CoolShopSettings.GetCurrentCoolShopSettings().CoolShopGoods;
            
            IList<IInventoryItem> userInventory = _userModel.InventoryItems;
            
            Inventory = new List<IGood>();
            // One item is made per configured good, in config order, and every item starts locked.
            foreach (CoolShopGoods.CoolShopGood coolGood in _coolShopGoods.Goods)
            {
                // Создаем итем для инвентаря
                CoolShopItem.Builder builder = new CoolShopItem.Builder
                {
                    Name = coolGood.Name,
                    Category = coolGood.Category,
                    Icon = CoolShopSettings.GetCurrentCoolShopSettings().GetIcon(coolGood.InventoryId),
                    Value = GetCurrency(coolGood.Currency, coolGood.Price),
                    IsLocked = true,
                    InventoryType = coolGood.InventoryType,
                    InventoryId = coolGood.InventoryId,
                    SkinPrefab = coolGood.SkinPrefab
                };

                // Обновляем статус открытости в соответствии с инвентарем в профиле
                for (int i = 0; i < userInventory.Count; i++)
                {
                    IInventoryItem userSkin = userInventory[i];
                    // Any matching profile entry unlocks the item. Duplicates are harmless, since
                    // the flag is only ever set to false.
                    if (userSkin.InventoryId == builder.InventoryId)
                    {
                        builder.IsLocked = false;
                    }
                }

                Inventory.Add(builder.Build());
            }
        }

        /// <summary>
        /// Получение стоимости из конфига или из монет/денег
        /// </summary>
        private ICurrency GetCurrency(CoolShopGoods.Currency currency, float price)
        {
            switch (currency)
            {
                case CoolShopGoods.Currency.Monetization:
                    return new MonetizationCurrency
                    {
                        Amount = price
                    };

                case CoolShopGoods.Currency.Coin:
                    return new SoftCurrency
                    {
                        Amount = price
                    };
                
                case CoolShopGoods.Currency.Challenge:
                    return new ChallengeUnlockCurrency
                    {
                        Amount = price
                    };
                
                case CoolShopGoods.Currency.Ad:
                    return new AdvertisementUnlockCurrency
                    {
                        Amount = price
                    };

                case CoolShopGoods.Currency.Key:
                    return new KeyCurrency { Amount = price };

                case CoolShopGoods.Currency.Instagram:
                    return new InstagramUnlockCurrency { Amount = price };

                case CoolShopGoods.Currency.SpecialMissions:
                    return new SpecialMissionsUnlockCurrency { Amount = price };

                case CoolShopGoods.Currency.Daily:
                    return new DailyUnlockCurrency { Amount = price };
            }

            // An unlisted currency gives a null Value, and Cost then reads 0.
            return null;
        }
        
        /// <summary>
        /// Сообщаем об обновлении инвентаря при обновлении профиля
        /// </summary>
        private void UserProfileModelOnInventoryUpdated()
        {
            LoadInventory();
            // With no subscribers the event is null, so it is checked before the call.
            if (OnInventoryUpdated != null)
            {
                OnInventoryUpdated();
            }
        }
    }
}
