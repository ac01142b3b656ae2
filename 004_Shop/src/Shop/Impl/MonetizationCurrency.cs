using Profile;

namespace Shop.Impl
{
    /// <summary>
    /// Real money: a good priced in it is sold by the store, not by the in-game shop.
    /// </summary>
    public class MonetizationCurrency : BaseCurrency<MonetizationCurrency>
    {

    }
}
