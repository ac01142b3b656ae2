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
        /// Development builds read the stage URL, release builds the prod URL.
        /// </summary>
        public string ConfigurationUrl => Debug.isDebugBuild ? stageConfigurationUrl : prodConfigurationUrl;

        public string FeaturePrefix => featurePrefix;
    }
}
