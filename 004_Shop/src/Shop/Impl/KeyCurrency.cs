using Profile;

namespace Shop.Impl
{
    /// <summary>
    /// Keys: collected on the pitch, spent to unlock goods and open chests.
    /// </summary>
    public class KeyCurrency : BaseCurrency<KeyCurrency>
    {
        public override CurrencyType Type => CurrencyType.GameKey;
    }
}
