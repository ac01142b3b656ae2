/*
 * Turns a feature's JSON into a CrossPromoFeature, but only when IsCrossPromo accepts the feature
 * key. A null JSON, another key, malformed JSON or a feature with no banners all give null. The
 * selector keeps the config it was built with.
 */
using System;
using System.Text.RegularExpressions;
using Dratenex.CrossPromo.Configuration;
using Dratenex.CrossPromo.RemoteConfig.Model;
using Newtonsoft.Json;

namespace Dratenex.CrossPromo.Data
{
    public partial class CrossPromoFeatureSelector
    {
        /// <summary>
        /// The words of a feature key: runs of letters and digits between separators such as "_".
        /// </summary>
        protected static readonly Regex WordRegex = new Regex("[A-Za-z0-9]+");

        public CrossPromoFeatureSelector(ICrossPromoConfig config)
        {
            this.config = config;
        }

        public virtual CrossPromoFeature? GetFeatureByIdentifier(string featureKey, object featureJson)
        {
            if (featureJson == null || !IsCrossPromo(featureKey)) return null;

            try
            {
                // The JSON text comes from ToString, so a string or a JSON token object both work.
                var feature = JsonConvert.DeserializeObject<CrossPromoFeature?>(featureJson.ToString());
                // A feature without banners counts as no feature, so callers only receive features
                // that have banners.
                return feature?.banners == null ? null : feature;
            }
            catch (JsonException)
            {
                // Malformed JSON is treated like absent JSON instead of throwing to the caller.
                return null;
            }
        }

        /// <summary>
        /// Null-safe, case-insensitive substring test.
        /// </summary>
        protected static bool Contains(string source, string value)
        {
            // For example, Contains("CrossPromo_rec", "crosspromo") finds the value at index 0 and
            // returns true.
            return source != null && value != null && source.IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }
}
