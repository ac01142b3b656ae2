/*
 * A shop entry with icon, prefab, lock state, cost, name and category. Its default members derive
 * the id, price, list element and item data from those members.
 */
using Profile;
using Shop.CoolShop;
using Shop.Impl;
using Ui.Screens.Shop;
using UnityEngine;


namespace Shop
{
public interface IShopItem : IInventoryItem
{
    Sprite Icon { get; }
    GameObject SkinPrefab { get; }
    bool IsLocked { get; }
    int CategoryId { get; }
    float Cost { get; }
    string Name { get; }
    CoolShopCategory Category { get; }

    string Id => InventoryId;
    /// <summary>
    /// True only when the item is also an IGood whose Value is an AdvertisementUnlockCurrency.
    /// </summary>
    bool IsUnlockedForAds => this is IGood good && good.Value is AdvertisementUnlockCurrency;
    ShopListElement ShopListElement => ShopListElement.Of(InventoryId);
    object Environment => null;
    float GetPrice() => Cost;
    ShopItemData GetItemData() => new ShopItemData(Name, -1);
}
}
