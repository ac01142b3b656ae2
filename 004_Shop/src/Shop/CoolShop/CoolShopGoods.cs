/*
 * Shop catalogue asset built in the Unity editor. Two serialized lists of goods, human skins and
 * balls, are merged once into one list ordered by shop position. Each good carries a price, the
 * currency it is paid in, and one GoodInfo task whose kind is that currency cast to UnlockType. A
 * task's state comes from the player's profile until the shop sets it, and setting a task to
 * Unlocked gives the good to the player. A static event announces changes in key count to any
 * listener.
 */
using System;
using System.Collections.Generic;
using Profile;
using Ui.Screens.Shop;
using UnityEngine;

namespace Shop.CoolShop
{
    [CreateAssetMenu(fileName = "CoolShopGoods", menuName = "FenneZo/ShopGoods")]
    public class CoolShopGoods : ScriptableObject
    {
        /// <summary>
        /// Both lists are edited in the inspector; either may be null, which Goods treats as empty.
        /// </summary>
        [SerializeField]
        private List<CoolShopGood> HumanGoods;
        [SerializeField]
        private List<CoolShopGood> BallGoods;

        /// <summary>
        /// Not serialized, so the merged list is never written into the asset and is rebuilt on
        /// first access after load.
        /// </summary>
        [NonSerialized] private List<CoolShopGood> goods;
        public List<CoolShopGood> Goods
        {
            get
            {
                // Built once and cached: later changes to HumanGoods or BallGoods are not seen,
                // and every caller gets the same list instance, so changes made through it are
                // shared.
                if (goods == null)
                {
                    goods = new List<CoolShopGood>();
                    goods.AddRange(HumanGoods ?? new List<CoolShopGood>());
                    goods.AddRange(BallGoods ?? new List<CoolShopGood>());
                    // Orders by numberInShop through CompareTo, e.g. numbers 3, 1, 2 become 1, 2,
                    // 3. List.Sort is not stable, so goods with equal numbers may come in either
                    // order.
                    goods.Sort();
                }
                return goods;
            }
        }

        /// <summary>
        /// Raised whenever the player's key count changes.
        /// </summary>
        public static event Action KeysAmountUpdated;

        /// <summary>
        /// The event is static, so one raise reaches every subscriber across all assets; with no
        /// subscriber it does nothing.
        /// </summary>
        public static void RaiseKeysAmountUpdated()
        {
            KeysAmountUpdated?.Invoke();
        }

        public List<CoolShopGood> Get()
        {
            return Goods;
        }

        /// <summary>
        /// GoodInfoList casts these by number to UnlockType, e.g. Key, value 2, becomes the
        /// UnlockType whose value is 2.
        /// </summary>
        public enum Currency
        {
            Coin = 0,
            Ad,
            Key,
            Instagram,
            Challenge,
            SpecialMissions,
            Daily,
            Monetization
        }

        public enum GoodType
        {
            DefaultMan = 0,
            DefaultWoman = 1,
            Alien = 2,
            Barselona = 3,
            Businessman = 4,
            Manchester = 5,
            Farmer = 6,
            Naruto = 7,
            Pirate = 8,
            Police = 9,
            Rick = 10,
            Santa = 11,
            Thief = 12,
            Zombie = 13,
            Panda = 14,
            Unicorn = 15,
            Ironman = 16,
            NinjaWoman = 17,
            PinkWoman = 18,
            RefereeWoman = 19,
            Ono = 20,
            Astrounaut = 21,
            DummyCrash = 22,
            Pharaon = 23,
            RomanCommander = 24,
            SquareMan = 25,
            Hoodyman = 26,
            Cowboy = 27,
            Bananaman = 28,
            Psycho = 29,
            Wizard = 30,
            Redman = 31,
            Blueboy = 32,
            DefaultBall = 33,
            BaseballBall = 34,
            BasketBall = 35,
            BilliardBall = 36,
            ElectricBall = 37,
            FufeBall = 38,
            VolleyBall = 39,
            AmericanBall = 40,
            PlanetBall = 41,
            Cheerleader = 42,
            Chickenman = 43,
            Cookieman = 44,
            Dratenexman = 45,
            Robot = 46,
            Flower = 47,
            GoldBlackBall = 48,
            ChristmasBall = 49,
            LOLBall = 50,
            CandyBall = 51,
            AppleBall = 52,
            BurgerBall = 53,
            StarBall = 54,
            BlackWhiteBall = 55,
            DeathBall = 56,
            TomatoBall = 57,
            BeachBall = 58,
            AtomBall = 59,
            WhiteVioletBall = 60,
            HeartBall = 61,
            DiamondBall = 62,
            DonutBall = 63,
            YinYangBall = 64,
            PumpkinMan = 65,
            AmericanFootballMan = 66,
            Superma = 67,
            DiceBall = 68,
            CubeBall = 69,
        }

        [Serializable]
        public class CoolShopGood : IInventoryItem, IComparable<CoolShopGood>
        {
            /// <summary>
            /// Unity serializes and the inspector shows these public fields; _inventoryId and
            /// _inventoryType are read back through InventoryId and InventoryType.
            /// </summary>
            public string _inventoryId;
            public InventoryType _inventoryType;
            public GoodType GoodType;
            public int numberInShop;
            public Sprite Icon;
            public GameObject SkinPrefab;
            public string Name;
            public CoolShopCategory Category;
            /// <summary>
            /// The amount is in the unit named by Currency, not always coins; CoinCount and Get
            /// report it unchanged.
            /// </summary>
            public float Price;
            public Currency Currency;
            public string additionalInfo;

            /// <summary>
            /// A good is one item, not marked on the reward form; Default until the player owns it.
            /// </summary>
            public int Count => 1;
            public bool MarkOnForm => false;
            public ShopItemState State => GoodInfo.State == GoodState.Unlocked ? ShopItemState.Unlocked : ShopItemState.Default;

            /// <summary>
            /// Not serialized, so the task list and any state set on it last only while the good is
            /// loaded.
            /// </summary>
            [NonSerialized] private List<GoodInfo> goodInfoList;

            public InventoryType InventoryType
            {
                get { return _inventoryType; }
            }

            public string InventoryId
            {
                get { return _inventoryId; }
            }

            public int CompareTo(CoolShopGood other)
            {
                return numberInShop.CompareTo(other.numberInShop);
            }

            /// <summary>
            /// One unlock task per good, of the kind its price currency names.
            /// </summary>
            public List<GoodInfo> GoodInfoList
            {
                // Created on first read with exactly one task, so GoodInfo below can always index
                // 0.
                get { return goodInfoList ?? (goodInfoList = new List<GoodInfo> { new GoodInfo(this, (UnlockType)Currency) }); }
            }

            public GoodInfo GoodInfo => GoodInfoList[0];

            public bool IsInfoExist(UnlockType unlockType)
            {
                return GoodInfoList.Exists(info => info.UnlockType == unlockType);
            }

            /// <summary>
            /// Sets the given task's state without giving the item, unlike the overload below.
            /// </summary>
            public void SetNewInfoState(GoodInfo goodInfo, GoodState state)
            {
                goodInfo.State = state;
            }

            /// <summary>
            /// The good's unlock task of that kind is done (Unlocked): the player owns the good,
            /// saved in the profile.
            /// </summary>
            public void SetNewInfoState(UnlockType unlockType, GoodState state)
            {
                // Tasks of that kind get the new state before the item is given; any state other
                // than Unlocked changes only the tasks.
                GoodInfoList.FindAll(info => info.UnlockType == unlockType).ForEach(info => info.State = state);
                if (state == GoodState.Unlocked)
                {
                    Inst.GiveItem(this);
                }
            }

            /// <summary>
            /// Any inventory type other than Ball counts as a Human reward.
            /// </summary>
            public RewardType RewardType => _inventoryType == InventoryType.Ball ? RewardType.Ball : RewardType.Human;

            public float CoinCount => Price;

            /// <summary>
            /// Builds a new Reward on each call, named by the inventory id and carrying Price as
            /// its coin count.
            /// </summary>
            public Reward Get()
            {
                return new Reward { Type = RewardType, CoinCount = CoinCount, Name = _inventoryId };
            }

            public static bool operator !(CoolShopGood good)
            {
                return good == null;
            }
        }

        /// <summary>
        /// The shown state of one unlock task of a good. Until the shop sets it, it follows the
        /// profile: Unlocked when the player owns the good, else Locked.
        /// </summary>
        public class GoodInfo
        {
            private readonly CoolShopGood good;
            /// <summary>
            /// Undefined means the shop has not set a state, so State asks the profile on every
            /// read.
            /// </summary>
            private GoodState state = GoodState.Undefined;

            public GoodInfo(CoolShopGood good, UnlockType unlockType)
            {
                this.good = good;
                UnlockType = unlockType;
            }

            public UnlockType UnlockType { get; }

            public GoodState State
            {
                get
                {
                    // Any explicit value, Locked included, hides the profile; setting Undefined
                    // again restores the lookup.
                    if (state != GoodState.Undefined)
                    {
                        return state;
                    }
                    // With no StatisticsManager instance or no profile model, the task reads as
                    // Locked.
                    IUserProfileModel profile = StatisticsManager.Instance != null ? StatisticsManager.Instance.UserProfileModel : null;
                    return profile != null && profile.HasItem(good) ? GoodState.Unlocked : GoodState.Locked;
                }
                set { state = value; }
            }

            public bool IsAvailable => State != GoodState.Unlocked;

            /// <summary>
            /// Looked up by the good's inventory id on every read; nothing is cached.
            /// </summary>
            public ShopListElement TaskElementView => ShopListElement.Of(good.InventoryId);
        }
    }
}
