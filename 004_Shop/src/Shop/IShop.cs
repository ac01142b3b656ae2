using System;
using System.Collections.Generic;
using JetBrains.Annotations;


namespace Shop
{
public interface IShop
{
    List<IShopItem> Goods { get; }
    event Action OnShowRoomUpdated;
    void Open();
    /// <summary>
    /// The callback is optional and may be null, and isForce defaults to false.
    /// </summary>
    void Purchase(IShopItem item, [CanBeNull] Action<bool> callback = null, bool isForce = false);
    void Close();
    IEnumerable<IShopItem> GetCategoryGoods(int categoryId);

    List<IShopItem> HumanSkinView { get; }
    List<IShopItem> BallSkinView { get; }
    IShopItem GetSkin(string id);
    void ChangeShowRoomFor(bool isHuman);
    /// <summary>
    /// Asks to unlock the item; true when a way to unlock it took the request (the result comes
    /// through the callback).
    /// </summary>
    bool Buy(IShopItem item, [CanBeNull] Action<bool> callback);
    bool Buy([CanBeNull] Action<bool> callback);
    void BuyItem(int shopId, [CanBeNull] Action<bool> callback);
    IShopItem GetItemByID(int shopId);
    bool HaveAvailebleForPurchaseItems(int coins);
}
}
