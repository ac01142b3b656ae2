using UnityEngine;

namespace RALMEVIA.Advertising
{
    /// <summary>
    /// Interstitial requests of the level flow. The interstitial between levels is AdsChecker's: it
    /// hears the same level completions and shows one through AdvertisingManager as its remote
    /// pacing allows, so a request here is only logged (showing it too would reset that pacing).
    /// </summary>
    public static class AdManager
    {
        public static void ShowInterstitial(string placement)
        {
            Debug.Log("Interstitial requested (paced by AdsChecker): " + placement);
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
