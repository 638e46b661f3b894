// Stand-in for the app store behind Unity IAP (namespace Stores), written for this project; not Unity's or Google's code.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Stores
{
    /// <summary>
    /// The store Unity IAP talks to. It answers unpaid: a purchase the game starts fails as
    /// cancelled, a restore finds nothing. Only a test's CompletePurchase buys something.
    /// Every answer comes on a later frame.
    /// </summary>
    public static class StandInStore
    {
        static IStoreListener listener;
        static Controller controller;
        // Purchases whose ProcessPurchase answered Pending; delivered again at the next Initialize.
        static readonly List<string> pending = new List<string>();

        internal static void Initialize(IStoreListener storeListener, List<ProductDefinition> definitions)
        {
            List<Product> products = new List<Product>();
            foreach (ProductDefinition d in definitions)
            {
                products.Add(new Product(d, true));
            }
            Engine.Later(() =>
            {
                listener = storeListener;
                controller = null;
                if (products.Count == 0)
                {
                    storeListener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                    return;
                }
                controller = new Controller(new ProductCollection(products));
                storeListener.OnInitialized(controller, new Extensions());
                string[] again = pending.ToArray();
                pending.Clear();
                foreach (string id in again)
                {
                    Product p = controller.products.WithID(id);
                    if (p != null)
                    {
                        Deliver(p);
                    }
                }
            });
        }

        /// <summary>
        /// For tests only: the person pays for this product in the store. On a later frame the
        /// listener's ProcessPurchase runs for it. The store must have initialized (OnInitialized
        /// heard) and know the product.
        /// </summary>
        public static void CompletePurchase(string productId)
        {
            if (controller == null)
            {
                throw new InvalidOperationException("StandInStore.CompletePurchase: the store has not initialized");
            }
            Product product = controller.products.WithID(productId);
            if (product == null)
            {
                throw new ArgumentException("StandInStore.CompletePurchase: no product '" + productId + "'");
            }
            Controller current = controller;
            Engine.Later(() =>
            {
                if (controller == current)
                {
                    Deliver(product);
                }
            });
        }

        static void Deliver(Product product)
        {
            product.hasReceipt = true;
            if (listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Pending)
            {
                pending.Add(product.definition.id);
            }
        }

        class Controller : IStoreController
        {
            readonly ProductCollection productCollection;
            bool purchasing;

            internal Controller(ProductCollection products)
            {
                productCollection = products;
            }

            public ProductCollection products
            {
                get { return productCollection; }
            }

            public void InitiatePurchase(string productId)
            {
                Product product = productCollection.WithID(productId);
                if (product == null)
                {
                    // Unknown to the store: reported with a product that cannot be bought.
                    product = new Product(new ProductDefinition(productId, productId, ProductType.Consumable), false);
                }
                InitiatePurchase(product);
            }

            public void InitiatePurchase(Product product)
            {
                PurchaseFailureReason reason;
                if (product == null || !product.availableToPurchase)
                {
                    reason = PurchaseFailureReason.ProductUnavailable;
                }
                else if (purchasing)
                {
                    reason = PurchaseFailureReason.ExistingPurchasePending;
                }
                else
                {
                    // The store's payment sheet opens; the person closes it without paying.
                    purchasing = true;
                    reason = PurchaseFailureReason.UserCancelled;
                }
                bool started = reason == PurchaseFailureReason.UserCancelled;
                Engine.Later(() =>
                {
                    if (started)
                    {
                        purchasing = false;
                    }
                    listener.OnPurchaseFailed(product, reason);
                });
            }
        }

        class Extensions : IExtensionProvider, IAppleExtensions
        {
            public T GetExtension<T>() where T : IStoreExtension
            {
                return this is T ? (T)(object)this : default(T);
            }

            // Nothing was bought before, so nothing comes back to ProcessPurchase.
            public void RestoreTransactions(Action<bool> callback)
            {
                Engine.Later(() =>
                {
                    if (callback != null)
                    {
                        callback(true);
                    }
                });
            }
        }
    }
}
