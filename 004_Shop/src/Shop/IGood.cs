/*
 * An inventory item with a category id, a currency price and a lock state.
 */
using Profile;


namespace Shop
{
public interface IGood : IInventoryItem
{
    int CategoryId { get; }
    ICurrency Value { get; }
    bool IsLocked { get; }
}
}
