using Shop;
using Shop.CoolShop;
using Shop.Impl;

namespace Ui.Screens.Shop
{
    /// <summary>
    /// The shop window's unlock actions: each asks the shop to unlock the selected item, and the
    /// shop's unlock chain takes the way the item's price names (coins, keys, Instagram ...).
    /// </summary>
    public partial class ShopWindow
    {
        private const string PLACEMENT_SHOP_COINS = "PLACEMENT_SHOP_COINS";

        public void OnBuyForCoins()
        {
            UnlockSelectedSkin();
        }

        public void OnBuyForKeys()
        {
            UnlockSelectedSkin();
        }

        public void OnBuyForInstagram()
        {
            UnlockSelectedSkin();
        }

        /// <summary>
        /// Hides the unlock options of the selected good again; its tasks follow the profile.
        /// </summary>
        public void OnUnlockCancelClicked()
        {
            var currentSkin = SelectedSkinItem();
            if (currentSkin == null)
                return;

            var good = GetGoodByItem(currentSkin);
            if (good == null)
                return;

            foreach (var goodInfo in good.GoodInfoList)
            {
                good.SetNewInfoState(goodInfo, GoodState.Undefined);
            }

            currentSkin.ShopListElement?.UnlockButton.gameObject.SetActive(false);
            ShowRewardedButtons(true);
        }

        /// <summary>
        /// Coins for a rewarded video: CoinsForAds of the shop settings, given only when the video
        /// reports its reward.
        /// </summary>
        private void OnBuyCoinsClicked()
        {
            AdvertisingManager.Instance.ShowRewardedVideo(PLACEMENT_SHOP_COINS, this, result =>
            {
                if (result)
                    _userProfileModel.UpdateWallet<SoftCurrency>(coolShopSettings.CoinsForAds);
            });
        }

        private bool IsNotUnlocked(IShopItem item)
        {
            return item.IsLocked;
        }

        private void UnlockSelectedSkin()
        {
            var item = SelectedSkinItem();
            if (item == null)
                return;

            _shop.Purchase(item, result =>
            {
                if (!result)
                    return;

                PlayOpenSkinEffect();
                SelectSkin(_shop.GetSkin(item.InventoryId), true);
            });
        }
    }
}
