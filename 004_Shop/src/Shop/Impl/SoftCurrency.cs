using Profile;

namespace Shop.Impl
{
    /// <summary>
    /// Coins: earned in play, spent in the shop.
    /// </summary>
    public class SoftCurrency : BaseCurrency<SoftCurrency>
    {
        public override CurrencyType Type => CurrencyType.Coin;
    }
}
