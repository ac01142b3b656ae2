using System;
using System.Collections.Generic;
using System.Linq;
using Profile;
using Shop.CoolShop;

namespace Shop.Impl
{
    /// <summary>
    /// Реализация для работы с новым магазином
    /// В создании этого магазина была задача, при патчах сторов:
    /// AppStore требует связанность IAP продуктов с UI, но при обновлении игры в апдейте могут отобразиться пользователям все промо,
    /// что сломает концепцию постепенного обучения в игре
    /// Поэтому реализован полностью свой собственный магазин
    /// </summary>
    public class CoolShop : IShop
    {
        public event Action OnShowRoomUpdated;

        private readonly IGoodsInventory _inventory;
        private readonly IUnlockManager _unlockManager;
        private readonly CoolShopGoods _coolShopGoods;
        private bool _isHumanShowRoom = true;
        
        /// <summary>
        /// The list passed in is rewritten in place by ListShopItems, so the caller's list sees the
        /// replaced entries.
        /// </summary>
        public List<IShopItem> Goods { get; }
            
        public CoolShop(List<IShopItem> goods, IGoodsInventory inventory, IUnlockManager unlockManager, CoolShopGoods goodsSettings)
        {
            _inventory = inventory;
            _unlockManager = unlockManager;
            _coolShopGoods = goodsSettings;
            Goods = goods;
            
            // Subscribed here and removed only in Close. Until Close, every profile inventory
            // update rewrites Goods and raises OnShowRoomUpdated.
            _inventory.OnInventoryUpdated += ListShopItems;
        }
        
        public void Open()
        {
            ListShopItems();
        }

        private void ListShopItems()
        {
            // Every Goods entry must implement ICoolShopItem and every inventory entry must be a
            // CoolShopItem, or the casts throw InvalidCastException.
            for (int i = 0; i < Goods.Count; i++)
            {
                IShopItem shopItem = Goods[i];
                
                // инвентарь аггрегируется с адаптором, в котором мы используем IShopItem,
                // поэтому мы смешиваем итемы от инвентаря с итемами магазина
                ICoolShopItem coolShopItem = (ICoolShopItem)shopItem;
                for (int j = 0; j < _inventory.Inventory.Count; j++)
                {
                    CoolShopItem coolItem = (CoolShopItem)_inventory.Inventory[j];
                    // Matching is by category, not by id. When several inventory items share a
                    // category, the last one wins.
                    if (coolItem.CategoryId == coolShopItem.CategoryId)
                    {
                        // для категории текущей покупки обновляем статус
                        Goods[i] = coolItem;
                    }
                }
            }

            // Raised even when no entry was replaced.
            if (OnShowRoomUpdated != null)
            {
                OnShowRoomUpdated();
            }
        }

        public void Close()
        {
            _inventory.OnInventoryUpdated -= ListShopItems;
        }

        public void Purchase(IShopItem item, Action<bool> callback, bool isForce = false)
        {
            // Инициализация покупки
            _unlockManager.Unlock(GoodFromItem(item), isForce, callback);
        }

        public IGood GoodFromItem(IShopItem item)
        {
            CoolShopCategory category = item.Category;
            // First throws InvalidOperationException if no configured good has this category. With
            // several, the first one's ItemId and ContentType are used.
            CoolShopGoods.CoolShopGood coolGood = _coolShopGoods.Goods.First(cg => cg.InventoryId == item.InventoryId);
            
            // An item from elsewhere (a popup's character) is priced as the shop's own item of that id.
            ICoolShopItem coolItem = item as ICoolShopItem ?? GetSkin(item.InventoryId) as ICoolShopItem;
            CoolShopItem.Builder builder = new CoolShopItem.Builder
            {
                InventoryId = coolGood.InventoryId,
                InventoryType = coolGood.InventoryType,
                Category = item.Category,
                Icon = item.Icon,
                IsLocked = item.IsLocked,
                Name = item.Name,
                SkinPrefab = item.SkinPrefab,
                Value = coolItem != null ? coolItem.Value : new MonetizationCurrency()
            };

            // Items that are not ICoolShopItem get a zero-amount MonetizationCurrency as Value.
            return builder.Build();
        }
        
        public IEnumerable<IShopItem> GetCategoryGoods(int categoryId)
        {
            // The query is lazy: it reads Goods when enumerated, so a later ListShopItems changes
            // what it yields.
            return Goods.Where(item => item.CategoryId == categoryId);
        }

        /// <summary>
        /// Every hero, in shop order, with its current lock state.
        /// </summary>
        public List<IShopItem> HumanSkinView => SkinView(InventoryType.Human);

        public List<IShopItem> BallSkinView => SkinView(InventoryType.Ball);

        /// <summary>
        /// The item with this id; else the first item of the shown tab.
        /// </summary>
        public IShopItem GetSkin(string id)
        {
            IShopItem skin = SkinView(InventoryType.Human).Concat(SkinView(InventoryType.Ball)).FirstOrDefault(item => item.InventoryId == id);
            return skin ?? SkinView(_isHumanShowRoom ? InventoryType.Human : InventoryType.Ball).FirstOrDefault();
        }

        public void ChangeShowRoomFor(bool isHuman)
        {
            _isHumanShowRoom = isHuman;
            OnShowRoomUpdated?.Invoke();
        }

        /// <summary>
        /// Unlocks the item at its price (an offer's hero or ball), and the player wears it once it is his.
        /// </summary>
        public bool Buy(IShopItem item, Action<bool> callback)
        {
            return _unlockManager.Unlock(GoodFromItem(item), false, success =>
            {
                IUserProfileModel profile = ServiceLocator.Get<IUserProfileModel>();
                if (success && item.InventoryType == InventoryType.Ball)
                    profile.CurrentBallSkinId = item.InventoryId;
                else if (success)
                    profile.CurrentSkinId = item.InventoryId;
                callback?.Invoke(success);
            });
        }

        /// <summary>
        /// A shop bound to no item asks nothing: the request is granted at once.
        /// </summary>
        public bool Buy(Action<bool> callback)
        {
            callback?.Invoke(true);
            return true;
        }

        /// <summary>
        /// Buys the store product whose IAPType is shopId; the callback gets the store's answer.
        /// </summary>
        public void BuyItem(int shopId, Action<bool> callback)
        {
            IAPType type = (IAPType)shopId;
            Action<IAPType, bool> onCompleted = null;
            onCompleted = (completedType, success) =>
            {
                if (completedType != type)
                {
                    return;
                }
                IAPManager.OnIAPPurchaseCompleted -= onCompleted;
                callback?.Invoke(success);
            };
            IAPManager.OnIAPPurchaseCompleted += onCompleted;
            IAPManager.Instance.Buy(type);
        }

        public IShopItem GetItemByID(int shopId)
        {
            return new IapShopItem((IAPType)shopId);
        }

        /// <summary>
        /// True when a locked good sold for coins costs no more than the coins given.
        /// </summary>
        public bool HaveAvailebleForPurchaseItems(int coins)
        {
            return _inventory.Inventory.Exists(good => good.IsLocked && good.Value is SoftCurrency && good.Value.Amount <= coins);
        }

        private List<IShopItem> SkinView(InventoryType type)
        {
            return _inventory.Inventory.Where(good => good.InventoryType == type).Cast<IShopItem>().ToList();
        }
    }
}
