using Profile;

namespace Shop.Impl
{
    /// <summary>
    /// Days played; a good priced in it opens once that many days were played.
    /// </summary>
    public class DailyUnlockCurrency : BaseCurrency<DailyUnlockCurrency>
    {

    }
}
