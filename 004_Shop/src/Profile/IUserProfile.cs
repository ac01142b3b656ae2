/*
 * Groups a profile's data, stats and inventory, each of them settable.
 */
namespace Profile
{
public interface IUserProfile
{
    IUserData Data { get; set; }
    IUserStats Stats { get; set; }
    IUserInventory Inventory { get; set; }
}
}
