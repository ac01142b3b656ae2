using Profile;

namespace Shop.Impl
{
    /// <summary>
    /// A good priced in it opens after following the game on Instagram.
    /// </summary>
    public class InstagramUnlockCurrency : BaseCurrency<InstagramUnlockCurrency>
    {

    }
}
