/*
 * Extension methods that map between the remote-config model, the runtime CrossPromoData and the
 * CrossPromoBanner the view shows. The feature processor chains them: one segment's Content
 * becomes a bare banner, which ConvertToData merges with its entry and feature into data. The
 * model converts that data back into a banner with the cached video file when it has one. Fields
 * the Content lacks are filled only at the data step.
 */
using Dratenex.CrossPromo.RemoteConfig.Model;
using Dratenex.CrossPromo.Utils;
using UnityEngine;

namespace Dratenex.CrossPromo.Data
{
    public static class CrossPromoDataConverter
    {
        /// <summary>
        /// The optional bannerUrl goes in the third constructor slot, separate from data.BannerUrl
        /// further on. The model passes the cached file path there, or null when the video is not
        /// cached yet.
        /// </summary>
        public static CrossPromoBanner ConvertToBanner(this CrossPromoData data, string bannerUrl = null)
        {
            return new CrossPromoBanner(
                data.CampaignId,
                data.Ad,
                bannerUrl,
                data.Header,
                data.Footer,
                data.PlayButton,
                data.BannerUrl,
                data.ClickUrl,
                data.Repeat,
                data.AppleAppId,
                data.PlayStoreUrl,
                data.AppStoreUrl
            ) { PackageName = data.PackageName };
        }

        /// <summary>
        /// The texts and video of one segment's content.
        /// </summary>
        public static CrossPromoBanner ConvertToBanner(this CrossPromoFeature.Entry.Content content)
        {
            // The ids, click and store URLs stay null and repeat is 0 here. ConvertToData takes
            // these from the entry and the feature instead of from this banner.
            return new CrossPromoBanner(null, null, null, content.header, content.footer, content.playButton,
                content.bannerUrl, null, 0, null, null, null);
        }

        /// <summary>
        /// The banner's texts and video with the entry's ids, store pages and segmented weight and the
        /// feature's limits. The country the entry was kept for needs no field of its own.
        /// </summary>
        public static CrossPromoData ConvertToData(this CrossPromoBanner banner, CrossPromoFeature feature,
            CrossPromoFeature.Entry entry, string countryCode)
        {
            // A missing weight list or no segmented value gives a weight of 0.
            var weight = entry.weight?.SegmentedValue();
            // On iPhone the App Store URL is used, on every other platform the Play Store URL. The
            // same value fills both StoreUrl and ClickUrl.
            var storeUrl = Application.platform == RuntimePlatform.IPhonePlayer ? entry.appStoreUrl : entry.playStoreUrl;
            return new CrossPromoData
            {
                PackageName = entry.package,
                Weight = weight == null ? 0f : weight.value,
                Header = banner.Header,
                Footer = banner.Footer,
                PlayButton = banner.PlayButton,
                StoreUrl = storeUrl,
                BannerUrl = banner.VideoUrl,
                CampaignId = entry.campaignId,
                Ad = entry.ad,
                MinLevelNumber = feature.minLevelNumber,
                ImpressionLimit = feature.impressionLimit,
                ClickLimit = feature.clickLimit,
                Repeat = feature.repeat,
                ClickUrl = storeUrl,
                AppleAppId = entry.appleAppId,
                PlayStoreUrl = entry.playStoreUrl,
                AppStoreUrl = entry.appStoreUrl,
            };
        }
    }
}
