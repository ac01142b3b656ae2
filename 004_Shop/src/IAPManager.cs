using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Serialized so product entries can be edited in the inspector list on IAPManager.
/// </summary>
[Serializable]
public class ProductInfo
{
    public IAPType iapType;

    public ProductType productType;

    public string androidId;
    public string iosId;

    public string ProductId
    {
        get
        {
            // Only the iPhone player uses iosId; every other platform, including the editor and
            // macOS, gets androidId.
            return (Application.platform == RuntimePlatform.IPhonePlayer) ? iosId : androidId;

        }
    }
}

/// <summary>
/// Standart Unity IAPManager script from Window -> Services -> IAPManager
/// </summary>
/// <remarks>
/// To get details and instruction about how to setup IAP please follow
/// this https://docs.unity3d.com/Manual/UnityIAPSettingUp.html
/// </remarks>
public class IAPManager : MonoBehaviour, IStoreListener
{
    private static IAPManager instance;

    public static IAPManager Instance => instance;

    public static event Action OnPromotionalStart;

    public static event Action<IAPType, bool> OnIAPPurchaseCompleted;

    public static event Action<IAPType> OnIAPPurchaseStarted;

    public static event Action OnPurchasingInitialize;

    [SerializeField] private List<ProductInfo> productInfos;

    /// <summary>
    /// Static, so IsInitialized stays true for any IAPManager created after the store finished
    /// initializing.
    /// </summary>
    private static IStoreController m_StoreController;

    private static IExtensionProvider m_StoreExtensionProvider;


    public static string kProductIDSubscription = "subscription";

    // Apple App Store-specific product identifier for the subscription product.
    private static string kProductNameAppleSubscription = "com.unity3d.subscription.new";

    // Google Play Store-specific product identifier subscription product.
    private static string kProductNameGooglePlaySubscription = "com.unity3d.subscription.original";

    private ProductInfo productInfoTemp;
    private IAppleExtensions m_AppleExtensions;

    private bool isPromotedInApp;

    private void Awake()
    {
        // The first instance wins; any later copy destroys its own GameObject and returns before
        // replacing the reference.
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
    }

    /// <summary>
    /// The store answers the manager that initialized it; once that one is gone, the next manager
    /// initializes the store again.
    /// </summary>
    private void OnDestroy()
    {
        if (ReferenceEquals(instance, this))
        {
            m_StoreController = null;
            m_StoreExtensionProvider = null;
        }
    }

    /// <summary>
    /// Create IStore Controller in Start
    /// </summary>
    private void Start()
    {
        InitializePurchasing();
    }

    /// <summary>
    /// Initialize UnityPurchasing.Initialize(builder);
    /// </summary>
    public void InitializePurchasing()
    {
        // Both store references are set together in OnInitialized, so a second call after success
        // does nothing.
        if (IsInitialized())
        {
            return;
        }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        foreach (var productInfo in productInfos)
        {
            // Entries typed Non are never registered with the store, so Buy and GetPrice cannot
            // find them there.
            if (productInfo.iapType == IAPType.Non)
            {
                continue;
            }

            builder.AddProduct(productInfo.ProductId, productInfo.productType);
        }

        // Initialization is asynchronous; the result arrives later through OnInitialized or
        // OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }

    private void OnPromotionalPurchase(Product product)
    {
        OnPromotionalStart?.Invoke();
    }

    public bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    /// <summary>
    /// Buy (purchase) product by Product Id
    /// </summary>
    /// <param name="productId">Product Id</param>
    public void Buy(IAPType iapType)
    {
        var product = productInfos.Find((a) => a.iapType == iapType);
        BuyProductID(product);
    }

    private void BuyProductID(ProductInfo productId)
    {
        OnIAPPurchaseStarted?.Invoke(productId.iapType);
        AnalyticsManager.LogEvent(
            "start_inapp",
             null);

        if (IsInitialized())
        {
            // Looks up the same platform-specific id that InitializePurchasing registered with the
            // builder.
            Product product = m_StoreController.products.WithID(productId.ProductId);

            if (product != null && product.availableToPurchase)
            {
                Debug.LogWarning(string.Format("Purchasing product via IAPManager.BuyProductID(): '{0}'", product.definition.id));

                // Remembers which entry is being bought while the store completes the purchase.
                productInfoTemp = productId;

                m_StoreController.InitiatePurchase(product);

                OnIAPPurchaseStarted?.Invoke(productId.iapType);
            }
            else
            {
                Debug.LogWarning("NOT PURCHASING BECAUSE");
                if (product == null)
                {
                    Debug.LogWarning("product is null");
                }
                else if (!product.availableToPurchase)
                {
                    Debug.LogWarning("product is not available to purchase");
                }
            }
        }
        else
        {
            Debug.LogWarning("NOT PURCHASING BECAUSE NOT INITIALIZED IAPMANAGER");
        }
    }


    /// <summary>
    /// Restore purchases
    /// </summary>
    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // Restoring is only attempted on Apple platforms; elsewhere it is logged and skipped.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");

            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();

            apple.RestoreTransactions((result) =>
            {
                // The popup is shown whether the restore result is true or false.
                OnTransactionsRestored(result);
                PlayerDataManager.ShowPopup("Your purchases are restored");
            });
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    /// <summary>
    /// Called when Unity IAP is ready to make purchases.
    /// </summary>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");

        m_StoreController = controller;

        m_StoreExtensionProvider = extensions;

        m_AppleExtensions = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
    }

    /// <summary>
    /// Called when Unity IAP encounters an unrecoverable initialization error.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        OnPurchasingInitialize?.Invoke();

        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    /// <summary>
    /// Called when a purchase completes.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // Returning Complete tells Unity IAP the transaction is finished even when
        // PurchaseCompleted throws, so the store will not deliver it again.
        try
        {
            PurchaseCompleted(args.purchasedProduct.definition.id, args.purchasedProduct.transactionID);
        }
        catch (Exception e)
        {
            Debug.LogWarning("Exception In ProcessPurchase: " + e.Message);
        }

        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// Called when a purchase fails.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));

        // The purchase started by BuyProductID ends here unpaid; its buyer hears so.
        if (productInfoTemp != null)
        {
            var failedType = productInfoTemp.iapType;
            productInfoTemp = null;
            OnIAPPurchaseCompleted?.Invoke(failedType, false);
        }
    }

    private void OnTransactionsRestored(bool success)
    {
        Debug.Log("Transactions restored.");

        if (success)
        {
            try
            {
                // A successful restore is always reported as the subscription id with an empty
                // transaction id, whichever products were actually restored.
                PurchaseCompleted(kProductIDSubscription, "");
            }
            catch (Exception e)
            { }
        }
    }

    /// <summary>
    /// Returns the store's localized price, or an empty string when the type is Non, has no entry,
    /// the store is not ready, or the product cannot be bought.
    /// </summary>
    public string GetPrice(IAPType iapType)
    {
        if (iapType == IAPType.Non)
        {
            return "";
        }

        var productInfo = productInfos.Find((a) => a.iapType == iapType);
        if (productInfo == null || productInfo.iapType == IAPType.Non)
        {
            return "";
        }
        if (!IsInitialized())
        {
            return "";
        }
        var product = m_StoreController.products.WithID(productInfo.ProductId);

        return product.availableToPurchase
            ? product.metadata.localizedPriceString
            : "";
    }
    /// <summary>
    /// The product's price as the offer popup shows it; null when the store has no price for it.
    /// </summary>
    public IapInfo GetIapInfo(int shopId)
    {
        var price = GetPrice((IAPType)shopId);
        return string.IsNullOrEmpty(price) ? null : new IapInfo { price_string = price, old_price = "", currency_code = "" };
    }

    /// <summary>
    /// Grants what the store has paid for: a configured no-ads product sets the one no-ads flag.
    /// An id that no configured product has grants nothing.
    /// </summary>
    private void PurchaseCompleted(string productId, string transactionID)
    {
        var productInfo = productInfos.Find((a) => a.iapType != IAPType.Non && a.ProductId == productId);
        if (productInfo == null)
        {
            Debug.LogWarning("PurchaseCompleted: unknown product " + productId);
            return;
        }

        if (productInfo.iapType == IAPType.NoADS || productInfo.iapType == IAPType.NoADSOffer)
        {
            StatisticsManager.Instance.IsNoAds = true;
        }

        productInfoTemp = null;
        Debug.Log("PurchaseCompleted: " + productId + " " + transactionID);
        OnIAPPurchaseCompleted?.Invoke(productInfo.iapType, true);
    }

} // end of class IAPManager
