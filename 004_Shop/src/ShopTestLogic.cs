/// <summary>
/// PlayerPrefs key of the daily calendar's current day.
/// </summary>
public static class ShopTestLogic
{
    public const string SHOP_DAY = "shop_day";
}
