using UnityEngine.Events;
using System.Collections;
using Prime31;
using System.Collections.Generic;
using System.IO;
using System;
using UnityEngine;
using System.Security.Cryptography;
using RenmeVia.Helpers.Systems;
using PalacePets.Pets;
using LitJson;
using System.Linq;
using RenmeVia.Helpers.Serialization;
using PalacePets.Legacy;
using UnityEngine.SceneManagement;
using RenmeVia.Helpers;
using RenmeVia.Helpers.Localization;

namespace PalacePets.IAP
{
    /// <summary>
    /// IAP manager.
    /// Manages the purchase of IAP items.
    /// 
    /// Note that the setup here relies on the use of a build configuration asset
    /// which can be used to add polymorphic behaviour to the code based on the 
    /// build configuration options (e.g. Apple or Google Play)
    /// </summary>
    
    public class IAPManager : PersistentSingleton<IAPManager>
    {
        /// <summary>
        /// Gets the name of the file memory cache.
        /// </summary>
        /// <value>The name of the cache file.</value>
        const string purchaseFile = "purchases.dat";
        /// <summary>
        /// The upgrade key for PlayerPrefs data.
        /// </summary>
        const string upgradeKey = "PETSLEGACYUPGRADED";
        /// <summary>
        /// The purchase database.
        /// </summary>
        [SerializeField]
        protected IAPItem[] allIAPItems;
        /// <summary>
        /// The purchased pets list.
        /// </summary>
        List<string> purchasedPets;
        /// <summary>
        /// The on purchase callback.
        /// </summary>
        Action<IAPItem, bool, string> buyCallback;
        /// <summary>
        /// The current item being purchased.
        /// </summary>
        IAPItem buyingItem;
        public IAPItem BuyingItem { get { return buyingItem; } }
        /// <summary>
        /// Gets the item for the current region.
        /// </summary>
        public IAPItem GetBundleForRegion()
        {
            var locale = LocaleConverter.GetLocaleFromCurrentLanguage();
            var suite = PetSuite.Instance;
            if (locale == Locale.Unknown)
            {
                Debug.LogWarning("Unknown Locale - returning no IAP items");
                return null;
            }
            int maxNoOfPets = 0;
            IAPItem primaryItem = null;
            for (int i = 0; i < allIAPItems.Length; i++)
            {
                var item = allIAPItems[i];
                bool allPetsAvailable = true;
                for (int j = 0; j < item.petIDs.Length; j++)
                {
                    var petID = item.petIDs[j];
                    var model = suite.GetPetByIdentifier(petID);
                    if (!model.IsAvailableInLocale(locale))
                    {
                        allPetsAvailable = false;
                        break;
                    }
                }
                if (allPetsAvailable && item.fullBundle && item.petIDs.Length > maxNoOfPets)
                {
                    primaryItem = item;
                    maxNoOfPets = item.petIDs.Length;
                }
            }
            return primaryItem;
        }


        /// <summary>
        /// Gets a list of IAP items available to the current region.
        /// </summary>
        public IEnumerable<IAPItem> GetItemsForRegion()
        {
            var locale = LocaleConverter.GetLocaleFromCurrentLanguage();
            var suite = PetSuite.Instance;
            if (locale == Locale.Unknown)
            {
                Debug.LogWarning("Unknown Locale - returning empty IAP list");
                yield break;
            }
            for (int i = 0; i < allIAPItems.Length; i++)
            {
                var item = allIAPItems[i];
                bool allPetsAvailable = true;
                for (int j = 0; j < item.petIDs.Length; j++)
                {
                    var petID = item.petIDs[j];
                    var model = suite.GetPetByIdentifier(petID);
                    if (!model.IsAvailableInLocale(locale))
                    {
                        allPetsAvailable = false;
                        break;
                    }
                }
                if (allPetsAvailable)
                {
                    yield return item;
                }
            }
        }


        protected override void Awake()
        {
            base.Awake();
            JSONManager.Initialize();
            LoadPurchases();
            UpgradeLegacyPurchases();
            if (BuildConfig.InstanceExists)
            {
                var config = BuildConfig.Instance;
                // Update the store IDs of the purchase items
                for (int i = 0; i < allIAPItems.Length; i++)
                {
                    IAPItem item = allIAPItems[i];
                    var productID = config.ProductIDs.FirstOrDefault(t => t.name == item.name);
                    if (productID != null)
                    {
                        item.storeID = productID.id;
                    }
                    else
                    {
                        Debug.LogErrorFormat("Could not find IAP item {0} in build configuration", item.name);
                    }
                }
                var skus = allIAPItems.Select(t => t.storeID).ToArray();
                if (skus.Length > 0)
                {
                    // Obtain product data
                    Prime31.IAP.requestProductData(null, skus, OnProductDataReceived);
                }
            }
        }
        protected virtual void OnEnable()
        {
            Prime31.IAP.restoreTransactionsFinishedEvent += OnRestoreComplete;
        }
        protected virtual void OnDisable()
        {
            Prime31.IAP.restoreTransactionsFinishedEvent -= OnRestoreComplete;
        }
        /// <summary>
        /// Gets the item with the given name.
        /// </summary>
        /// <returns>The item.</returns>
        /// <param name="name">Name.</param>
        public IAPItem GetItem(string name)
        {
            for(int i = 0; i < allIAPItems.Length; i++)
            {
                IAPItem item = allIAPItems[i];
                if(item.name == name)
                {
                    return item;
                }
            }
            return null;
        }
        /// <summary>
        /// Gets the name of the item
        /// with which the given store identifier corresponds.
        /// </summary>
        /// <returns>The item by identifier.</returns>
        /// <param name="id">Identifier.</param>
        public IAPItem GetItemByIdentifier(string id)
        {
            for (int i = 0; i < allIAPItems.Length; i++)
            {
                IAPItem item = allIAPItems[i];
                if (item.storeID == id)
                {
                    return item;
                }
            }
            return null;
        }
        /// <summary>
        /// Buy the IAP item of the given name.
        /// Note that if the item cannot be found, an error is logged
        /// to the console, but the callback is not called (this could
        /// potentially lock the application).
        /// </summary>
        /// <param name="name">Purchase name.</param>
        /// <param name="callback">Callback to call when the purchase has been attempted.</param>
        public virtual void BuyItem(string name, Action<IAPItem, bool, string> callback)
        {
            IAPItem item = GetItem(name);
            if (item != null)
            {
                BuyItem(item, callback);
            }
            else
            {
                Debug.LogErrorFormat("Couldn't find item with name {0}", name);
            }
        }
        /// <summary>
        /// Buy the specified item.
        /// </summary>
        /// <param name="item">Purchase.</param>
        /// <param name="callback">Callback to call when the purchase has been attempted.</param>
        public virtual void BuyItem(IAPItem item, Action<IAPItem, bool, string> callback)
        {
            if (buyingItem != null)
            {
                Debug.LogError("We tried to buy an item while another purchase was being processed.");
                return;
            }
            if (item != null)
            {
                buyCallback = callback;
                buyingItem = item;
                Prime31.IAP.purchaseNonconsumableProduct(item.storeID, OnItemPurchased);
            }
            else
            {
                throw new ArgumentNullException("item");
            }
        }
        /// <summary>
        /// Buys the bundle of items for the current region.
        /// </summary>
        /// <param name="callback">Callback.</param>
        public virtual void BuyBundle(Action<IAPItem, bool, string> callback)
        {
            BuyItem(GetBundleForRegion(), callback);
        }
        /// <summary>
        /// Restores purchases.
        /// </summary>
        /// <param name="callback">Callback.</param>
        public virtual void RestorePurchases(Action<IAPItem, bool, string> callback)
        {
            if (buyingItem != null)
            {
                Debug.LogError("We tried to buy an item while another purchase was being processed.");
                return;
            }
            buyCallback = callback;
            buyingItem = null;
            Prime31.IAP.restoreCompletedTransactions(OnItemRestored);
        }
        /// <summary>
        /// Callback to handle product data being retrieved.
        /// </summary>
        /// <param name="products">Products.</param>
        protected virtual void OnProductDataReceived(List<IAPProduct> products)
        {
            if (products == null)
            {
                return;
            }
            // Set the product for each item
            foreach (var product in products)
            {
                IAPItem item = GetItemByIdentifier(product.productId);
                if(item != null)
                {
                    item.Product = product;
                    item.LocalisedPrice = string.IsNullOrEmpty(product.localizedPrice) ? product.price : product.localizedPrice;
                }
            }
            // The call to restoreCompletedTransactions
            // on Android doesn't automatically resolve
            // duplicates in the same way the iOS version
            // does. Therefore, checking the purchase history
            // will return multiple entries (which is a bit silly)
            // So, let's do this on Android:
            var cachedBuyCallback = buyCallback;
            buyCallback = null;
            // Re-matching Android purchases to products
            // An alternative solution would be to reformat
            // the source code on Plugins/Prime31/Android/Pro/IAP/IAPAndroid.java
            // https://prime31.atlassian.net/browse/ISIOS-587
            foreach (var item in Prime31.IAP.androidPurchasedItems)
            {
                if (item.purchaseState == GooglePurchase.GooglePurchaseState.Purchased)
                {
                    var itemFromSku = GetItemByIdentifier(item.productId);
                    if (itemFromSku != null)
                    {
                        PurchaseItem(itemFromSku);
                    }
                }
            }
            buyCallback = cachedBuyCallback;
            SavePurchases();
        }
        /// <summary>
        /// Callback to handle an IAP item successfully retrieved from storage.
        /// </summary>
        /// <param name="itemID">Item identifier.</param>
        protected virtual void OnItemRestored(string itemID)
        {
            var item = GetItemByIdentifier(itemID);
            if (item != null)
            {
                PurchaseItem(item);
            }
        }
        /// <summary>
        /// Callback for when restore of completed transactions has completed.
        /// </summary>
        private void OnRestoreComplete()
        {
            SavePurchases();
        }
        /// <summary>
        /// Callback to handle a purchase attempt being completed.
        /// </summary>
        /// <param name="success">If set to <c>true</c> success.</param>
        /// <param name="error">Error.</param>
        protected virtual void OnItemPurchased(bool success, string error)
        {
            if (!success)
            {
                if(buyCallback != null)
                {
                    buyCallback(buyingItem, success, error);
                }
            }
            else
            {
                PurchaseItem(buyingItem);
                SavePurchases();
            }
            buyingItem = null;
        }
        /// <summary>
        /// Callback to update a purchase upon success.
        /// </summary>
        /// <param name="item">Item.</param>
        protected virtual void PurchaseItem(IAPItem item)
        {
            var petSuite = PetSuite.Instance;
            for (int i = 0; i < item.petIDs.Length; i++)
            {
                string petID = item.petIDs[i];
                if (!purchasedPets.Contains(petID))
                {
                    purchasedPets.Add(petID);
                    PetModel pet = petSuite.GetPetByIdentifier(petID);
                    pet.UnlockPet();
                }
            }
            if (buyCallback != null)
            {
                buyCallback(item, true, string.Empty);
            }
        }
        /// <summary>
        /// Save the purchase database to the file system.
        /// </summary>
        protected virtual void SavePurchases()
        {
            var data = JsonMapper.ToJson(purchasedPets);
            var cachePaths = Path.Combine(RenmeVia.Platform.PlatformHelper.PersistentDataPath(),
                             purchaseFile);
            using (FileStream fs = new FileStream(cachePaths, FileMode.Create))
            {
                using (var sKey = new RijndaelManaged())
                {
                    sKey.Key = GetKey();
                    sKey.GenerateIV();
                    var encr = sKey.CreateEncryptor();
                    var bw = new BinaryWriter(fs);
                    bw.Write((byte)sKey.IV.Length);
                    bw.Write(sKey.IV);

                    using (CryptoStream encStream = new CryptoStream(fs, encr, CryptoStreamMode.Write))
                    {
                        using (var b = new StreamWriter(encStream))
                        {
                            b.Write(data);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Loads the purchase database from the file system.
        /// </summary>
        protected virtual void LoadPurchases()
        {
            var cachePaths = Path.Combine(RenmeVia.Platform.PlatformHelper.PersistentDataPath(),
                             purchaseFile);
            if (File.Exists(cachePaths))
            {
                try
                {
                    using (FileStream fs = new FileStream(cachePaths, FileMode.Open))
                    {
                        var br = new BinaryReader(fs);
                        byte ivB = br.ReadByte();
                        byte[] iv = br.ReadBytes(ivB);
                        using (var sKey = new RijndaelManaged())
                        {
                            sKey.Key = GetKey();
                            sKey.IV = iv;
                            var dec = sKey.CreateDecryptor();

                            using (CryptoStream encStream = new CryptoStream(fs, dec, CryptoStreamMode.Read))
                            {
                                using (var b = new StreamReader(encStream))
                                {
                                    purchasedPets = JsonMapper.ToObject<List<string>>(b.ReadToEnd());
                                }
                            }
                        }
                        br.Close();
                    }
                    var petSuite = PetSuite.Instance;
                    foreach (var petID in purchasedPets)
                    {
                        var pet = petSuite.GetPetByIdentifier(petID);
                        pet.UnlockPet();
                    }

                }
                catch
                {
                    Debug.LogError("Failed to decrypt purchase file.");
                    purchasedPets = new List<string>();
                }
            }
            else
            {
                purchasedPets = new List<string>();
            }
        }
        /// <summary>
        /// Upgrades any purchases that may have been processed
        /// by the LegacyIAPManager to the new IAPManager.
        /// </summary>
        protected virtual void UpgradeLegacyPurchases()
        {
            if (PlayerPrefs.GetInt(upgradeKey, 0) != 1)
            {
                var suite = PetSuite.Instance;
                for (int i = 0; i < suite.Pets.Count; i++)
                {
                    var pet = suite.Pets[i];
                    if (LegacyIAPManager.IsIAPPurchased(pet.Identifier))
                    {
                        if (!purchasedPets.Contains(pet.Identifier))
                        {
                            purchasedPets.Add(pet.Identifier);
                            pet.UnlockPet();
                        }
                    }
                }
                PlayerPrefs.SetInt(upgradeKey, 1);
            }
        }
        /// <summary>
        /// Gets the encryption key.
        /// </summary>
        /// <returns>The key.</returns>
        static byte[] GetKey()
        {
            System.Text.Encoding ascii = System.Text.Encoding.ASCII;
            byte[] secretKey = ascii.GetBytes(BuildConfig.Instance.DMOKey + "KEY_SALT_PLACEHOLDER");
            using (var md5 = new MD5CryptoServiceProvider())
            {
                return md5.ComputeHash(secretKey);
            }
        }
    }
}
