/*
 * Identifies an inventory entry by its kind and its string id.
 */
namespace Profile
{
public interface IInventoryItem
{
    InventoryType  InventoryType { get; }
    string InventoryId { get; }
}
}
