/*
 * Stand-in for the Prime31 billing plugin (IAP, IAPProduct, GooglePurchase): product data comes
 * from the stand-in's catalogue, <data>/Settings/BillingCatalogue.txt ("sku<TAB>title<TAB>price"
 * lines); every purchase answers unpaid and restore finds nothing. Answers arrive on the next frame.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Prime31
{
    public class IAPProduct
    {
        public string productId;
        public string title;
        public string price;
        public string localizedPrice;
        public string description;
        public string currencySymbol;
        public string currencyCode;

        public override string ToString() { return productId + " " + title + " " + price; }
    }

    public class GooglePurchase
    {
        public enum GooglePurchaseState { Purchased, Canceled, Refunded }

        public string productId;
        public string orderId;
        public GooglePurchaseState purchaseState;
    }

    public static class IAP
    {
        /// <summary>What the store answers a purchase of the given product: unpaid unless a test
        /// says otherwise.</summary>
        internal static Func<string, bool> s_Pays = productId => false;

        /// <summary>Raised once a restore has handed back every purchase it found.</summary>
        public static event Action restoreTransactionsFinishedEvent;

        /// <summary>Raised when a restore cannot reach the store.</summary>
        public static event Action<string> restoreTransactionsFailedEvent;

        public static List<GooglePurchase> androidPurchasedItems { get; } = new List<GooglePurchase>();

        public static void init(string androidPublicKey) { EngineHost.Print("billing", "initialized"); }

        private static List<IAPProduct> Catalogue()
        {
            string file = Path.Combine(Application.dataPath, "Settings", "BillingCatalogue.txt");
            if (!File.Exists(file)) return new List<IAPProduct>();
            // Each product gets the catalogue price as its localized price, the currency fixed at
            // USD and "$", and no description, whereas the real plugin fills these from the
            // store's listing.
            return File.ReadAllLines(file).Select(l => l.Split('\t')).Where(p => p.Length >= 3)
                .Select(p => new IAPProduct { productId = p[0], title = p[1], price = p[2], localizedPrice = p[2], currencyCode = "USD", currencySymbol = "$" })
                .ToList();
        }

        /// <summary>
        /// The iOS identifiers are ignored here and only the Android SKUs are matched, whereas the
        /// real plugin looks up the iOS identifiers when running on iOS.
        /// </summary>
        public static void requestProductData(string[] iosProductIdentifiers, string[] androidSkus, Action<List<IAPProduct>> completionHandler)
        {
            List<IAPProduct> found = Catalogue().Where(p => androidSkus != null && androidSkus.Contains(p.productId)).ToList();
            EngineHost.Later(() => completionHandler?.Invoke(found));
        }

        public static void purchaseNonconsumableProduct(string productId, Action<bool, string> completionHandler)
        {
            EngineHost.Print("billing", "purchase " + productId);
            bool paid = s_Pays(productId);
            if (paid) androidPurchasedItems.Add(new GooglePurchase { productId = productId, purchaseState = GooglePurchase.GooglePurchaseState.Purchased });
            EngineHost.Later(() => completionHandler?.Invoke(paid, paid ? null : "The purchase was not paid"));
        }

        public static void purchaseConsumableProduct(string productId, Action<bool, string> completionHandler)
        {
            purchaseNonconsumableProduct(productId, completionHandler);
        }

        public static void restoreCompletedTransactions(Action<string> completionHandler)
        {
            EngineHost.Print("billing", "restore");
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                EngineHost.Later(() => restoreTransactionsFailedEvent?.Invoke("The store could not be reached"));
                return;
            }
            foreach (GooglePurchase p in androidPurchasedItems.ToArray())
            {
                EngineHost.Later(() => completionHandler?.Invoke(p.productId));
            }
            EngineHost.Later(() => restoreTransactionsFinishedEvent?.Invoke());
        }
    }
}
