using Profile;

namespace Shop.Impl
{
    /// <summary>
    /// A good priced in it opens when the special-event missions are completed.
    /// </summary>
    public class SpecialMissionsUnlockCurrency : BaseCurrency<SpecialMissionsUnlockCurrency>
    {

    }
}
