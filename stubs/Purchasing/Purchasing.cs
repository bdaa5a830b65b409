// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that answers at once, declines every purchase unless a test says paid, and issues receipts.
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing.Security;

namespace UnityEngine.Purchasing {
    public interface IPurchasingModule {
    }

    public class StandardPurchasingModule : IPurchasingModule {
        public static StandardPurchasingModule Instance() {
            return new StandardPurchasingModule();
        }
    }

    public enum ProductType {
        Consumable,
        NonConsumable
    }

    // The stand-in never fails to initialize; the game only prints the reason.
    public enum InitializationFailureReason {
    }

    public enum PurchaseFailureReason {
        UserCancelled,
        PaymentDeclined
    }

    public enum PurchaseProcessingResult {
        Complete,
        Pending
    }

    public class ConfigurationBuilder {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type) {
            products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public class ProductDefinition {
        public string id { get; private set; }
        internal readonly ProductType type;

        internal ProductDefinition(string id, ProductType type) {
            this.id = id;
            this.type = type;
        }
    }

    public class ProductMetadata {
        public string localizedPriceString { get; private set; }

        internal ProductMetadata(string price) {
            localizedPriceString = price;
        }
    }

    public class Product {
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }

        internal Product(ProductDefinition definition) {
            this.definition = definition;
            // A plain price per product type.
            metadata = new ProductMetadata(definition.type == ProductType.Consumable ? "$1.99" : "$0.99");
        }

        public override string ToString() {
            return definition.id;
        }
    }

    public class ProductCollection {
        private readonly List<Product> all = new List<Product>();

        internal void Add(Product p) {
            all.Add(p);
        }

        public Product WithID(string id) {
            foreach (var p in all) if (p.definition.id == id) return p;
            return null;
        }
    }

    public class PurchaseEventArgs {
        public Product purchasedProduct { get; private set; }

        internal PurchaseEventArgs(Product product) {
            purchasedProduct = product;
        }
    }

    public interface IStoreListener {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    public interface IExtensionProvider {
        T GetExtension<T>();
    }

    public interface IAppleExtensions {
        void RestoreTransactions(Action<bool> callback);
    }

    public class UnityPurchasing {
        // Only a test's own call sets these. paid: purchases go through (default: declined).
        // forgedReceipt: when not null, handed to the game instead of the receipt the store issued.
        public static bool paid = false;
        public static string forgedReceipt = null;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) {
            var store = new StandInStore(listener);
            foreach (var d in builder.products) store.products.Add(new Product(d));
            Console.WriteLine("[IAP] initialized with " + builder.products.Count + " products");
            listener.OnInitialized(store, store);
        }
    }

    internal class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions {
        private readonly IStoreListener listener;
        private readonly ProductCollection collection = new ProductCollection();

        internal StandInStore(IStoreListener listener) {
            this.listener = listener;
        }

        public ProductCollection products {
            get { return collection; }
        }

        public void InitiatePurchase(string productId) {
            var product = collection.WithID(productId);
            if (!UnityPurchasing.paid) {
                Console.WriteLine("[IAP] purchase " + productId + ": not paid, declined");
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }
            product.transactionID = "standin-" + Guid.NewGuid().ToString("N");
            product.receipt = IssuedReceipt.Issue(productId, product.transactionID);
            Console.WriteLine("[IAP] purchase " + productId + ": paid, transaction " + product.transactionID);
            if (UnityPurchasing.forgedReceipt != null) {
                product.receipt = UnityPurchasing.forgedReceipt;
                Console.WriteLine("[IAP] handing over a forged receipt");
            }
            var result = listener.ProcessPurchase(new PurchaseEventArgs(product));
            Console.WriteLine("[IAP] purchase " + productId + ": " + result);
        }

        public T GetExtension<T>() {
            return this is T ? (T)(object)this : default(T);
        }

        public void RestoreTransactions(Action<bool> callback) {
            Console.WriteLine("[IAP] restore transactions");
            if (callback != null) callback(true);
        }
    }
}
