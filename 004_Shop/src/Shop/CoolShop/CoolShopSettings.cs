using System.Collections.Generic;
using Profile;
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
    Legendary = 3,
    Home = 4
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
    [SerializeField] private CoolShopGoods coolShopGoods;
    /// <summary>
    /// Whether the challenge end screen offers the skin named challengeSkinName.
    /// </summary>
    public bool isChallengeSkinEnabled;
    public string challengeSkinName;
    /// <summary>
    /// Categories whose goods the preview draws as balls (spinning, no light).
    /// </summary>
    public List<Shop.CoolShop.CoolShopCategory> BallCategories = new List<Shop.CoolShop.CoolShopCategory>();

    private static CoolShopSettings current;

    public CoolShopGoods CoolShopGoods => coolShopGoods;

    /// <summary>
    /// The shop's category order: the Type of each entry of Categories.
    /// </summary>
    public List<Shop.CoolShop.CoolShopCategory> PriorityCategories => Categories.ConvertAll(category => category.Type);

    /// <summary>
    /// The pages of the Heroes tab: Home first, then each category that holds a hero.
    /// </summary>
    public List<Shop.CoolShop.CoolShopCategory> FilteredHumanCategories => FilteredCategories(InventoryType.Human);

    public List<Shop.CoolShop.CoolShopCategory> FilteredBallCategories => FilteredCategories(InventoryType.Ball);

    /// <summary>
    /// The settings asset in use: the last one enabled, else Resources/CoolShopSettings.
    /// </summary>
    public static CoolShopSettings GetCurrentCoolShopSettings()
    {
        return current != null ? current : (current = Resources.Load<CoolShopSettings>("CoolShopSettings"));
    }

    public Sprite GetIcon(string itemId)
    {
        CoolShopGoods.CoolShopGood good = CoolShopGoods.Goods.Find(g => g.InventoryId == itemId);
        return good != null ? good.Icon : null;
    }

    private void OnEnable()
    {
        current = this;
    }

    private List<Shop.CoolShop.CoolShopCategory> FilteredCategories(InventoryType type)
    {
        var categories = new List<Shop.CoolShop.CoolShopCategory> { Shop.CoolShop.CoolShopCategory.Home };
        categories.AddRange(PriorityCategories.FindAll(category =>
            CoolShopGoods.Goods.Exists(good => good.Category == category && good.InventoryType == type)));
        return categories;
    }
}
}
