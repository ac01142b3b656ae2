using System.Collections.Generic;
using Shop;
using UnityEngine;
using Server;
using Shop.Offers;
using Shop.Offers.PackOffers;
using Ui.Screens.Shop;

public class ShopPanel : MonoBehaviour
{
    [SerializeField] private ShopListElement elementPrefab;
    [SerializeField] private Transform elementsParentTransform;

    private CoolShop.CoolShopCategory category;
    private int maxElementsCount;
    
    private List<ShopListElement> elements = new();
    private List<string> itemIds = new();

    public CoolShop.CoolShopCategory Category => category;

    public List<ShopListElement> Elements => elements;

    public List<string> ItemIds => itemIds;

    public void Initialize(CoolShop.CoolShopCategory coolShopCategory)
    {
        category = coolShopCategory;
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
