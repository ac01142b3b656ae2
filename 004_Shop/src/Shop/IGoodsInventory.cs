/*
 * A list of goods with an update event, plus Initialize and Dispose.
 */
using System;
using System.Collections.Generic;


namespace Shop
{
public interface IGoodsInventory
{
    List<IGood> Inventory { get; }
    event Action OnInventoryUpdated;
    void Initialize();
    void Dispose();
}
}
