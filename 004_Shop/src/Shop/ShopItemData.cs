namespace Shop
{
/// <summary>
/// Name and store number of an item sold for real money (the store number is the IAPType).
/// </summary>
public class ShopItemData
{
    public ShopItemData(string name, int shopId)
    {
        Name = name;
        ShopID = shopId;
    }

    public string Name { get; }
    public int ShopID { get; }
}
}
