/*
 * Shows one shop item per cell and forwards each button click as an event. A static map from
 * inventory id to cell, updated by Initialize and OnDestroy, lets Of find the cell showing an
 * item. Select uses the same map to clear every mapped cell's active flag before setting its own.
 * Initialize with an item must run before a select click, or OnSelectSkin carries null.
 */
using System;
using System.Collections.Generic;
using Shop;
using Shop.CoolShop;
using UnityEngine;
using UnityEngine.UI;

namespace Ui.Screens.Shop
{
    /// <summary>
    /// One cell of a shop panel: shows an item and raises the clicks of its buttons. The element
    /// last given an item is found by the item's id (Of).
    /// </summary>
    public class ShopListElement : MonoBehaviour
    {
        /// <summary>
        /// Shared by all cells: each id maps to the cell most recently initialized with it.
        /// </summary>
        private static readonly Dictionary<string, ShopListElement> elementsById = new Dictionary<string, ShopListElement>();

        [SerializeField] private Button selectButton;
        [SerializeField] private Button unlockButton;
        [SerializeField] private Button buyForAdsButton;
        [SerializeField] private Button buyForCoinsButton;
        [SerializeField] private Button buyForKeyButton;
        [SerializeField] private Button unlockWithFollowingButton;
        [SerializeField] private Image iconImage;
        [SerializeField] private GameObject lockObject;
        [SerializeField] private Text nameText;
        [SerializeField] private Text priceText;

        private IShopItem item;
        private GoodState goodState = GoodState.Undefined;

        public event Action<IShopItem> OnSelectSkin;
        public event Action OnUnlockClicked;
        public event Action OnBuyForAdsClick;
        public event Action OnBuyForCoinsClick;
        public event Action OnBuyForKey;
        public event Action OnUnlockWithFollowing;

        public Button SelectButton => selectButton;
        public Button UnlockButton => unlockButton;

        /// <summary>
        /// True for the one element whose item was selected last.
        /// </summary>
        public bool IsViewActive { get; private set; }

        public static ShopListElement Of(string inventoryId)
        {
            // Under Unity's equality overload a destroyed cell compares equal to null, so a stale
            // entry yields null instead of a dead object.
            return inventoryId != null && elementsById.TryGetValue(inventoryId, out ShopListElement element) && element != null ? element : null;
        }

        private void Awake()
        {
            // Each button is wired once here; Listen skips buttons left unassigned, so a cell may
            // lack any of them.
            Listen(selectButton, Select);
            Listen(unlockButton, () => OnUnlockClicked?.Invoke());
            Listen(buyForAdsButton, () => OnBuyForAdsClick?.Invoke());
            Listen(buyForCoinsButton, () => OnBuyForCoinsClick?.Invoke());
            Listen(buyForKeyButton, () => OnBuyForKey?.Invoke());
            Listen(unlockWithFollowingButton, () => OnUnlockWithFollowing?.Invoke());
        }

        private void OnDestroy()
        {
            // Removes the entry only while it still points here, so another cell later given the
            // same item keeps its entry.
            if (item != null && Of(item.InventoryId) == this)
            {
                elementsById.Remove(item.InventoryId);
            }
        }

        public void Initialize(IShopItem shopItem)
        {
            // Drops this cell's old id before taking the new one, so a reused cell is no longer
            // found under its previous item.
            if (item != null && Of(item.InventoryId) == this)
            {
                elementsById.Remove(item.InventoryId);
            }

            // A cell given another item is no longer the selected one.
            IsViewActive = IsViewActive && item?.InventoryId == shopItem.InventoryId;
            item = shopItem;
            // Replaces any other cell mapped to this id, so Of now returns this one; the object's
            // name becomes the id.
            elementsById[item.InventoryId] = this;
            name = item.InventoryId;

            if (iconImage != null)
            {
                iconImage.sprite = item.Icon;
            }
            // The int cast drops any fraction, e.g. a cost of 12.9 shows as "12".
            SetTexts(item.Name, ((int)item.Cost).ToString());
        }

        /// <summary>
        /// Offers and packs only set the texts, with their id in the price text; item, map entry,
        /// icon and active flag stay unchanged.
        /// </summary>
        public void Initialize(Offer offer)
        {
            SetTexts(offer.Name, offer.Id);
        }

        public void Initialize(PackOffer packOffer, string packName, PackElementInfo packElementInfo)
        {
            SetTexts(packName, packOffer.Id);
        }

        public void ChangeGoodsState(GoodState state)
        {
            goodState = state;
            if (lockObject != null)
            {
                // The lock overlay shows only for Locked; Undefined and every other state hide it.
                lockObject.SetActive(goodState == GoodState.Locked);
            }
            CheckSelectButtonState();
        }

        /// <summary>
        /// The select button works once the cell shows an item: a locked one is selected to be
        /// previewed and unlocked.
        /// </summary>
        public void CheckSelectButtonState()
        {
            if (selectButton != null)
            {
                selectButton.interactable = item != null;
            }
        }

        private void Select()
        {
            // Clearing every mapped cell keeps at most one of them active; a cell missing from the
            // map keeps its flag.
            foreach (ShopListElement element in elementsById.Values)
            {
                if (element != null)
                {
                    element.IsViewActive = false;
                }
            }
            IsViewActive = true;
            OnSelectSkin?.Invoke(item);
        }

        private void SetTexts(string itemName, string price)
        {
            if (nameText != null)
            {
                nameText.text = itemName;
            }
            if (priceText != null)
            {
                priceText.text = price;
            }
        }

        private static void Listen(Button button, UnityEngine.Events.UnityAction action)
        {
            if (button != null)
            {
                button.onClick.AddListener(action);
            }
        }
    }
}
