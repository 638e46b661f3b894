// Stand-in for UnityEngine.Purchasing (Unity IAP: products, store controller, listener), written for this project; not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        NonConsumable
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }

    /// <summary>
    /// Why a purchase failed, as IStoreListener.OnPurchaseFailed hears it. The game starts no
    /// purchase through the store, so the stand-in never reports one and names no reason.
    /// </summary>
    public enum PurchaseFailureReason
    {
    }

    public enum InitializationFailureReason
    {
        NoProductsAvailable
    }

    /// <summary>
    /// Store-specific ids of a product: `{ id, storeName }` pairs in a collection initializer.
    /// </summary>
    public class IDs : IEnumerable
    {
        // store name -> id in that store
        readonly Dictionary<string, string> ids = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (string store in stores)
            {
                ids[store] = id;
            }
        }

        internal string IdFor(string store, string fallback)
        {
            string id;
            return ids.TryGetValue(store, out id) ? id : fallback;
        }

        // A collection initializer needs the type to be enumerable.
        IEnumerator IEnumerable.GetEnumerator()
        {
            return ids.GetEnumerator();
        }
    }

    public class ProductDefinition
    {
        internal ProductDefinition(string id, string storeSpecificId)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
        }

        public string id { get; private set; }
        public string storeSpecificId { get; private set; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
        }

        public ProductDefinition definition { get; private set; }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    /// <summary>
    /// The store connection OnInitialized hands over. The game only keeps it, to know the store
    /// is ready, so it has no members here.
    /// </summary>
    public interface IStoreController
    {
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

    /// <summary>
    /// Unity's own store module; the store behind it is Stores.StandInStore.
    /// </summary>
    public class StandardPurchasingModule : IPurchasingModule
    {
        static StandardPurchasingModule instance;

        StandardPurchasingModule()
        {
        }

        public static StandardPurchasingModule Instance()
        {
            if (instance == null)
            {
                instance = new StandardPurchasingModule();
            }
            return instance;
        }
    }

    public class ConfigurationBuilder
    {
        readonly List<ProductDefinition> products = new List<ProductDefinition>();

        ConfigurationBuilder()
        {
        }

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        internal List<ProductDefinition> Products
        {
            get { return products; }
        }

        /// <summary>
        /// Adds a product; its store-specific id is the one given for this platform's store
        /// (GooglePlay on Android, AppleAppStore on iPhone), else the general id.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            string store = Application.platform == RuntimePlatform.IPhonePlayer ? "AppleAppStore" : "GooglePlay";
            string storeId = storeIDs == null ? id : storeIDs.IdFor(store, id);
            products.RemoveAll(p => p.id == id);
            products.Add(new ProductDefinition(id, storeId));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>
        /// Connects to the store; the listener hears OnInitialized (or OnInitializeFailed with no
        /// products) on a later frame.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Stores.StandInStore.Initialize(listener, builder.Products);
        }
    }
}

namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule
    {
    }
}
