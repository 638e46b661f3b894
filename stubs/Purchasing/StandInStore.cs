// Stand-in for the app store behind Unity IAP (namespace Stores), written for this project; not Unity's or Google's code.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Stores
{
    /// <summary>
    /// The store Unity IAP talks to. It answers unpaid: nothing is bought, and a restore finds
    /// nothing. Every answer comes on a later frame.
    /// </summary>
    public static class StandInStore
    {
        internal static void Initialize(IStoreListener storeListener, List<ProductDefinition> definitions)
        {
            List<Product> products = new List<Product>();
            foreach (ProductDefinition d in definitions)
            {
                products.Add(new Product(d));
            }
            Engine.Later(() =>
            {
                if (products.Count == 0)
                {
                    storeListener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                    return;
                }
                storeListener.OnInitialized(new Controller(products), new Extensions());
            });
        }

        class Controller : IStoreController
        {
            readonly List<Product> products;

            internal Controller(List<Product> products)
            {
                this.products = products;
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
