using System.Collections.Generic;
using UnityEngine;

namespace Dratenex.CrossPromo.Configuration
{
    [CreateAssetMenu(menuName = "Crosspromo/Config", fileName = "Crosspromo config")]
    public class CrossPromoConfig : ScriptableObject, ICrossPromoConfig
    {
        public string prodConfigurationUrl;

        public string stageConfigurationUrl;

        public string featurePrefix;

        /// <summary>
        /// The countries (ISO-3166 alpha-2) the game's in-app campaign targets; empty: all.
        /// </summary>
        public List<string> targetCountries = new List<string>();

        /// <summary>
        /// Development builds read the stage URL, release builds the prod URL; the setting
        /// CROSSPROMO_CONFIG_URL, when set, points both at another server (e.g. a local one).
        /// </summary>
        public string ConfigurationUrl => System.Environment.GetEnvironmentVariable("CROSSPROMO_CONFIG_URL") ?? (Debug.isDebugBuild ? stageConfigurationUrl : prodConfigurationUrl);

        public string FeaturePrefix => featurePrefix;
    }
}
