// Stand-in for Unity IAP (UnityEngine.Purchasing): the store initialises with the products the code
// configures, every purchase ends in OnPurchaseFailed and is never paid, and restore restores
// nothing. Only a test's own call to UnityPurchasing.TestOnlyPayNextPurchase() makes one purchase pay.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }

    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable
    }

    public enum PurchaseProcessingResult { Complete }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
        }

        public string id { get; private set; }
        public string storeSpecificId { get; private set; }
        public ProductType type { get; private set; }
    }

    public class ProductMetadata
    {
        public ProductMetadata(string priceString, string title, string description, string currencyCode, decimal localizedPrice)
        {
            localizedPriceString = priceString;
            localizedTitle = title;
            localizedDescription = description;
            isoCurrencyCode = currencyCode;
            this.localizedPrice = localizedPrice;
        }

        public string localizedPriceString { get; private set; }
        public string localizedTitle { get; private set; }
        public string localizedDescription { get; private set; }
        public string isoCurrencyCode { get; private set; }
        public decimal localizedPrice { get; private set; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
            // No store here: prices are the fake store's, as Unity's own editor store shows them.
            metadata = new ProductMetadata("$0.01", "Fake title for " + definition.id, "Fake description", "USD", 0.01m);
            availableToPurchase = true;
        }

        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public bool availableToPurchase { get; internal set; }
        public string transactionID { get; internal set; }
        public string receipt { get; internal set; }
    }

    public class ProductCollection
    {
        private readonly List<Product> list;

        internal ProductCollection(List<Product> list) { this.list = list; }

        public Product WithID(string id) => list.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }

        public Product purchasedProduct { get; private set; }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        private ConfigurationBuilder() { }

        /// <summary>
        /// The modules are ignored here, so the builder holds only what AddProduct gives it.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            if (products.All(p => p.id != id))
            {
                // The store-specific id is always the same as the id in this stub.
                products.Add(new ProductDefinition(id, id, type));
            }
            return this;
        }
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        private static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance() => instance;
    }

    public static class UnityPurchasing
    {
        private static bool payNextPurchase;

        /// <summary>
        /// For tests only: the next InitiatePurchase is paid (ProcessPurchase with a transaction id
        /// and receipt) instead of failing. Nothing else can make the store pay.
        /// </summary>
        public static void TestOnlyPayNextPurchase()
        {
            payNextPurchase = true;
        }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var products = builder.products.Select(d => new Product(d)).ToList();
            Debug.Log("[UnityPurchasing] Initialize with " + products.Count + " products: " + string.Join(", ", products.Select(p => p.definition.id)));
            PurchasingCallbacks.Post(() =>
            {
                if (products.Count == 0)
                {
                    listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                    return;
                }
                // Every configured product comes back available at the fake store's price; in
                // Unity IAP only the products the store knows are available.
                listener.OnInitialized(new StoreController(listener, products), new ExtensionProvider());
            });
        }

        internal static bool TakePayNextPurchase()
        {
            var pay = payNextPurchase;
            payNextPurchase = false;
            return pay;
        }
    }

    internal class StoreController : IStoreController
    {
        private readonly IStoreListener listener;

        public StoreController(IStoreListener listener, List<Product> products)
        {
            this.listener = listener;
            this.products = new ProductCollection(products);
        }

        public ProductCollection products { get; private set; }

        public void InitiatePurchase(Product product)
        {
            Debug.Log("[UnityPurchasing] InitiatePurchase " + product.definition.id);
            if (!UnityPurchasing.TakePayNextPurchase())
            {
                PurchasingCallbacks.Post(() =>
                {
                    Debug.Log("[UnityPurchasing] Purchase failed (no store, unpaid): " + product.definition.id);
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PurchasingUnavailable);
                });
                return;
            }
            PurchasingCallbacks.Post(() =>
            {
                product.transactionID = "TEST." + Guid.NewGuid().ToString("N");
                product.receipt = "{\"Store\":\"fake\",\"TransactionID\":\"" + product.transactionID + "\",\"Payload\":\"test\"}";
                Debug.Log("[UnityPurchasing] Test purchase paid: " + product.definition.id + " " + product.transactionID);
                // The returned result is ignored; in Unity IAP, a Pending result keeps the
                // transaction open until ConfirmPendingPurchase is called.
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            });
        }
    }

    internal class ExtensionProvider : IExtensionProvider
    {
        private readonly AppleExtensions apple = new AppleExtensions();

        public T GetExtension<T>() where T : IStoreExtension
        {
            // Whatever store the code asks for, only the Apple extension is found here; Unity IAP
            // gives the extension of the store in use.
            return apple is T extension ? extension : default(T);
        }
    }

    internal class AppleExtensions : IAppleExtensions
    {
        public void RestoreTransactions(Action<bool> callback)
        {
            // Nothing was ever paid here, so there is nothing to restore.
            Debug.Log("[UnityPurchasing] RestoreTransactions: nothing to restore");
            // The callback always gets false, which Unity IAP uses for a failed restore; the real
            // store answers true when a restore completes, even with nothing to restore.
            PurchasingCallbacks.Post(() => callback?.Invoke(false));
        }
    }

    /// <summary>Delivers the store's answers on the next frame, as the asynchronous store does.</summary>
    internal class PurchasingCallbacks : MonoBehaviour
    {
        private static PurchasingCallbacks instance;
        private readonly List<Action> queue = new List<Action>();

        public static void Post(Action action)
        {
            if (instance == null)
            {
                var go = new GameObject("UnityPurchasingCallbacks");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<PurchasingCallbacks>();
            }
            instance.queue.Add(action);
        }

        private void Update()
        {
            var actions = queue.ToArray();
            queue.Clear();
            foreach (var action in actions)
            {
                action();
            }
        }
    }
}

namespace UnityEngine.Purchasing.Extension
{
    public interface IStoreExtension { }

    public interface IPurchasingModule { }
}
