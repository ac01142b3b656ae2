using Profile;
using UnityEngine;


namespace Shop
{
/// <summary>
/// Also an IInventoryItem, so every shop item carries an InventoryType and an InventoryId.
/// </summary>
public interface IShopItem : IInventoryItem
{
    Sprite Icon { get; }
    GameObject SkinPrefab { get; }
    bool IsLocked { get; }
    int CategoryId { get; }
    float Cost { get; }
    string Name { get; }
}
}
