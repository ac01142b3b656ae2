using System.Collections.Generic;

namespace Dratenex.CrossPromo.Utils
{
    /// <summary>
    /// The countries the campaign targets (ISO-3166 alpha-2 codes). With none set, the country is
    /// not checked and every country is a target.
    /// </summary>
    public static class InAppCampaignCondition
    {
        public static readonly List<string> TargetCountries = new List<string>();

        /// <summary>
        /// Whether the country has to be validated at all.
        /// </summary>
        public static bool IsValid()
        {
            return TargetCountries.Count > 0;
        }

        /// <summary>
        /// An unknown country (null, a failed lookup) is not a target while countries are checked.
        /// </summary>
        public static bool IsTargetCountry(string countryCode)
        {
            return !IsValid() || (countryCode != null && TargetCountries.Contains(countryCode));
        }
    }
}
