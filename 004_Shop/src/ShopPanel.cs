using System.Collections.Generic;
using Shop;
using UnityEngine;
using Ui.Screens.Shop;

public class ShopPanel : MonoBehaviour
{
    [SerializeField] private ShopListElement elementPrefab;
    [SerializeField] private Transform elementsParentTransform;

    [SerializeField] private ShopLayout[] layouts = new ShopLayout[0];

    private Shop.CoolShop.CoolShopCategory category;
    private int maxElementsCount;
    
    private List<ShopListElement> elements = new();
    private List<string> itemIds = new();

    public Shop.CoolShop.CoolShopCategory Category => category;

    public Shop.CoolShop.CoolShopCategory CoolShopCategory
    {
        get => category;
        set => Initialize(value);
    }

    /// <summary>
    /// The cell groups of the panel, each with a first cell and ElementCount more.
    /// </summary>
    public ShopLayout[] Layouts => layouts;

    public List<ShopListElement> Elements => elements;

    public List<string> ItemIds => itemIds;

    public void Initialize(Shop.CoolShop.CoolShopCategory coolShopCategory)
    {
        category = coolShopCategory;
        name = coolShopCategory.ToString();
    }

    /// <summary>
    /// Collects the cells of the layouts into Elements, in layout order. A panel with no cells laid
    /// out gets one layout of cells made from elementPrefab, one for each good of its category in
    /// the fuller tab.
    /// </summary>
    public void Init()
    {
        if (layouts.Length == 0)
        {
            IShop shop = ServiceLocator.Get<IShop>();
            int count = shop == null ? 0 : System.Math.Max(shop.HumanSkinView.FindAll(i => i.Category == category).Count,
                shop.BallSkinView.FindAll(i => i.Category == category).Count);
            var cells = new ShopListElement[count];
            for (int i = 0; i < count; i++)
            {
                cells[i] = Instantiate(elementPrefab, elementsParentTransform);
            }
            layouts = count == 0 ? layouts : new[] { new ShopLayout { CachedBasicElement = cells[0], ShopListElements = cells[1..] } };
            // The window fills as many cells as the shown tab has goods here; the rest hide.
            shop.OnShowRoomUpdated += ShowTabCells;
            ShowTabCells();
        }
        elements.Clear();
        foreach (ShopLayout layout in layouts)
        {
            elements.Add(layout.CachedBasicElement);
            for (int i = 0; i < layout.ElementCount; i++)
            {
                elements.Add(layout.ShopListElements[i]);
            }
        }
    }

    /// <summary>
    /// Shows the first cells, one for each good of the category in the shown tab (the tab of the
    /// shop's first skin).
    /// </summary>
    private void ShowTabCells()
    {
        IShop shop = ServiceLocator.Get<IShop>();
        var tab = shop.GetSkin(null)?.InventoryType == Profile.InventoryType.Ball ? shop.BallSkinView : shop.HumanSkinView;
        int count = tab.FindAll(i => i.Category == category).Count;
        foreach (ShopLayout layout in layouts)
        {
            layout.CachedBasicElement.gameObject.SetActive(count > 0);
            for (int i = 0; i < layout.ElementCount; i++)
            {
                layout.ShopListElements[i].gameObject.SetActive(i + 1 < count);
            }
        }
    }

    private void OnDestroy()
    {
        ServiceLocator.Get<IShop>().OnShowRoomUpdated -= ShowTabCells;
    }

    /// <summary>
    /// Always returns true. The item is read through an Offer cast, so it has to be an Offer.
    /// </summary>
    public bool TryAddElement(IShopItem item)
    {
        var offerElement = Instantiate(elementPrefab, elementsParentTransform);
        
        elements.Add(offerElement);

        var offer = item as Offer;

        // elements and itemIds grow together, so index i refers to the same entry in both lists.
        itemIds.Add(offer.Id);
        
        offer.Id = item.Id;
                    
        offer.Environment = item.Environment;

        // Packs also pass their reward ids and counts to the element. Other offers use the plain
        // initializer.
        if (item is PackOffer packOffer)
        {
            var packInfo = new PackElementInfo(packOffer.RewardIds, packOffer.RewardCounts);

            offerElement.Initialize(packOffer, packOffer.Name, packInfo);
        }
        else
        {
            offerElement.Initialize(offer);
        }
        

        return true;
    }
}
