/*
 * Contract for the live profile. Wallets are read, updated and reset by currency type T, with
 * UpdateWallet reporting success as a bool. It also adds, lists and checks inventory items, tries
 * to add shop items, saves, and holds the current human and ball skin ids. Events announce changes
 * to data, stats, inventory, wallet and skins, and Bind and Dispose are exposed alongside.
 */
using System;
using System.Collections.Generic;


namespace Profile
{
public interface IUserProfileModel
{
    event Action<IUserData> OnDataUpdated;
    event Action<IUserStats> OnStatsUpdated;
    event Action OnInventoryUpdated;
    event Action<ICurrency, float> OnWalletUpdated;

    event Action<string> OnHumanSkinUpdated;
    event Action<string> OnBallSkinUpdated;

    ICurrency GetWallet<T>() where T : ICurrency;
    bool UpdateWallet<T>(float amount) where T : ICurrency;
    void ResetWallet<T>() where T : ICurrency;

    void AddItem(IInventoryItem item);
    List<IInventoryItem> InventoryItems { get; }
    bool HasItem(IInventoryItem item);
    bool TryAddShopItem(Shop.IShopItem item);
    void Save();

    string CurrentSkinId { get; set; }
    string CurrentBallSkinId { get; set;}

    RewardedAdsConfiguration RewardedAdsConfiguration { get; }

    void Bind();
    void Dispose();
}
}
