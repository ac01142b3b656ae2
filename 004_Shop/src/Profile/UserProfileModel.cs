/*
 * Holds the profile in memory and loads it lazily through Current. Current fills any missing
 * section with an empty object, so later code never meets a null Data, Stats, Inventory or list.
 * Wallet and skin changes save synchronously and then raise events. AddItem raises
 * OnInventoryUpdated without saving, so Profile.Inst.GiveItem calls Save after it. Bind replays
 * the current state to listeners.
 */
using System;
using System.Collections.Generic;
using Profile.Impl;
using Shop;

namespace Profile
{
    /// <summary>
    /// The player's profile in play: wallet, owned items and worn skins. It loads the profile from
    /// its storage on first use and writes it back on every change.
    /// </summary>
    public class UserProfileModel : IUserProfileModel
    {
        public event Action<IUserData> OnDataUpdated;
        public event Action<IUserStats> OnStatsUpdated;
        public event Action OnInventoryUpdated;
        public event Action<ICurrency, float> OnWalletUpdated;
        public event Action<string> OnHumanSkinUpdated;
        public event Action<string> OnBallSkinUpdated;

        /// <summary>
        /// Read and Write return tasks, and this class blocks on them through Result and Wait.
        /// </summary>
        private readonly IPersistentStorage<IUserProfile> _storage;
        private IUserProfile _profile;

        public UserProfileModel()
        {
            _storage = new PlayerPrefsStorage();
        }

        private IUserProfile Current
        {
            get
            {
                // Runs only on first access; a null stored profile or null section is replaced, so
                // every section is set afterwards.
                if (_profile == null)
                {
                    _profile = _storage.Read().Result ?? new CoolUserProfile();
                    _profile.Data = _profile.Data ?? new CoolUserProfile.UserData();
                    _profile.Stats = _profile.Stats ?? new CoolUserProfile.UserStats();
                    _profile.Inventory = _profile.Inventory ?? new CoolUserProfile.UserInventory();
                    _profile.Inventory.Currencies = _profile.Inventory.Currencies ?? new List<ICurrency>();
                    _profile.Inventory.Items = _profile.Inventory.Items ?? new List<IInventoryItem>();
                }
                return _profile;
            }
        }

        public ICurrency GetWallet<T>() where T : ICurrency
        {
            List<ICurrency> currencies = Current.Inventory.Currencies;
            // Each currency type has one wallet: the first entry of type T is used, and a missing
            // one is created with T's parameterless constructor and added.
            ICurrency wallet = currencies.Find(c => c is T);
            if (wallet == null)
            {
                wallet = Activator.CreateInstance<T>();
                currencies.Add(wallet);
            }
            return wallet;
        }

        /// <summary>
        /// Refuses (false, nothing changes) a change that would take the balance below zero.
        /// </summary>
        public bool UpdateWallet<T>(float amount) where T : ICurrency
        {
            ICurrency wallet = GetWallet<T>();
            // With a balance of 5, an amount of -8 would give -3, so nothing changes and false is
            // returned; an amount of -5 leaves 0 and succeeds.
            if (wallet.Amount + amount < 0f)
            {
                return false;
            }
            wallet.Amount += amount;
            Save();
            // The event carries the change, not the new balance.
            OnWalletUpdated?.Invoke(wallet, amount);
            return true;
        }

        public void ResetWallet<T>() where T : ICurrency
        {
            ICurrency wallet = GetWallet<T>();
            // Listeners get the negative of the old balance, for example -12 when 12 coins are
            // cleared, in line with UpdateWallet's change-style event.
            float difference = -wallet.Amount;
            wallet.Amount = 0f;
            Save();
            OnWalletUpdated?.Invoke(wallet, difference);
        }

        public void AddItem(IInventoryItem item)
        {
            // Duplicates are matched by InventoryId alone, so an item with the same id but another
            // type is not added.
            if (HasItem(item))
            {
                return;
            }
            // Stores a new Item holding only the id and type, not the passed object; nothing is
            // saved here.
            Current.Inventory.Items.Add(new Item(item.InventoryId, item.InventoryType));
            OnInventoryUpdated?.Invoke();
        }

        public List<IInventoryItem> InventoryItems => Current.Inventory.Items;

        public bool HasItem(IInventoryItem item)
        {
            return Current.Inventory.Items.Exists(i => i.InventoryId == item.InventoryId);
        }

        /// <summary>
        /// Keeps an item that is already open in the inventory; a locked item is not added.
        /// </summary>
        public bool TryAddShopItem(IShopItem item)
        {
            // A null or locked item gives false. An open item gives true even when already owned,
            // because AddItem skips duplicates quietly.
            if (item == null || item.IsLocked)
            {
                return false;
            }
            AddItem(item);
            return true;
        }

        public string CurrentSkinId
        {
            get => Current.Data.SkinId;
            set
            {
                // Saved before the events fire, so listeners see the stored value.
                Current.Data.SkinId = value;
                Save();
                OnDataUpdated?.Invoke(Current.Data);
                OnHumanSkinUpdated?.Invoke(value);
            }
        }

        public string CurrentBallSkinId
        {
            get => Current.Data.BallId;
            set
            {
                Current.Data.BallId = value;
                Save();
                OnDataUpdated?.Invoke(Current.Data);
                OnBallSkinUpdated?.Invoke(value);
            }
        }

        public RewardedAdsConfiguration RewardedAdsConfiguration { get; } = new RewardedAdsConfiguration();

        public void Save()
        {
            // Blocks the calling thread until the write task finishes.
            _storage.Write(Current).Wait();
        }

        public void Bind()
        {
            // Lets a listener added late get the present data, stats and inventory; through
            // Current this also loads the profile if it is not loaded yet.
            OnDataUpdated?.Invoke(Current.Data);
            OnStatsUpdated?.Invoke(Current.Stats);
            OnInventoryUpdated?.Invoke();
        }

        public void Dispose()
        {
            // Saves only when the profile was loaded, so an unused model neither reads nor writes
            // storage.
            if (_profile != null)
            {
                Save();
            }
        }
    }
}
