using System.Collections.Generic;
using UnityEngine;


namespace Shop.CoolShop
{
/// <summary>
/// Values are explicit, so reordering the members keeps their numbers.
/// </summary>
public enum CoolShopCategory
{
    BuyWithCoins = 0, 
    BuyWithAds = 1, 
    BuyWithKeys = 2, 
    Legendary = 3
}



[CreateAssetMenu]
public class CoolShopSettings : ScriptableObject
{
    [System.Serializable]
    public class CoolShopCategory
    {
        /// <summary>
        /// Fully qualified because the nested class has the same name as the enum.
        /// </summary>
        public Shop.CoolShop.CoolShopCategory Type;
        public string Name;
        public bool IsBlackIconAvailable;
    }

    public List<CoolShopCategory> Categories;
    public float CoinsForAds;
}
}
