using Profile;

namespace Shop.Impl
{
    /// <summary>
    /// A good priced in it opens after a rewarded video.
    /// </summary>
    public class AdvertisementUnlockCurrency : BaseCurrency<AdvertisementUnlockCurrency>
    {

    }
}
