/*
 * Presents a store product through IShopItem. It carries no inventory item, icon or prefab, always
 * reports itself locked and free, and uses the IAPType's enum name as both its id and its name.
 */
using Profile;
using Shop.CoolShop;
using UnityEngine;

namespace Shop.Impl
{
    /// <summary>
    /// A store product (IAPType) shown as a shop item; it is bought through IAPManager.
    /// </summary>
    public class IapShopItem : IShopItem
    {
        public IapShopItem(IAPType iapType)
        {
            IapType = iapType;
        }

        public IAPType IapType { get; }
        public InventoryType InventoryType => InventoryType.None;
        public string InventoryId => IapType.ToString();
        public Sprite Icon => null;
        public GameObject SkinPrefab => null;
        public bool IsLocked => true;
        public int CategoryId => -1;
        public float Cost => 0f;
        public string Name => IapType.ToString();
        public CoolShopCategory Category => CoolShopCategory.Home;

        public ShopItemData GetItemData()
        {
            // The item data pairs that name with the product's enum number.
            return new ShopItemData(Name, (int)IapType);
        }
    }
}
