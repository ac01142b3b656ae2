/*
 * Keeps the last-awoken instance in a static property and filters the serialized goods asset by
 * good type for callers that reach it through Instance.
 */
using System.Collections.Generic;
using System.Linq;
using Shop.CoolShop;
using UnityEngine;

/// <summary>
/// Scene holder of the shop goods asset.
/// </summary>
public class ShopContainer : MonoBehaviour
{
    public static ShopContainer Instance { get; private set; }

    [SerializeField] private CoolShopGoods coolShopGoods;

    private void Awake()
    {
        Instance = this;
    }

    public IEnumerable<CoolShopGoods.CoolShopGood> GetGoodsByTypes(List<CoolShopGoods.GoodType> goodTypes)
    {
        // Goods whose type is not in goodTypes are skipped; an empty list yields nothing.
        return coolShopGoods.Goods.Where(good => goodTypes.Contains(good.GoodType));
    }
}
