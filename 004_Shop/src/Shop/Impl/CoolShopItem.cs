/*
 * An immutable shop item made through its mutable Builder. Callers fill the builder, may still
 * change fields such as IsLocked after checking other data, and then Build copies every value into
 * a read-only CoolShopItem. The builder also implements ICoolShopItem, so it can be read like a
 * finished item.
 */
using System;
using Prinomex;
using Profile;
using Shop.CoolShop;
using UnityEngine;
using Object = System.Object;

namespace Shop.Impl
{
    /// <summary>
    /// Класс-элемент для отображения элемента в шоу-руме магазина
    /// </summary>
    public class CoolShopItem : ICoolShopItem
    {
        // этот паттерн нужен, чтобы можно было подменять состояние внутри инвентаря,
        // при этом не проходить больше одного раза при создании инвентаря
        public class Builder : ICoolShopItem
        {
            public InventoryType InventoryType { get; set; }
            public string InventoryId { get; set; }
            /// <summary>
            /// CategoryId is the numeric value of the Category enum.
            /// </summary>
            public int CategoryId => (int)Category;
            public CoolShopCategory Category { get; set; }
            /// <summary>
            /// Cost is the currency's Amount, or 0 when no Value is set, so a good with an
            /// unmatched currency reports 0.
            /// </summary>
            public float Cost => Value != null ? Value.Amount : 0f;
            public Sprite Icon { get; set; }
            public GameObject SkinPrefab { get; set; }
            public string Name { get; set; }

            public ICurrency Value { get; set; }

            public bool IsLocked { get; set; }

            public CoolShopItem Build()
            {
                return new CoolShopItem(this);
            }
        }

        /// <summary>
        /// The constructor is private, so Build is the only way to create an item.
        /// </summary>
        private CoolShopItem(Builder builder)
        {
            InventoryType = builder.InventoryType;
            InventoryId = builder.InventoryId;
            Value = builder.Value;
            Category = builder.Category;
            Icon = builder.Icon;
            SkinPrefab = builder.SkinPrefab;
            Name = builder.Name;
            IsLocked = builder.IsLocked;
        }

        public InventoryType InventoryType { get; }
        public string InventoryId { get; }
        public int CategoryId => (int)Category;
        public ICurrency Value { get; }
        public float Cost => Value != null ? Value.Amount : 0f;
        public CoolShopCategory Category { get; }
        public Sprite Icon { get; }
        public GameObject SkinPrefab { get; }
        public string Name { get; }

        public bool IsLocked { get; }
    }
}
