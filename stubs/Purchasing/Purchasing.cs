// Stand-in for Unity's in-app purchasing package (UnityEngine.Purchasing): a billing stand-in.
// Initialize answers at once with the products the builder added (no receipts, empty prices);
// every purchase answers unpaid. A test that needs a paid store implements IStoreController itself.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum FakeStoreUIMode { Default, StandardUser, DeveloperUser }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason
    {
        PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid,
        UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type) { this.id = id; this.type = type; }
        public string id { get; private set; }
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
        public Product(ProductDefinition definition, ProductMetadata metadata, string receipt = null, bool availableToPurchase = true)
        {
            this.definition = definition;
            this.metadata = metadata;
            this.receipt = receipt;
            this.availableToPurchase = availableToPurchase;
        }
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public bool availableToPurchase { get; private set; }
        public string receipt { get; private set; }
    }

    public class ProductCollection
    {
        private readonly Product[] products;
        public ProductCollection(IEnumerable<Product> products) { this.products = new List<Product>(products).ToArray(); }
        public Product[] all { get { return products; } }
        public Product WithID(string id)
        {
            foreach (Product p in products)
                if (p.definition.id == id) return p;
            return null;
        }
    }

    public class PurchaseEventArgs
    {
        public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
        public Product purchasedProduct { get; private set; }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension { }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RegisterPurchaseDeferredListener(Action<Product> callback);
        Dictionary<string, string> GetIntroductoryPriceDictionary();
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IGooglePlayStoreExtensions : IStoreExtension
    {
        Dictionary<string, string> GetProductJSONDictionary();
    }

    public class StandardPurchasingModule
    {
        private StandardPurchasingModule() { }
        /// <summary>
        /// A new module is built on every call, so useFakeStoreUIMode does not carry over between
        /// calls. Unity IAP returns one shared instance.
        /// </summary>
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
        public FakeStoreUIMode useFakeStoreUIMode { get; set; }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
        private ConfigurationBuilder() { }
        /// <summary>
        /// The module argument is ignored here. Unity's builder takes its store setup from the
        /// modules it is given.
        /// </summary>
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }

        /// <summary>A repeated id keeps its first definition.</summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            if (!products.Exists(p => p.id == id)) products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var list = new List<Product>();
            var ids = new List<string>();
            foreach (ProductDefinition d in builder.products)
            {
                list.Add(new Product(d, new ProductMetadata("", "", "", "", 0m)));
                ids.Add(d.id);
            }
            UnityHost.Log("[Store] initialized: " + string.Join(", ", ids));
            // OnInitialized runs before Initialize returns, where Unity calls it later once the
            // store replies. Code after the Initialize call already sees the controller.
            listener.OnInitialized(new StandInController(listener, new ProductCollection(list)), new StandInExtensions());
        }
    }

    internal class StandInController : IStoreController
    {
        private readonly IStoreListener listener;
        public StandInController(IStoreListener listener, ProductCollection products) { this.listener = listener; this.products = products; }
        public ProductCollection products { get; private set; }
        public void InitiatePurchase(Product product)
        {
            UnityHost.Log("[Store] purchase " + (product == null ? "(null)" : product.definition.id) + ": unpaid");
            // The failure reaches the listener before InitiatePurchase returns, and
            // ProcessPurchase is never called. In Unity IAP the result arrives later.
            listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
        }
    }

    internal class StandInExtensions : IExtensionProvider, IAppleExtensions, IGooglePlayStoreExtensions
    {
        public T GetExtension<T>() where T : IStoreExtension { return this is T t ? t : default(T); }
        /// <summary>
        /// The callback is dropped and never called. Unity calls it when an Apple purchase is
        /// deferred.
        /// </summary>
        public void RegisterPurchaseDeferredListener(Action<Product> callback) { }
        public Dictionary<string, string> GetIntroductoryPriceDictionary() { return new Dictionary<string, string>(); }
        public Dictionary<string, string> GetProductJSONDictionary() { return new Dictionary<string, string>(); }
        public void RestoreTransactions(Action<bool> callback)
        {
            UnityHost.Log("[Store] restore transactions: false");
            if (callback != null) callback(false);
        }
    }
}

namespace UnityEngine.Purchasing.Security
{
    /// <summary>Only declared: the game holds a field of this type and never uses it.</summary>
    public class CrossPlatformValidator { }
}
