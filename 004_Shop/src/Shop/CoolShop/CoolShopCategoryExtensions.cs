using UnityEngine;

namespace Shop.CoolShop
{
    /// <summary>
    /// Page number, localisation term and icon of a shop category.
    /// </summary>
    public static class CoolShopCategoryExtensions
    {
        /// <summary>
        /// Home is page 0 of a tab; the other categories follow in their enum order.
        /// </summary>
        public static int GetCategoryNumber(this CoolShopCategory category)
        {
            return category == CoolShopCategory.Home ? 0 : (int)category + 1;
        }

        public static string GetLocalization(this CoolShopCategory category)
        {
            return "SHOP_CATEGORY_" + category.ToString().ToUpperInvariant();
        }

        /// <summary>
        /// Resources/ShopCategories/&lt;category&gt;; null when the sprite is not shipped.
        /// </summary>
        public static Sprite GetIcon(this CoolShopCategory category)
        {
            return Resources.Load<Sprite>("ShopCategories/" + category);
        }
    }
}
