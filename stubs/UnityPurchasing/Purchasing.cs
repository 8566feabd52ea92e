// Stand-in for Unity IAP (UnityEngine.Purchasing): initialisation succeeds with the products asked for, prices
// are placeholders, and every purchase answers unpaid unless a test has set PaysPurchases.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete }
    public enum InitializationFailureReason { }
    public enum PurchaseFailureReason { PaymentDeclined }
    public enum FakeStoreUIMode { StandardUser }
    public enum AppStore { NotSpecified, XiaomiMiPay }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product, string payload);
    }

    public interface IStoreExtension
    {
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public class StandardPurchasingModule
    {
        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        public FakeStoreUIMode useFakeStoreUIMode { get; set; }

        /// <summary>Off-device there is no store app behind the module.</summary>
        public AppStore appStore
        {
            get { return AppStore.NotSpecified; }
        }

        public static StandardPurchasingModule Instance()
        {
            return instance;
        }
    }

    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly Dictionary<string, string> m_Dic = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (var store in stores)
            {
                m_Dic[store] = id;
            }
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return m_Dic.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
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
            // No store answers off-device, so the price and texts are placeholders.
            metadata = new ProductMetadata("--", definition.id, string.Empty, string.Empty, 0m);
            availableToPurchase = true;
        }

        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public bool availableToPurchase { get; private set; }
        public string transactionID { get; internal set; }
        public string receipt { get; internal set; }
    }

    public class ProductCollection
    {
        readonly List<Product> m_Products = new List<Product>();

        internal void Add(Product product)
        {
            m_Products.RemoveAll(p => p.definition.id == product.definition.id);
            m_Products.Add(product);
        }

        public Product WithID(string id)
        {
            return m_Products.FirstOrDefault(p => p.definition.id == id);
        }

        public Product[] all
        {
            get { return m_Products.ToArray(); }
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

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        ConfigurationBuilder()
        {
        }

        /// <summary>
        /// The modules passed in are not used here, unlike Unity IAP, which takes the store to use
        /// from them.
        /// </summary>
        public static ConfigurationBuilder Instance(StandardPurchasingModule first, params StandardPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            return AddProduct(id, type, null);
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            // With IDs given, the store-specific ID is the value of the last pair the IDs yield,
            // whichever store it names, unlike Unity IAP, which picks the ID for the store in use.
            string storeId = id;
            if (storeIDs != null)
            {
                foreach (var pair in storeIDs)
                {
                    storeId = pair.Value;
                }
            }
            products.Add(new ProductDefinition(id, storeId, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>Set only by a test's own call: the stand-in store then takes payment.</summary>
        public static bool PaysPurchases;

        static readonly StandInStore store = new StandInStore();

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            store.listener = listener;
            foreach (var definition in builder.products)
            {
                store.products.Add(new Product(definition));
            }
            // OnInitialized is called before Initialize returns, unlike Unity IAP, where
            // initialisation finishes later and fails when no products are available.
            listener.OnInitialized(store, store);
        }

        class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
        {
            internal IStoreListener listener;
            readonly ProductCollection m_Products = new ProductCollection();
            int m_Transactions;

            public ProductCollection products
            {
                get { return m_Products; }
            }

            public void InitiatePurchase(Product product, string payload)
            {
                if (!PaysPurchases)
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                product.transactionID = "standin-" + (++m_Transactions);
                product.receipt = JsonConvert.SerializeObject(new { Store = "StandIn", TransactionID = product.transactionID, Payload = payload });
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            }

            public T GetExtension<T>() where T : IStoreExtension
            {
                return this is T ? (T)(object)this : default(T);
            }

            /// <summary>Nothing was ever bought from the stand-in store, so there is nothing to restore.</summary>
            public void RestoreTransactions(Action<bool> callback)
            {
                callback(true);
            }
        }
    }

    public class StoreID
    {
        public string store;
        public string id;
    }

    public class ProductCatalogItem
    {
        public string id;
        public ProductType type;
        public List<StoreID> storeIDs = new List<StoreID>();

        public ICollection<StoreID> allStoreIDs
        {
            get { return storeIDs; }
        }
    }

    public class ProductCatalog
    {
        public List<ProductCatalogItem> products = new List<ProductCatalogItem>();

        public ICollection<ProductCatalogItem> allProducts
        {
            get { return products; }
        }

        /// <summary>Reads Resources/IAPProductCatalog.json beside the program; with none shipped the catalog is empty.</summary>
        public static ProductCatalog LoadDefaultCatalog()
        {
            string path = Path.Combine(AppContext.BaseDirectory, "Resources", "IAPProductCatalog.json");
            return File.Exists(path) ? JsonConvert.DeserializeObject<ProductCatalog>(File.ReadAllText(path)) : new ProductCatalog();
        }
    }
}
