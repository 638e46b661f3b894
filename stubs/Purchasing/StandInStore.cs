// Stand-in for the app store behind Unity IAP (namespace Stores), written for this project; not Unity's or Google's code.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Stores
{
    /// <summary>
    /// The store Unity IAP talks to. It answers unpaid: a restore finds nothing, and only a
    /// test's CompletePurchase buys something. Every answer comes on a later frame.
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
                products.Add(new Product(d));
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
                controller = new Controller(products);
                storeListener.OnInitialized(controller, new Extensions());
                string[] again = pending.ToArray();
                pending.Clear();
                foreach (string id in again)
                {
                    Product p = controller.WithID(id);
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
            Product product = controller.WithID(productId);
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
            if (listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Pending)
            {
                pending.Add(product.definition.id);
            }
        }

        class Controller : IStoreController
        {
            readonly List<Product> products;

            internal Controller(List<Product> products)
            {
                this.products = products;
            }

            /// <summary>
            /// The product with this (general) id, or null.
            /// </summary>
            internal Product WithID(string id)
            {
                return products.Find(p => p.definition.id == id);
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
