/*
 * Kinds of inventory item: Human, Ball, or None.
 */
namespace Profile
{
public enum InventoryType
{
    Human, 
    Ball, 
    None
}
}
