// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that initialises with the project's product catalog (the text
// asset "IAPProductCatalog") and answers every purchase and restore as unpaid, unless a test sets StandInStore.AcceptNextPurchase.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule { }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum PurchaseProcessingResult { Complete, Pending }

    public enum InitializationFailureReason { PurchasingUnavailable }

    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

    public enum Result { True, False, Unsupported }

    public class ProductCatalogItem
    {
        public string id;
        public ProductType type;
        public string title;
        public string description;
        public decimal price;
        public string currency;
    }

    public class ProductCatalog
    {
        public List<ProductCatalogItem> allProducts = new List<ProductCatalogItem>();

        public static ProductCatalog LoadDefaultCatalog()
        {
            // The flat title, description, price and currency keys of each item are read by those
            // names; Unity IAP's own catalog file lays these out differently, so a real catalog
            // gives empty titles and zero prices here.
            return JsonConvert.DeserializeObject<ProductCatalog>(Resources.Load<TextAsset>("IAPProductCatalog").text);
        }
    }

    public class ProductDefinition
    {
        public string id { get; internal set; }
        public string storeSpecificId { get; internal set; }
        public ProductType type { get; internal set; }
    }

    public class ProductMetadata
    {
        public string localizedTitle { get; internal set; }
        public string localizedDescription { get; internal set; }
        public string isoCurrencyCode { get; internal set; }
        public decimal localizedPrice { get; internal set; }
        public string localizedPriceString { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; internal set; }
        public bool availableToPurchase { get; internal set; }
        public string transactionID { get; internal set; }
        public string receipt { get; internal set; }
    }

    public class ProductCollection
    {
        public Product[] all { get; }

        internal ProductCollection(Product[] all)
        {
            this.all = all;
        }

        public Product WithID(string id)
        {
            return all.FirstOrDefault(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }

        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
        void InitiatePurchase(Product product, string payload);
    }

    public interface IStoreExtension { }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        Dictionary<string, string> GetIntroductoryPriceDictionary();
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IGooglePlayStoreExtensions : IStoreExtension { }

    public interface ITransactionHistoryExtensions : IStoreExtension { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductCatalogItem> products = new List<ProductCatalogItem>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }
    }

    public static class IAPConfigurationHelper
    {
        public static void PopulateConfigurationBuilder(ref ConfigurationBuilder builder, ProductCatalog catalog)
        {
            builder.products.AddRange(catalog.allProducts);
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var products = builder.products.Select(item => new Product
            {
                definition = new ProductDefinition { id = item.id, storeSpecificId = item.id, type = item.type },
                metadata = new ProductMetadata
                {
                    localizedTitle = item.title,
                    localizedDescription = item.description,
                    isoCurrencyCode = item.currency,
                    localizedPrice = item.price,
                    localizedPriceString = item.price.ToString(CultureInfo.InvariantCulture) + " " + item.currency
                },
                availableToPurchase = true
            }).ToArray();
            Debug.Log("[Store] Initialised with " + string.Join(", ", products.Select(p => p.definition.id)));
            var store = new StandInStore(listener, new ProductCollection(products));
            // OnInitialized runs before Initialize returns and initialisation never fails, unlike
            // Unity IAP, which reports the result asynchronously.
            listener.OnInitialized(store, store);
        }
    }

    public class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions, IGooglePlayStoreExtensions, ITransactionHistoryExtensions
    {
        /// <summary>Set only by tests: the next purchase is paid and reaches ProcessPurchase.</summary>
        public static bool AcceptNextPurchase;

        readonly IStoreListener listener;

        public ProductCollection products { get; }

        internal StandInStore(IStoreListener listener, ProductCollection products)
        {
            this.listener = listener;
            this.products = products;
        }

        public void InitiatePurchase(Product product)
        {
            InitiatePurchase(product, "");
        }

        public void InitiatePurchase(Product product, string payload)
        {
            // The failure is reported before InitiatePurchase returns, where Unity IAP reports it
            // later from the store.
            if (!AcceptNextPurchase)
            {
                Debug.Log("[Store] Purchase of " + product.definition.id + " failed: unpaid");
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }
            AcceptNextPurchase = false;
            product.transactionID = Guid.NewGuid().ToString();
            // The receipt has Unity IAP's Store, TransactionID and Payload keys, but Payload is
            // empty instead of the store's receipt data, and the payload argument is ignored.
            product.receipt = JsonConvert.SerializeObject(new { Store = "StandInStore", TransactionID = product.transactionID, Payload = "" });
            Debug.Log("[Store] Purchase of " + product.definition.id + " paid");
            // The result of ProcessPurchase is ignored, so Pending acts like Complete; in Unity
            // IAP Pending keeps the transaction open until ConfirmPendingPurchase.
            listener.ProcessPurchase(new PurchaseEventArgs(product));
        }

        public T GetExtension<T>() where T : IStoreExtension
        {
            return (T)(IStoreExtension)this;
        }

        public Dictionary<string, string> GetIntroductoryPriceDictionary()
        {
            return new Dictionary<string, string>();
        }

        /// <summary>Nothing was ever paid here, so a restore finds nothing and fails.</summary>
        public void RestoreTransactions(Action<bool> callback)
        {
            // In Unity IAP a true callback means the restore itself succeeded, even with nothing
            // to restore; here it is always false.
            Debug.Log("[Store] Restore failed: no paid purchases");
            callback(false);
        }
    }

    public class SubscriptionManager
    {
        readonly Product product;

        public SubscriptionManager(Product product, string intro_json)
        {
            this.product = product;
        }

        public SubscriptionInfo getSubscriptionInfo()
        {
            return new SubscriptionInfo(product.definition.id);
        }
    }

    // The stand-in store sells no subscriptions: every product reads as not being one.
    public class SubscriptionInfo
    {
        readonly string productId;

        internal SubscriptionInfo(string productId)
        {
            this.productId = productId;
        }

        public string getProductId() { return productId; }
        public DateTime getPurchaseDate() { return DateTime.MinValue; }
        public DateTime getExpireDate() { return DateTime.MinValue; }
        public Result isSubscribed() { return Result.Unsupported; }
        public Result isExpired() { return Result.Unsupported; }
        public Result isCancelled() { return Result.Unsupported; }
        public Result isFreeTrial() { return Result.Unsupported; }
        public Result isAutoRenewing() { return Result.Unsupported; }
        public TimeSpan getRemainingTime() { return TimeSpan.Zero; }
        public Result isIntroductoryPricePeriod() { return Result.Unsupported; }
        public string getIntroductoryPrice() { return "not available"; }
        public TimeSpan getIntroductoryPricePeriod() { return TimeSpan.Zero; }
        public long getIntroductoryPricePeriodCycles() { return 0; }
    }

    public static class MiniJson
    {
        public static object JsonDecode(string json)
        {
            // Nested objects and arrays come back as Newtonsoft JObject and JArray, not the
            // Dictionary<string, object> and List<object> that Unity's MiniJson gives, so casts to
            // those fail, and a top-level array throws.
            return JsonConvert.DeserializeObject<Dictionary<string, object>>(json);
        }
    }
}
