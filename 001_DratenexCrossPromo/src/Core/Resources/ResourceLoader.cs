using System.Collections.Generic;
using Newtonsoft.Json;

namespace Core.Resources
{
    /// <summary>
    /// Loads the game's resources; Config is the key/value settings resource "CoreConfig" (a JSON
    /// object of strings).
    /// </summary>
    public static class ResourceLoader
    {
        private static ResourceConfig config;

        public static ResourceConfig Config => config ?? (config = ResourceConfig.Load("CoreConfig"));
    }

    public class ResourceConfig
    {
        private readonly Dictionary<string, string> values;

        private ResourceConfig(Dictionary<string, string> values)
        {
            this.values = values;
        }

        internal static ResourceConfig Load(string path)
        {
            var asset = UnityEngine.Resources.Load<UnityEngine.TextAsset>(path);
            return new ResourceConfig(asset == null
                ? new Dictionary<string, string>()
                : JsonConvert.DeserializeObject<Dictionary<string, string>>(asset.text) ?? new Dictionary<string, string>());
        }

        /// <summary>
        /// The value of the key, or "" when the config has none (as PlayerPrefs.GetString); the
        /// setting named as the key in capitals (e.g. CROSS_PROMO_MSG) points it elsewhere.
        /// </summary>
        public string GetString(string key)
        {
            var setting = System.Environment.GetEnvironmentVariable(key.ToUpperInvariant());
            if (setting != null) return setting;
            return values.TryGetValue(key, out var value) && value != null ? value : "";
        }
    }
}
