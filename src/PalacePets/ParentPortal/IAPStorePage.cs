/*
 * Builds and runs the pet store screen as a singleton. PopulateContent creates one IAPStoreItem
 * per visible regional item and two texture buffers (normal and selected images) whose slot
 * indices match the items list. The buffers' load and unload events and the ScrollRectSnap
 * selection events route back to the matching tile. Purchases, bundle purchases and restores first
 * pass a connectivity check and show a spinner popup. A successful purchase, or the
 * restore-finished event from the Prime31 IAP plugin, rebuilds the content and starts downloads of
 * newly needed pets. Content is rebuilt when the loaded culture differs from the one recorded on
 * enable, and the time the page stays enabled is reported to analytics on disable.
 */
using SmartLocalization;
using System.Collections.Generic;
using System.Linq;
using PalacePets.IAP;
using PalacePets.Pets;
using PalacePets.Relay;
using RenmeVia.Helpers;
using RenmeVia.Helpers.Loading;
using RenmeVia.Helpers.Localization;
using RenmeVia.Helpers.Systems;
using RenmeVia.Helpers.UI;
using RenmeVia.Platform;
using RenmeVia.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using PalacePets.Management;
using PalacePets.Data;

namespace PalacePets.ParentPortal
{
    public class IAPStorePage : Singleton<IAPStorePage>
    {
        /// <summary>
        /// Unity calls OnEnable before Start. On first enable currentLanguage is still null, so
        /// OnEnable populates the content when a culture is loaded, and Start then records the
        /// culture.
        /// </summary>
        public void Start()
        {
            if (LanguageManager.HasInstance)
            {
                this.currentLanguage = LanguageManager.Instance.CurrentlyLoadedCulture;
            }
        }

        protected override void OnDestroy()
        {
            // Destroys the tiles and releases both buffers along with their event subscriptions
            // before the singleton tears down.
            this.ClearContent();
            base.OnDestroy();
        }

        /// <summary>
        /// Executes a buy action.
        /// </summary>
        /// <param name="itemToBuy"> Item to buy from IAPStore </param>
        public void BuyItem(IAPItem itemToBuy)
        {
            if (this.CheckCanBuy())
            {
                // Logged only after the connectivity check passes, before the manager is called.
                AnalyticsHelper.LogNavigationAction("store_main", itemToBuy.name + "_buy_button", "age_gate");
                Singleton<PopupController>.Instance.OpenPopup(this.spinnerPopup);
                IAPManager manager = Singleton<IAPManager>.Instance;
                if (manager != null)
                {
                    // Remembers the pending item. OnPurchaseComplete clears it only on success.
                    _buyingItem = itemToBuy;
                    manager.BuyItem(itemToBuy, this.OnPurchaseComplete);
                }
            }
        }

        public void RestorePurchases()
        {
            if (this.CheckCanBuy())
            {
                // The billing plugin's restore events close the spinner again.
                Singleton<PopupController>.Instance.OpenPopup(this.spinnerPopup);
                // The null argument means no per-call callback. Completion arrives through the
                // Prime31 restore events subscribed in OnEnable.
                Singleton<IAPManager>.Instance.RestorePurchases(null);
            }
        }

        /// <summary>
        /// Executes a buy bundle action.
        /// </summary>
        public void BuyBundle()
        {
            if (this.CheckCanBuy())
            {
                // The spinner opens before ownership is known. If the regional bundle is already
                // owned, the pet-select scene loads instead of a purchase.
                Singleton<PopupController>.Instance.OpenPopup(this.spinnerPopup);
                IAPManager manager = Singleton<IAPManager>.Instance;
                
                if (manager != null)
                {
                    IAPItem itemToBuy = manager.GetBundleForRegion();
                    if (itemToBuy.Purchased)
                    {
                        if (itemToBuy.petIDs.Length > 0)
                        {
                            Singleton<GameManager>.Instance.SceneData = new MultiplePetSceneData()
                            {
                                TargetPetName = Singleton<PetSuite>.Instance.GetPetByIdentifier(itemToBuy.petIDs[0]).Name
                            };
                        }

                        Singleton<SceneRelay>.Instance.LoadPetSelect();
                    }
                    else
                    {
                        _buyingItem = itemToBuy;                        
                        manager.BuyBundle(this.OnPurchaseComplete);
                    }
                }
            }
        }
        
        public Texture2D GetBufferAtIndex(int index)
        {            
            // Valid indices run from 0 to one less than the number of tiles, since the buffer was
            // built from one image key per tile.
            return buffer[index];
        }

        public Texture2D GetBufferSelectedAtIndex(int index)
        {
            return bufferSelected[index];
        }

        /// <summary>
        /// test for internet connection
        /// </summary>
        /// <returns> true if connected, false if not </returns>
        protected virtual bool CheckCanBuy()
        {
            // Only reachability is checked here; with no network the store-closed popup is shown
            // and nothing is bought.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                Singleton<PopupController>.Instance.OpenPopup(this.storeClosedPopup);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Event called when this object is enabled.
        /// </summary>
        protected virtual void OnEnable()
        {
            // Starts a new timing span. Update adds frame time and OnDisable logs the total.
            _activeTimer = 0;
            // Restore callbacks are wired only while the page is enabled and are removed again in
            // OnDisable.
            Prime31.IAP.restoreTransactionsFinishedEvent += OnRestoreComplete;
            Prime31.IAP.restoreTransactionsFailedEvent += OnRestoreFailed;
            if (currentLanguage != LanguageManager.Instance.CurrentlyLoadedCulture)
            {
                currentLanguage = LanguageManager.Instance.CurrentlyLoadedCulture;

                //re populate content
                ClearContent();
                this.PopulateContent();
            }
        }

        /// <summary>
        /// Event called when this object is disabled.
        /// </summary>
        protected virtual void OnDisable()
        {
            Prime31.IAP.restoreTransactionsFinishedEvent -= OnRestoreComplete;
            Prime31.IAP.restoreTransactionsFailedEvent -= OnRestoreFailed;
            // Clears content when the language has changed; no language is recorded, so OnEnable
            // populates it again
            if(LanguageManager.Instance != null && currentLanguage != LanguageManager.Instance.CurrentlyLoadedCulture)
            {
                currentLanguage = null;
                
                ClearContent();
            }

            // Logs the time accumulated since the last OnEnable.
            AnalyticsHelper.LogTimingAction("store_main", _activeTimer);
        }

        private void Update()
        {
            _activeTimer += Time.deltaTime;
        }

        /// <summary>
        /// Remove all content.
        /// ! Clears and removes GameObject from parentTransform.
        /// </summary>
        private void ClearContent()
        {
            // Destroy takes effect at the end of the frame, so the old tiles may still be present
            // while PopulateContent adds new ones in the same frame.
            foreach (Transform child in this.contentParent)
            {
                GameObject.Destroy(child.gameObject);
            }
            // Also drops every handler on the scroll rect's selection event, including each tile's
            // OnSelectionChanged.
            ClearBuffers();
        }

        /// <summary>
        /// Fills StorePage with items from IAPManager Region
        /// </summary>
        private void PopulateContent(int selectedIndex = -1)
        {
            // A fresh list, so buffer indices restart at 0 and line up with the new tiles.
            this.items = new List<IAPStoreItem>();

            PetSuite suite = Singleton<PetSuite>.Instance;
            IAPManager iapManager = Singleton<IAPManager>.Instance;

            List<string> imageKeys = new List<string>();
            List<string> imageKeysSelected = new List<string>();

            IAPItem fullBundle = iapManager.GetBundleForRegion();
            string purchasedPet = null;
            int petIndex = -1;
            // Scene data from a previous tap on an owned item names the pet to scroll to when the
            // store reopens.
            var data = Singleton<GameManager>.Instance.SceneData as MultiplePetSceneData;
            if (data != null)
            {
                purchasedPet = data.TargetPetName;
            }

            foreach (IAPItem item in iapManager.GetItemsForRegion())
            {
                // Full bundles are shown through fullBundleText instead of a tile, and hidden
                // items are skipped.
                if (!item.fullBundle && !item.hidden)
                {
                    IAPStoreItem newItem = null;

                    // Items with more than one pet use the bundle prefab.
                    if (item.petIDs.Length > 1)
                    {
                        newItem = Instantiate(this.bundleItemPrefab);
                    }
                    else
                    {
                        newItem = Instantiate(this.itemPrefab);
                    }                    

                    newItem.transform.SetParent(this.contentParent);

                    newItem.transform.localScale = Vector3.one;

                    newItem.ItemID = item.storeID;
                    newItem.LocalizationKey = item.localizationKey;
                    newItem.ImageKey = item.imageKey;

                    // Keys are added in the same order as tiles; for example an imageKey of "cat"
                    // gives "store_pet_cat-ipadhd" and "store_pet_cat_selected-ipadhd".
                    imageKeys.Add(string.Format("store_pet_{0}-ipadhd", item.imageKey));
                    imageKeysSelected.Add(string.Format("store_pet_{0}_selected-ipadhd", item.imageKey));

                    newItem.ParentPage = this;

                    // Only single-pet items can match the target pet. petIndex takes the tile's
                    // index before the tile is added, so it equals that tile's position in the
                    // list.
                    if(item.petIDs.Length == 1 && suite!=null)
                    {
                        if(!string.IsNullOrEmpty(purchasedPet))
                        {
                            if (suite.GetPetByName(purchasedPet, true).Identifier == item.petIDs[0])
                            {
                                petIndex = this.items.Count;
                            }
                        }                                                
                    }

                    this.items.Add(newItem);
                    scrollRect.SelectedItemChanged += newItem.OnSelectionChanged;
                }
            }

            if (fullBundle != null)
            {
                if (fullBundle.Purchased)
                {
                    // When the full bundle is owned, its label takes the purchased key; otherwise
                    // the local price is shown if it is known.
                    this.fullBundleText.GetComponent<LocalizedText>().SetKey(purchasedText);
                }
                else if (!string.IsNullOrEmpty(fullBundle.LocalisedPrice))
                {
                    this.fullBundleText.text = fullBundle.LocalisedPrice;
                }
            }

            buffer = new ObjectBufferBase<Texture2D>(imageKeys.ToArray(), 7);
            if(petIndex<0)
            {
                // With no matching pet the last tile is selected; for example with five tiles,
                // petIndex becomes 4.
                petIndex = items.Count-1;
            }
            // Both buffers are centred on the same slot that the scroll rect jumps to, so the
            // visible tile loads first.
            scrollRect.ScrollToIndex(petIndex, true);
            buffer.SetIndex(petIndex);
            bufferSelected = new ObjectBufferBase<Texture2D>(imageKeysSelected.ToArray(), 7);
            bufferSelected.SetIndex(petIndex);
            buffer.OnObjectLoaded += OnLoadItem;
            buffer.OnAboutToUnload += OnUnLoadItem;
            bufferSelected.OnObjectLoaded += OnLoadSelectedItem;
            // After this, each snap change re-centres both buffers on the new selection.
            scrollRect.SelectedItemChanged += SetBufferIndex;
        }

        private void OnPurchaseComplete(IAPItem purchasedItem, bool result, string error)
        {
            // Closes the spinner opened by BuyItem or BuyBundle on both success and failure.
            Singleton<PopupController>.Instance.ClosePopUp();

            if (result)
            {
                // Rebuilding refreshes the owned state and button text of every tile, and
                // DownloadItems then fetches pets the purchase unlocked.
                this.ClearContent();
                this.PopulateContent();
                this.DownloadItems();

                LogPurchase(purchasedItem);
                _buyingItem = null;
            }
            else
            {
                Singleton<PopupController>.Instance.OpenPopup(this.errorPopup);
            }
        }

        /// <summary>
        /// A full-bundle flag takes precedence over pet count; for example a non-bundle item with
        /// three pet IDs is a "pet bundle", and one with a single pet ID is a "single pet".
        /// </summary>
        private string GetItemType(IAPItem item)
        {
            string type = "single pet";

            if (item.fullBundle)
                type = "value bundle";
            else if (item.petIDs.Length > 1)
                type = "pet bundle";

            return type;
        }

        private void LogPurchase(IAPItem item)
        {
            // Falls back to a fixed price string when there is no local price, and to "USD" when
            // the store product is missing.
            var price = !string.IsNullOrEmpty(item.LocalisedPrice) ? item.LocalisedPrice : "$1,000.89R";
            var currency = item.Product != null ? item.Product.currencyCode : "USD";

            AnalyticsHelper.LogPaymentAction(
                null,
                currency,
                RenmeVia.Platform.PlatformHelper.Locale,
                price,
                item.storeID,
                GetItemType(item),
                "durable",
                "petstore");
        }

        private void OnRestoreComplete()
        {
            // Closes the spinner opened in RestorePurchases, then rebuilds and downloads as after
            // a purchase.
            Singleton<PopupController>.Instance.ClosePopUp();

            this.ClearContent();
            this.PopulateContent();
            this.DownloadItems();

            AnalyticsHelper.LogGameAction("petstore", "restore_purchases");
        }

        private void OnRestoreFailed(string error)
        {
            Debug.LogErrorFormat("Failed to restore purchases: {0}", error);

            Singleton<PopupController>.Instance.ClosePopUp();
            Singleton<PopupController>.Instance.OpenPopup(this.errorPopup);
        }

        private void DownloadItems()
        {
            if (Singleton<DownloadManager>.InstanceExists && Singleton<PetSuite>.InstanceExists)
            {
                // Asks only for pets flagged as needing a download. Nothing happens unless both
                // the download manager and the pet suite exist.
                Singleton<DownloadManager>.Instance.DownloadPets(Singleton<PetSuite>.Instance.Pets.Where(t => t.NeedsToBeDownloaded).Select(t => t.Identifier), null);
            }
        }

        /// <summary>
        /// Buffer slot indices equal positions in the items list; the buffer callbacks below rely
        /// on this.
        /// </summary>
        private void OnLoadItem(int index)
        {
            IAPManager manager = Singleton<IAPManager>.Instance;
            this.items[index].OnLoaded(index);
        }

        private void OnLoadSelectedItem(int index)
        {
            IAPManager manager = Singleton<IAPManager>.Instance;
            this.items[index].OnLoadedSelected(index);
        }

        private void OnUnLoadItem(int index)
        {
            IAPManager manager = Singleton<IAPManager>.Instance;
            this.items[index].OnUnLoaded();
        }

        /// <summary>
        /// Keeps the normal and selected buffers centred on the same index.
        /// </summary>
        private void SetBufferIndex(int index)
        {
            buffer.SetIndex(index);
            bufferSelected.SetIndex(index);
        }

        /// <summary>
        /// Each buffer is cleared and unhooked only if it was created, so this also works before
        /// the first PopulateContent.
        /// </summary>
        private void ClearBuffers()
        {
            if(buffer!=null)
            {
                buffer.Clear();
                buffer.OnObjectLoaded -= OnLoadItem;
                buffer.OnAboutToUnload -= OnUnLoadItem;
            }
            if(bufferSelected!=null)
            {
                bufferSelected.Clear();
                bufferSelected.OnObjectLoaded -= OnLoadSelectedItem;
            }
            scrollRect.ClearSelectedItemChanged();
        }

        [SerializeField]
        protected GameObject spinnerPopup;

        [SerializeField]
        protected GameObject storeClosedPopup;

        [SerializeField]
        protected GameObject errorPopup;

        [SerializeField]
        protected IAPStoreItem itemPrefab;

        [SerializeField]
        protected IAPStoreItem bundleItemPrefab;

        [SerializeField]
        private Text fullBundleText;

        [SerializeField]
        protected Transform contentParent;

        /// <summary>
        /// The same localization key that IAPStoreItem uses for owned items.
        /// </summary>
        private string purchasedText = "play_button_text";
        [SerializeField]
        private ScrollRectSnap scrollRect;

        private ObjectBufferBase<Texture2D> buffer;

        private ObjectBufferBase<Texture2D> bufferSelected;

        private List<IAPStoreItem> items;
        
        /// <summary>
        /// Culture the content was built for. It is set to null in OnDisable after a language
        /// change, so the next OnEnable rebuilds.
        /// </summary>
        private SmartCultureInfo currentLanguage;
        private float _activeTimer;
        private IAP.IAPItem _buyingItem;
    }
}
