using System.Collections.Generic;
using System.Linq;
using Shop;

namespace ShootasPackage.Scripts.Shop
{
    /// <summary>
    /// The shop as the level flow sees it: the game's IShop, and its goods by category.
    /// </summary>
    public class CoolShopManager
    {
        public static CoolShopManager Instance { get; } = new CoolShopManager();

        /// <summary>
        /// The game's shop, once one is set.
        /// </summary>
        public IShop Shop { get; set; }

        public CoolShopData coolShopData => new CoolShopData();
    }

    public class CoolShopData
    {
        public CoolShopConfig coolShopConfig => new CoolShopConfig();
    }

    /// <summary>
    /// One category per kind of good (humans, balls) of the game's shop goods.
    /// </summary>
    public class CoolShopConfig
    {
        public List<ShopCategory> ShopCategories
        {
            get
            {
                var content = LevelManager.Instance != null ? LevelManager.Instance.Content : null;
                if (content == null || content.CoolShopGoods == null)
                    return new List<ShopCategory>();

                return content.CoolShopGoods.Goods
                    .GroupBy(good => good.InventoryType)
                    .Select(group => new ShopCategory
                    {
                        ShopItems = group.Select(good => (IShopItem)new CoolShopCharacter(good)).ToList()
                    })
                    .ToList();
            }
        }
    }

    public class ShopCategory
    {
        public List<IShopItem> ShopItems = new List<IShopItem>();
    }
}

namespace ShootasPackage.Scripts.Shop
{
    /// <summary>
    /// A good of the game's shop offered as a character; id is its inventory id.
    /// </summary>
    public class CoolShopCharacter : IShopItem
    {
        public string id;

        private readonly global::Shop.CoolShop.CoolShopGoods.CoolShopGood good;

        public CoolShopCharacter(global::Shop.CoolShop.CoolShopGoods.CoolShopGood good)
        {
            this.good = good;
            id = good.InventoryId;
        }

        public Profile.InventoryType InventoryType => good.InventoryType;
        public string InventoryId => good.InventoryId;
        public UnityEngine.Sprite Icon => good.Icon;
        public UnityEngine.GameObject SkinPrefab => good.SkinPrefab;
        public bool IsLocked => !ProfilesFacade.Instance.Profile.HasItem(good);
        public int CategoryId => (int)good.Category;
        public float Cost => good.Price;
        public string Name => good.Name;
        public global::Shop.CoolShop.CoolShopCategory Category => good.Category;
    }
}
