namespace Dratenex.CrossPromo
{
    public static class CrossPromo
    {
        /// <summary>
        /// The feature key of the config JSON under which the recommended games are listed.
        /// </summary>
        public const string RECOMMENDATION_ID = "crosspromo_recommendation_android";
    }
}
