using System;
using System.Runtime.CompilerServices;

namespace Game.Tests.CrossPromo
{
    /// <summary>
    /// No test reaches the hosts written in the code: unless a test points them at its own local
    /// server, the config and geolocation settings name a closed port on this machine.
    /// </summary>
    internal static class LocalSettings
    {
        [ModuleInitializer]
        internal static void Restore()
        {
            Environment.SetEnvironmentVariable("CROSSPROMO_CONFIG_URL", "http://127.0.0.1:9/crosspromo.json");
            Environment.SetEnvironmentVariable("PRINOMEX_GEOLOCATION_URL", "http://127.0.0.1:9/json/");
            Environment.SetEnvironmentVariable("ANALYTICS_COUNTRY_URL", "http://127.0.0.1:9/freegeoip/json/");
            Environment.SetEnvironmentVariable("CROSS_PROMO_MSG", "http://127.0.0.1:9/crosspromo_msg.json");
        }
    }
}
