// Stand-in for UnityEngine.Purchasing (Unity IAP): a store holding the game's own catalogue; a purchase answers unpaid.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending,
    }

    public enum PurchaseFailureReason
    {
        UserCancelled,
        PaymentDeclined,
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown,
    }

    public class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    public class AppleAppStore
    {
        public const string Name = "AppleAppStore";
    }

    /// <summary>Store-specific ids of one product: store name to the id the store knows it by.</summary>
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly Dictionary<string, string> m_StoreToId = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (string store in stores)
            {
                m_StoreToId[store] = id;
            }
        }

        internal string GetIdForStore(string store, string fallback)
        {
            string id;
            return m_StoreToId.TryGetValue(store, out id) ? id : fallback;
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return m_StoreToId.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, string storeSpecificId)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
        }

        public string id { get; private set; }
        public string storeSpecificId { get; private set; }
    }

    public class ProductMetadata
    {
        public ProductMetadata(string priceString, string title, string currencyCode, decimal localizedPrice)
        {
            localizedPriceString = priceString;
            localizedTitle = title;
            isoCurrencyCode = currencyCode;
            this.localizedPrice = localizedPrice;
        }

        public string localizedPriceString { get; private set; }
        public string localizedTitle { get; private set; }
        public string isoCurrencyCode { get; private set; }
        public decimal localizedPrice { get; private set; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata;
            availableToPurchase = true;
        }

        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public bool availableToPurchase { get; internal set; }
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }
    }

    public class ProductCollection
    {
        private readonly List<Product> m_Products;

        internal ProductCollection(List<Product> products)
        {
            m_Products = products;
        }

        public Product WithID(string id)
        {
            foreach (Product product in m_Products)
            {
                if (product.definition.id == id)
                {
                    return product;
                }
            }
            return null;
        }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; private set; }
    }

    public interface IStoreExtension
    {
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
        void RegisterPurchaseDeferredListener(Action<Product> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
        void ConfirmPendingPurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public class StandardPurchasingModule
    {
        private static StandardPurchasingModule s_Instance;

        private StandardPurchasingModule()
        {
        }

        public static StandardPurchasingModule Instance()
        {
            if (s_Instance == null)
            {
                s_Instance = new StandardPurchasingModule();
            }
            return s_Instance;
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> m_Definitions = new List<ProductDefinition>();

        private ConfigurationBuilder()
        {
        }

        /// <summary>
        /// The module is ignored here; in Unity IAP the modules passed to Instance supply the store
        /// that the builder configures.
        /// </summary>
        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            // The stand-in store plays Google Play's part (the game's target is Android).
            string storeSpecificId = storeIDs == null ? id : storeIDs.GetIdForStore(GooglePlay.Name, id);
            // The product type is dropped here, while Unity IAP keeps it on the definition.
            m_Definitions.Add(new ProductDefinition(id, storeSpecificId));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>
        /// Opens the stand-in store with the products the builder names and answers the listener
        /// at once with OnInitialized (or OnInitializeFailed with NoProductsAvailable when the
        /// builder holds none).
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            // The listener is answered before Initialize returns, unlike Unity IAP, which calls
            // back later, once the store has replied.
            StandInStore.Open(listener, builder.m_Definitions);
        }
    }

    /// <summary>
    /// Stand-in only: the store behind UnityPurchasing. Every product is available at a made-up
    /// price of "$0.99" (0.99 USD). A purchase the game starts is always answered unpaid with
    /// OnPurchaseFailed(product, PaymentDeclined). Only a test's own call to SimulatePaidPurchase
    /// hands the game a paid purchase (ProcessPurchase with a receipt).
    /// </summary>
    public static class StandInStore
    {
        private const string k_PriceString = "$0.99";
        private const string k_CurrencyCode = "USD";
        private const decimal k_Price = 0.99m;

        private static readonly JsonSerializerOptions s_JsonOptions = new JsonSerializerOptions
        {
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
        };

        private static Controller s_Controller;
        private static int s_TransactionCount;

        internal static void Open(IStoreListener listener, List<ProductDefinition> definitions)
        {
            if (definitions.Count == 0)
            {
                s_Controller = null;
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }

            var products = new List<Product>();
            foreach (ProductDefinition definition in definitions)
            {
                // Every product gets the same price and its own id as title, while Unity IAP fills
                // the metadata from the store's answer.
                var metadata = new ProductMetadata(k_PriceString, definition.id, k_CurrencyCode, k_Price);
                products.Add(new Product(definition, metadata));
            }
            // A new controller starts with no pending purchases, so a purchase left Pending is
            // forgotten when the store opens again; Unity IAP delivers unfinished purchases to
            // ProcessPurchase anew after initialization.
            s_Controller = new Controller(listener, new ProductCollection(products));
            listener.OnInitialized(s_Controller, s_Controller);
        }

        /// <summary>Test-only: delivers a paid purchase of the product to the game's listener and returns the game's answer.</summary>
        public static PurchaseProcessingResult SimulatePaidPurchase(string productId)
        {
            if (s_Controller == null)
            {
                throw new InvalidOperationException("The store is not initialized.");
            }
            Product product = s_Controller.products.WithID(productId);
            if (product == null)
            {
                throw new ArgumentException("No such product in the catalogue: " + productId);
            }

            s_TransactionCount++;
            string transactionId = "standin-transaction-" + s_TransactionCount;
            string payload = JsonSerializer.Serialize(new Dictionary<string, string>
            {
                { "json", JsonSerializer.Serialize(new Dictionary<string, object>
                    {
                        { "orderId", transactionId },
                        { "productId", product.definition.storeSpecificId },
                        { "purchaseState", 0 },
                    }, s_JsonOptions) },
                { "signature", string.Empty },
            }, s_JsonOptions);
            product.transactionID = transactionId;
            product.receipt = JsonSerializer.Serialize(new Dictionary<string, string>
            {
                { "Store", GooglePlay.Name },
                { "TransactionID", transactionId },
                { "Payload", payload },
            }, s_JsonOptions);
            s_Controller.m_Pending.Add(product);
            PurchaseProcessingResult result = s_Controller.m_Listener.ProcessPurchase(new PurchaseEventArgs(product));
            if (result == PurchaseProcessingResult.Complete)
            {
                s_Controller.m_Pending.Remove(product);
            }
            return result;
        }

        /// <summary>Test-only: whether a paid purchase of the product still waits for ConfirmPendingPurchase.</summary>
        public static bool IsPending(string productId)
        {
            return s_Controller != null && s_Controller.m_Pending.Exists(p => p.definition.id == productId);
        }

        /// <summary>Test-only: forgets the opened store.</summary>
        public static void Reset()
        {
            s_Controller = null;
        }

        private class Controller : IStoreController, IExtensionProvider, IAppleExtensions
        {
            internal readonly IStoreListener m_Listener;
            internal readonly List<Product> m_Pending = new List<Product>();
            private readonly ProductCollection m_Products;

            internal Controller(IStoreListener listener, ProductCollection products)
            {
                m_Listener = listener;
                m_Products = products;
            }

            public ProductCollection products
            {
                get { return m_Products; }
            }

            public void InitiatePurchase(Product product)
            {
                UnityEngine.Debug.Log("[Store] purchase of " + product.definition.id + " not paid (PaymentDeclined)");
                m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }

            public void ConfirmPendingPurchase(Product product)
            {
                // Here confirming only drops the product from the pending list; Unity IAP also
                // tells the store the transaction is finished, which on Google Play consumes a
                // consumable.
                m_Pending.Remove(product);
            }

            public T GetExtension<T>() where T : IStoreExtension
            {
                // Like Unity IAP off Apple's stores: the Apple extension is there and does nothing.
                if (this is T)
                {
                    return (T)(object)this;
                }
                return default(T);
            }

            public void RestoreTransactions(Action<bool> callback)
            {
                // Not an Apple store: nothing is restored.
                if (callback != null)
                {
                    callback(false);
                }
            }

            public void RegisterPurchaseDeferredListener(Action<Product> callback)
            {
                // No purchase is ever deferred.
            }
        }
    }
}
