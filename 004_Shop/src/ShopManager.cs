using System;
using Shop;

/// <summary>
/// Finds the game's shop (the IShop in the ServiceLocator) for the menu.
/// </summary>
public class ShopManager
{
    public static ShopManager Inst { get; } = new ShopManager();

    public event Action OnShowRoomUpdated
    {
        add { Find(ShopType.Balls).OnShowRoomUpdated += value; }
        remove { Find(ShopType.Balls).OnShowRoomUpdated -= value; }
    }

    public IShop Find(ShopType shopType)
    {
        return ServiceLocator.Get<IShop>();
    }
}
