/*
 * Keeps the analytics strings as compile-time constants, so every sender uses the same two event
 * names and seven parameter keys.
 */
namespace Dratenex.CrossPromo.Analytics
{
    /// <summary>
    /// Event names and parameter keys of the cross-promo analytics.
    /// </summary>
    public static class CrossPromoConstants
    {
        public const string CrossPromoImpression = "crosspromo_impression";
        public const string CrossPromoClick = "crosspromo_click";

        /// <summary>
        /// The strings are what events carry. Renaming a constant changes nothing sent, but editing
        /// its string value changes the key.
        /// </summary>
        public const string PackageName = "package_name";
        public const string CampaignId = "campaign_id";
        /// <summary>
        /// The member is named Ad, but the key it sends is "ad_id".
        /// </summary>
        public const string Ad = "ad_id";
        public const string Header = "header";
        public const string Footer = "footer";
        public const string PlayButton = "play_button";
        public const string Placement = "placement";
    }
}
