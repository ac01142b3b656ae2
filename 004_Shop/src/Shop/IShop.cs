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
}
}
