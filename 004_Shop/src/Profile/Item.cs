using System;

namespace Profile
{
/// <summary>
/// An owned item as the profile stores it: its id and type only.
/// </summary>
[Serializable]
public class Item : IInventoryItem
{
    public Item(string inventoryId, InventoryType inventoryType)
    {
        InventoryId = inventoryId;
        InventoryType = inventoryType;
    }

    public InventoryType InventoryType { get; }
    public string InventoryId { get; }
}
}
