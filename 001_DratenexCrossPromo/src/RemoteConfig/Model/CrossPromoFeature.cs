/*
 * Serializable shape of one cross-promo feature in remote config: a list of app entries plus
 * limits shared by every entry. Each entry carries ids, store URLs and per-segment lists of
 * weights and content. Content and Weight expose their segment through ISegmentable, so
 * SegmentedValue can pick one per list.
 */
using System;
using System.Collections.Generic;
using Dratenex.RemoteConfig.Segmentation;
using Newtonsoft.Json;

namespace Dratenex.CrossPromo.RemoteConfig.Model
{
    [Serializable]
    public struct CrossPromoFeature
    {
        public List<Entry> banners;
        /// <summary>
        /// Passed to PlayerLevelCondition; a failing check leaves the feature out of the processed
        /// result.
        /// </summary>
        public int minLevelNumber;
        /// <summary>
        /// In the model's CanShowBanner a value of 0 or less disables this limit, and the same
        /// holds for clickLimit and repeat.
        /// </summary>
        public int impressionLimit;
        public int clickLimit;
        public int repeat;

        [Serializable]
        public class Entry
        {
            public string package;
            public string appleAppId;

            [JsonProperty("campaign_id")]
            public string campaignId;

            [JsonProperty("ad_id")]
            public string ad;
            /// <summary>
            /// A missing list or segment gives the banner a weight of 0 in CrossPromoData.
            /// </summary>
            public List<Weight> weight;
            public string appStoreUrl;
            public string playStoreUrl;
            /// <summary>
            /// Only the single segmented item is converted; the other items are not used.
            /// </summary>
            public List<Content> content;

            [Serializable]
            public class Content : ISegmentable
            {
                public string segment;
                public string header;
                public string footer;
                public string playButton;
                public string bannerUrl;

                public string SegmentId => segment;
            }

            [Serializable]
            public class Weight : ISegmentable
            {
                public string segment;
                public float value;

                public string SegmentId => segment;
            }
        }
    }
}
