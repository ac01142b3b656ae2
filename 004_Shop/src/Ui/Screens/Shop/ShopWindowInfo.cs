/*
 * Screen info carrying one flag, isHumanShop, for the shop window.
 */
namespace Ui.Screens.Shop
{
public class ShopWindowInfo
{
    public bool isHumanShop;
}
}
