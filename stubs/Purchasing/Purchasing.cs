// Stand-in for Unity IAP (UnityEngine.Purchasing): the store setup and the store itself.
// The store answers unpaid (every purchase declined, no receipts) unless a test calls FakeStore.ApproveForTest(true).
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Unlike Unity IAP, whose setup and store work with a platform store, everything here stays
    /// inside the process, and ProductType has no Subscription value as Unity's has.
    /// </summary>
    public enum ProductType { Consumable, NonConsumable }
    public enum FakeStoreUIMode { StandardUser = 1 }
    public enum PurchaseProcessingResult { Complete }
    public enum PurchaseFailureReason { ProductUnavailable = 1, PaymentDeclined = 3 }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public interface IStoreConfiguration { }
    public interface IMicrosoftConfiguration : IStoreConfiguration { bool useMockBillingSystem { set; } }
    public interface IGooglePlayConfiguration : IStoreConfiguration { void SetPublicKey(string key); }
    public interface IStoreExtension { }
    public interface IAppleExtensions : IStoreExtension { void RegisterPurchaseDeferredListener(Action<Product> callback); }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public class ProductDefinition
    {
        public string id;
        public ProductType type;
    }

    public class ProductMetadata
    {
        public string localizedTitle, localizedDescription, isoCurrencyCode, localizedPriceString;
        public decimal localizedPrice;
    }

    public class Product
    {
        public ProductDefinition definition;
        public ProductMetadata metadata;
        public bool availableToPurchase = true;
        public string receipt;
        public bool hasReceipt { get { return !string.IsNullOrEmpty(receipt); } }
    }

    public class ProductCollection
    {
        public Product[] all;
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;
    }

    public class StandardPurchasingModule
    {
        public FakeStoreUIMode useFakeStoreUIMode;
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        public List<ProductDefinition> products = new List<ProductDefinition>();
        StoreConfiguration config = new StoreConfiguration();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            // The module argument is ignored, whereas in Unity the module supplies the store that
            // the builder configures.
            return new ConfigurationBuilder();
        }

        public T Configure<T>() where T : IStoreConfiguration { return (T)(object)config; }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition { id = id, type = type });
            return this;
        }

        /// <summary>
        /// Both settings are dropped here, whereas Unity passes them on to the Microsoft and Google
        /// Play stores.
        /// </summary>
        class StoreConfiguration : IMicrosoftConfiguration, IGooglePlayConfiguration
        {
            public bool useMockBillingSystem { set { } }
            public void SetPublicKey(string key) { }
        }
    }

    public static class UnityPurchasing
    {
        // Answers at once with the builder's products.
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (builder.products.Count == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            FakeStore store = new FakeStore(listener, builder.products);
            listener.OnInitialized(store, store);
        }
    }

    public class FakeStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        static bool approved;
        IStoreListener listener;

        public ProductCollection products { get; private set; }

        // TEST-ONLY hook: only a test's own call may make the store approve payments.
        // Nothing else (no env var, no file) sets it; the default is unpaid.
        public static void ApproveForTest(bool approve) { approved = approve; }

        public FakeStore(IStoreListener listener, List<ProductDefinition> definitions)
        {
            this.listener = listener;
            List<Product> list = new List<Product>();
            foreach (ProductDefinition d in definitions)
            {
                Product p = new Product { definition = d };
                // Every product gets the same made-up title, price and currency, whereas a real
                // store reports each product's own listing.
                p.metadata = new ProductMetadata { localizedTitle = d.id, localizedDescription = d.type + " " + d.id,
                    isoCurrencyCode = "EUR", localizedPrice = 0.99m, localizedPriceString = "0,99 €" };
                // An approved account already owns its non-consumables.
                if (approved && d.type != ProductType.Consumable)
                    p.receipt = Receipt(p);
                list.Add(p);
            }
            products = new ProductCollection { all = list.ToArray() };
        }

        public void InitiatePurchase(Product product)
        {
            if (product == null || Array.IndexOf(products.all, product) < 0)
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                return;
            }
            if (!approved)
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }
            product.receipt = Receipt(product);
            // The listener's result is never read, so no purchase is held pending, unlike Unity
            // when ProcessPurchase returns Pending.
            listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
        }

        public T GetExtension<T>() where T : IStoreExtension { return (T)(object)this; }

        // Purchases here are never deferred, so the listener is never called.
        public void RegisterPurchaseDeferredListener(Action<Product> callback) { }

        static string Receipt(Product p)
        {
            return "FakeStore receipt " + p.definition.id + " " + Guid.NewGuid().ToString("N");
        }
    }
}
