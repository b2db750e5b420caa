// Stand-in for Unity IAP (UnityEngine.Purchasing), a billing service: lists the products with a price; every purchase is declined unless a test approves.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule { }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }
    public interface IStoreExtension { }
    public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }
    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
        void InitiatePurchase(string productId);
        void ConfirmPendingPurchase(Product product);
    }

    /// <summary>The stand-in's switches. Only code that sets ApprovePurchases (a test) can make a purchase go through.</summary>
    public static class StandInStore
    {
        public static bool ApprovePurchases;
        /// <summary>Price strings by product id; a product not listed gets one from its position ($0.99, $4.99, $9.99, ...).</summary>
        public static readonly Dictionary<string, string> Prices = new Dictionary<string, string>();
        /// <summary>Every purchase attempted, as "id: approved|declined|unavailable".</summary>
        public static readonly List<string> Log = new List<string>();

        internal static string DefaultPrice(int i)
        {
            string[] ladder = { "$0.99", "$4.99", "$9.99", "$19.99", "$49.99", "$99.99" };
            return i < ladder.Length ? ladder[i] : "$" + (100 * (i - ladder.Length + 2) - 0.01m).ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();
        public static StandardPurchasingModule Instance() => instance;
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> definitions = new List<ProductDefinition>();
        /// <summary>
        /// The modules are ignored and never choose a store, unlike in Unity IAP.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            if (definitions.All(d => d.id != id)) definitions.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id { get; }
        /// <summary>
        /// Always the product id, and WithStoreSpecificID looks up by it; real IAP can map a
        /// product to a different id per store.
        /// </summary>
        public string storeSpecificId => id;
        public ProductType type { get; }
        public ProductDefinition(string id, ProductType type) { this.id = id; this.type = type; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; }
        public decimal localizedPrice { get; internal set; }
        /// <summary>
        /// Fixed to USD whatever the price, whereas real IAP takes the currency from the store.
        /// </summary>
        public string isoCurrencyCode => "USD";
        public string localizedTitle { get; internal set; }
        public string localizedDescription { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; internal set; }
        public bool availableToPurchase { get; internal set; }
        public bool hasReceipt { get; internal set; }
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }
    }

    public class ProductCollection
    {
        readonly Product[] items;
        internal ProductCollection(Product[] items) { this.items = items; }
        public Product[] all => items;
        public HashSet<Product> set => new HashSet<Product>(items);
        public Product WithID(string id) => items.FirstOrDefault(p => p.definition.id == id);
        public Product WithStoreSpecificID(string id) => WithID(id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
    }

    public static class UnityPurchasing
    {
        /// <summary>Answers at once: OnInitialized with every product priced, or OnInitializeFailed when the builder has none.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            // Unity IAP calls these listener methods later, after the store answers; here both run
            // inside Initialize, before it returns.
            if (builder.definitions.Count == 0) { listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable); return; }
            var products = builder.definitions.Select((d, i) =>
            {
                string price = StandInStore.Prices.TryGetValue(d.id, out var p) ? p : StandInStore.DefaultPrice(i);
                decimal.TryParse(price.TrimStart('$'), System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out var amount);
                // Title and description are the product id here, where real IAP fills them from
                // the store's listing.
                return new Product
                {
                    definition = d,
                    availableToPurchase = true,
                    metadata = new ProductMetadata { localizedPriceString = price, localizedPrice = amount, localizedTitle = d.id, localizedDescription = d.id }
                };
            }).ToArray();
            listener.OnInitialized(new StoreController(listener, products), new ExtensionProvider());
        }

        class ExtensionProvider : IExtensionProvider
        {
            /// <summary>
            /// Always null here, whereas Unity IAP hands back the store's registered extension
            /// object.
            /// </summary>
            public T GetExtension<T>() where T : IStoreExtension => default;
        }

        class StoreController : IStoreController
        {
            readonly IStoreListener listener;
            readonly List<Product> pending = new List<Product>();
            int transactions;
            public ProductCollection products { get; }
            public StoreController(IStoreListener listener, Product[] items) { this.listener = listener; products = new ProductCollection(items); }

            public void InitiatePurchase(string productId) =>
                InitiatePurchase(products.WithID(productId) ?? new Product { definition = new ProductDefinition(productId ?? "", ProductType.Consumable), metadata = new ProductMetadata() });

            public void InitiatePurchase(Product product)
            {
                if (product == null || !product.availableToPurchase || products.WithID(product.definition.id) != product)
                {
                    Record(product, "unavailable");
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                }
                else if (pending.Contains(product))
                {
                    Record(product, "pending");
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.ExistingPurchasePending);
                }
                else if (!StandInStore.ApprovePurchases)
                {
                    Record(product, "declined");
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                }
                else
                {
                    Record(product, "approved");
                    product.hasReceipt = true;
                    product.transactionID = "standin-" + (++transactions);
                    product.receipt = "{\"Store\":\"StandIn\",\"TransactionID\":\"" + product.transactionID + "\",\"Payload\":\"" + product.definition.id + "\"}";
                    // ProcessPurchase runs inside InitiatePurchase, before it returns; Unity IAP
                    // calls it later, once the store completes the transaction.
                    if (listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Pending) pending.Add(product);
                }
            }

            public void ConfirmPendingPurchase(Product product) => pending.Remove(product);

            static void Record(Product product, string outcome)
            {
                string entry = (product?.definition.id ?? "(none)") + ": " + outcome;
                StandInStore.Log.Add(entry);
                Debug.Log("Store: purchase " + entry);
            }
        }
    }
}
