using System.Runtime.InteropServices;

namespace Dratenex.CrossPromo.Data
{
    public static class CrossPromoDataConverter
    {
        /// <summary>
        /// bannerUrl is optional and left null when omitted; repeat is copied from the data but
        /// limits are not.
        /// </summary>
        public static CrossPromoBanner ConvertToBanner(this CrossPromoData data, [Optional] string bannerUrl)
        {
            return new CrossPromoBanner(
                data.campaignId,
                data.ad,
                bannerUrl,
                data.header,
                data.footer,
                data.playButton,
                data.videoUrl,
                data.clickUrl,
                data.repeat,
                data.appleAppId,
                data.playStoreUrl,
                data.appStoreUrl
            );
        }
    }
}
