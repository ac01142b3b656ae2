/// <summary>
/// Which shop a caller asks ShopManager for; this game has one shop for all of them.
/// </summary>
public enum ShopType
{
    Balls,
    SimpleColors,
    GradientColors
}
