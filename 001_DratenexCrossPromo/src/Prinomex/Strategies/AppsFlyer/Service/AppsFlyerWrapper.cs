using System.Collections.Generic;

namespace Prinomex.Strategies.AppsFlyer.Service
{
    /// <summary>
    /// Game-side calls into the AppsFlyer SDK.
    /// </summary>
    public static class AppsFlyerWrapper
    {
        /// <summary>
        /// Sends the event with the campaign and ad it belongs to, for attribution of the promoted
        /// install.
        /// </summary>
        public static void PollingAttributionConversionSuccessEvent(string eventName, string campaign, string adSet, string ad)
        {
            AppsFlyerSDK.AppsFlyer.sendEvent(eventName, new Dictionary<string, string>
            {
                { "campaign", campaign },
                { "adset", adSet },
                { "ad", ad },
            });
        }
    }
}
