using Shop.CoolShop;

namespace Shop.Impl
{
    /// <summary>
    /// A good of the cool shop that is shown in its showroom.
    /// </summary>
    public interface ICoolShopItem : IShopItem, IGood
    {
        new int CategoryId { get; }
        new bool IsLocked { get; }
    }
}
