/*
 * Recolours the button's Image and its text label together whenever AdvertisingManager reports
 * whether a rewarded ad is available: normalColor when one is, noAdsColor when not.
 */
using ValmeVex.ExtensionMethods;
using UnityEngine;
using UnityEngine.UI;

public class AdsButton : MonoBehaviour
{
    [SerializeField]
    private Color normalColor;
    [SerializeField]
    private Color noAdsColor;
    [SerializeField]
    private Text textOnButton;
    private Image image;

    private void Start()
    {
        image = GetComponent<Image>();
        AdvertisingManager.OnRewardedAvailable += AdvertisingManager_OnRewardedAvailable;
    }

    private void OnDestroy()
    {
        // The static event is left alone once AdvertisingManager is no longer registered with
        // ServiceLocator.
        if (ServiceLocator.IsRegistered(typeof(AdvertisingManager)) == true)
        {
            AdvertisingManager.OnRewardedAvailable -= AdvertisingManager_OnRewardedAvailable;
        }
    }

    private void AdvertisingManager_OnRewardedAvailable(bool isAvailable)
    {
        var color = isAvailable == true ? normalColor : noAdsColor;
        image.color = color;
        textOnButton.color = color;
    }
}
