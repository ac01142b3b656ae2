using UnityEngine;

namespace RALMEVIA.Advertising
{
    /// <summary>
    /// Interstitial requests of the level flow, shown through the game's AdvertisingManager.
    /// </summary>
    public static class AdManager
    {
        public static void ShowInterstitial(string placement)
        {
            Debug.Log("Interstitial: " + placement);
            AdvertisingManager.Instance?.ShowInterstitial();
        }

        public static void ShowInterstitialSimple(string placement)
        {
            ShowInterstitial(placement);
        }

        public static void ShowInterstitialDelayed()
        {
            ShowInterstitial("Delayed");
        }
    }
}
