/*
 * Decides whether a feature key names a cross-promo and extracts the promo's name from it; keys
 * are tested against the config's prefix and a platform postfix that subclasses may replace.
 */
using System;
using System.Threading.Tasks;
using Dratenex.CrossPromo.Configuration;
using UnityEngine;
using UnityEngine.Networking;

namespace Dratenex.CrossPromo.Data
{
    public partial class CrossPromoFeatureSelector : ICrossPromoFeatureSelector
    {
        protected ICrossPromoConfig Config => config;
        protected const string platformPostfix = "android";
        /// <summary>
        /// Overriding this changes only what IsCrossPromo tests; CrossPromoName still skips matches
        /// containing the constant "android".
        /// </summary>
        protected virtual string FeaturePostfix => platformPostfix;

        private ICrossPromoConfig config;

        public virtual async Task<bool> Initialize()
        {            
            return await Task.FromResult(true);
        }

        public virtual bool IsCrossPromo(string featureKey)
        {
            return Contains(featureKey, Config.FeaturePrefix) && Contains(featureKey, FeaturePostfix);
        }

        public virtual string CrossPromoName(string featureKey)
        {
            var match = WordRegex.Match(featureKey);
            if (match.Success && !Contains(match.Value, platformPostfix))
            {
                return match.Value;
            }
            else
            {
                match = match.NextMatch();
                return match.Success ? match.Value : featureKey;
            }
        }
    }
}
