// Stand-in for the engine's in-app purchasing (UnityEngine.Purchasing): a store that lists the
// products the game declares, at no price, and answers every purchase unpaid (PaymentDeclined; an
// id it does not list, ProductUnavailable). No purchase ever completes here.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown,
    }

    public enum PurchaseFailureReason
    {
        ProductUnavailable,
        PaymentDeclined,
    }

    public enum PurchaseProcessingResult
    {
        Complete,
    }

    public enum ProductType
    {
        Consumable,
    }

    public class ProductDefinition
    {
        public string id { get; private set; }

        internal ProductDefinition(string id)
        {
            this.id = id;
        }
    }

    public class ProductMetadata
    {
        public string localizedTitle { get { return string.Empty; } }
        public string localizedDescription { get { return string.Empty; } }
        public string isoCurrencyCode { get { return string.Empty; } }
        public decimal localizedPrice { get { return 0m; } }
        public string localizedPriceString { get { return string.Empty; } }
    }

    public class Product
    {
        internal Product(string id, bool available)
        {
            definition = new ProductDefinition(id);
            metadata = new ProductMetadata();
            availableToPurchase = available;
        }

        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public bool availableToPurchase { get; private set; }
        // Set by a completed purchase, which this store never makes.
        public string transactionID { get { return null; } }
        public string receipt { get { return null; } }
    }

    public class ProductCollection
    {
        readonly List<Product> m_products = new List<Product>();

        internal ProductCollection(IEnumerable<string> ids)
        {
            foreach (string id in ids)
            {
                m_products.Add(new Product(id, true));
            }
        }

        public Product[] all { get { return m_products.ToArray(); } }

        public Product WithID(string id)
        {
            return m_products.Find(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }
    }

    public interface IPurchasingModule
    {
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<string> m_ids = new List<string>();

        public static ConfigurationBuilder Instance(IPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            if (!m_ids.Contains(id))
            {
                m_ids.Add(id);
            }
            return this;
        }
    }

    public interface IExtensionProvider
    {
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId, string payload);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (builder.m_ids.Count == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            listener.OnInitialized(new Store(listener, new ProductCollection(builder.m_ids)), new Store(null, null));
        }

        class Store : IStoreController, IExtensionProvider
        {
            readonly IStoreListener m_listener;

            public Store(IStoreListener listener, ProductCollection products)
            {
                m_listener = listener;
                this.products = products;
            }

            public ProductCollection products { get; private set; }

            public void InitiatePurchase(string productId, string payload)
            {
                Product product = products.WithID(productId);
                if (product == null)
                {
                    m_listener.OnPurchaseFailed(new Product(productId, false), PurchaseFailureReason.ProductUnavailable);
                    return;
                }
                m_listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }
    }
}
