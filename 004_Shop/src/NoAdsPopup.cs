using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Offers No-Ads for real money: shows the store price, buys through IAPManager, and closes once
/// the store reports the purchase paid. A failed purchase leaves the popup open. The close button
/// is BasePopup's.
/// </summary>
public class NoAdsPopup : BasePopup
{
    [SerializeField] private Button buyButton;
    [SerializeField] private Text priceText;

    private void Awake()
    {
        buyButton.onClick.AddListener(() => IAPManager.Instance.Buy(IAPType.NoADS));
        IAPManager.OnIAPPurchaseCompleted += IapManagerOnIapPurchaseCompleted;
        IAPManager.OnPurchasingInitialize += ShowPrice;
    }

    public override void Show(object info = null, System.Action hidedCallback = null)
    {
        base.Show(info, hidedCallback);
        ShowPrice();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        IAPManager.OnIAPPurchaseCompleted -= IapManagerOnIapPurchaseCompleted;
        IAPManager.OnPurchasingInitialize -= ShowPrice;
    }

    private void ShowPrice()
    {
        if (priceText != null && IAPManager.Instance != null)
        {
            priceText.text = IAPManager.Instance.GetPrice(IAPType.NoADS);
        }
    }

    private void IapManagerOnIapPurchaseCompleted(IAPType type, bool success)
    {
        if (type == IAPType.NoADS && success)
        {
            // Closed as the close button does: through PopupManager when it showed the popup.
            if (Action != null)
            {
                OnCloseClicked();
            }
            else
            {
                Hide();
            }
        }
    }
}
