/*
 * The player's currencies and items, each as a replaceable list.
 */
using System.Collections.Generic;


namespace Profile
{
public interface IUserInventory
{
    List<ICurrency> Currencies { get; set; }
    List<IInventoryItem> Items { get; set; }
}
}
