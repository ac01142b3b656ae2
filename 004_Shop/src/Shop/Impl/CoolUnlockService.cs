/*
 * Base for unlock services that record a good in the profile as an Item with its inventory id and
 * type.
 */
using GameAnalyticsSDK;
using Profile;
using UnityEngine;

namespace Shop.Impl
{
    public abstract class CoolUnlockService : BaseUnlockService
    {
        protected CoolUnlockService(IUserProfileModel userProfileModel) : base(userProfileModel)
        {
        }

        protected override IInventoryItem ConvertGoodToInventory(IGood item)
        {
            // The cast throws for any good that is not a CoolShopItem.
            CoolShopItem coolShopItem = (CoolShopItem)item;
            return new Item(coolShopItem.InventoryId, coolShopItem.InventoryType);
        }
    }
}
