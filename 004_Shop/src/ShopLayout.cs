using System;
using Ui.Screens.Shop;

/// <summary>
/// One cell group of a shop panel: its first cell and ElementCount more cells.
/// </summary>
[Serializable]
public class ShopLayout
{
    public ShopListElement CachedBasicElement;
    public ShopListElement[] ShopListElements = new ShopListElement[0];

    public int ElementCount => ShopListElements.Length;
}
