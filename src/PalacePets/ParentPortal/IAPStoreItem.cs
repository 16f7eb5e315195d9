/*
 * Runs one store tile: it reads the tile's item from IAPManager in Start to choose between a
 * localized purchasedText key and the store's local price, and routes a tap either to the
 * pet-select scene (owned items) or to the parent IAPStorePage's BuyItem. IAPStorePage sets
 * ItemID, LocalizationKey, ImageKey and ParentPage right after instantiating the tile, and then
 * drives its textures through OnLoaded, OnLoadedSelected and OnUnLoaded as its texture buffers
 * load and unload. The extra child objects in gameObjectsToDisableOffScreen stay hidden until the
 * selected texture arrives. A loading spinner shows only while the tile is horizontally on screen
 * and has no normal texture.
 */
using PalacePets.Data;
using PalacePets.IAP;
using PalacePets.Management;
using PalacePets.Pets;
using PalacePets.Relay;
using RenmeVia.Helpers;
using RenmeVia.Helpers.Localization;
using RenmeVia.Helpers.UI;
using UnityEngine;
using UnityEngine.UI;

namespace PalacePets.ParentPortal
{
    using System.Linq;

    public class IAPStoreItem : MonoBehaviour
    {
        /// <summary>
        /// Store identifier used to look up the IAPItem in Start and OnClick. The page assigns it
        /// straight after Instantiate, which is before Unity calls Start on the new tile.
        /// </summary>
        public string ItemID { get; set; }

        public string LocalizationKey { get; set; }

        public string ImageKey { get; set; }

        public IAPStorePage ParentPage { get; set; }

        /// <summary>
        /// Exposes the serialized title text; Start sets its key from LocalizationKey.
        /// </summary>
        public LocalizedText TextComponent
        {
            get
            {
                return this.textComponent;
            }
            set
            {
                this.textComponent = value;
            }
        }

        [SerializeField]
        protected RawImageButton image;

        [SerializeField]
        protected LocalizedText textComponent;

        [SerializeField]
        protected LocalizedText buttonTextComponent;

        [SerializeField]
        protected LayoutElement layoutElement;
        
        [SerializeField]
        private GameObject loadingSpinner;

        /// <summary>
        /// Objects hidden in Start and OnUnLoaded and shown again only once OnLoadedSelected has
        /// run for this tile.
        /// </summary>
        [SerializeField]
        private GameObject[] gameObjectsToDisableOffScreen;
        
        /// <summary>
        /// Localization key shown on the button once the item is owned. IAPStorePage uses the same
        /// key for the full-bundle text.
        /// </summary>
        [SerializeField]
        protected string purchasedText = "play_button_text";
        private RectTransform rectTransform;
        /// <summary>
        /// Set at the end of the first Update, so the spinner check in Update runs only from the
        /// second Update on.
        /// </summary>
        private bool hasWaitedAFrame;
        /// <summary>
        /// Makes the spinner check in Update run just once over the tile's lifetime.
        /// </summary>
        private bool hasCheckedForSpinner;

        /// <summary>
        /// Event called when script has finished start.
        /// </summary>
        public void Start()
        {
            IAPManager manager = Singleton<IAPManager>.Instance;
            // Without a manager or a matching item, the button text is left as set in the prefab.
            if (manager != null)
            {
                IAPItem item = manager.GetItemByIdentifier(this.ItemID);
                if (item != null)
                {
                    // Owned items show the purchasedText key. Unowned items with a known price
                    // show that price, and an empty price leaves the button text untouched.
                    if (item.Purchased)
                    {
                        this.buttonTextComponent.enabled = true;
                        this.buttonTextComponent.SetKey(this.purchasedText);
                    }
                    else if (!string.IsNullOrEmpty(item.LocalisedPrice))
                    {
                        // The text object is loaded first so it can be written to. The
                        // LocalizedText component is switched off before the raw price string is
                        // written to it directly.
                        this.buttonTextComponent.LazyLoadTextObject();
                        this.buttonTextComponent.enabled = false;
                        this.buttonTextComponent.TextObject.text = item.LocalisedPrice;
                    }
                }
            }

            this.textComponent.SetKey(LocalizationKey);
            // Cached for OnScreen, which fetches it again if it is still null.
            this.rectTransform = this.image.GetComponent<RectTransform>();

            // Extra decorations stay hidden until the selected texture has loaded.
            foreach (GameObject gO in gameObjectsToDisableOffScreen)
                SetGameObjectActive(gO, false);

        }

        public void OnClick()
        {
            IAPManager manager = Singleton<IAPManager>.Instance;
            if (manager != null && this.ParentPage != null)
            {
                IAPItem itemToBuy = manager.GetItemByIdentifier(ItemID);
                // An ItemID that matches no item (the catalogue not loaded yet) does nothing.
                if (itemToBuy == null)
                {
                    return;
                }
                if (itemToBuy.Purchased)
                {
                    // The first pet of an owned item becomes the target pet for the pet-select
                    // scene. An item with no pets loads the scene without new scene data.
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
                    // Unowned items go through the page, which checks connectivity and shows the
                    // spinner before buying.
                    this.ParentPage.BuyItem(itemToBuy);
                }
            }
        }

        public void OnLoaded(int index)
        {
            IAPManager manager = Singleton<IAPManager>.Instance;
            // The index is the buffer slot, which matches this tile's position in the page's items
            // list because both are filled in the same loop.
            Texture2D tex = Singleton<IAPStorePage>.Instance.GetBufferAtIndex(index);

            if (tex != null)
            {
                this.image.NormalTexture = tex;
            
                //this originally was to make the object native size on start,
                //Is now native when loaded so image is not white space when loading
                if (this.image.NativeOnStart)
                {
                    UnityEngine.UI.RawImage iamgeNativeSize =
                        this.image.gameObject.GetComponent<UnityEngine.UI.RawImage>();
                    iamgeNativeSize.SetNativeSize();
                }
            }
        }

        public void OnLoadedSelected(int index)
        {
            // The spinner is switched on and back off within this call, so after it returns the
            // spinner is off.
            loadingSpinner.SetActive(true);
            Texture2D tex = Singleton<IAPStorePage>.Instance.GetBufferSelectedAtIndex(index);

            if (tex != null)
            {
                this.image.PressedTexture = tex;
            }

            // Turns the image back on after OnUnLoaded switched it off.
            this.image.SetRawImageEnabled(true);
            loadingSpinner.SetActive(false);
            foreach (GameObject gO in gameObjectsToDisableOffScreen)
                SetGameObjectActive(gO, true);

        }

        /// <summary>
        /// Called just before the page's buffer drops this tile's texture. Clearing both textures
        /// and hiding the image keeps freed textures from being drawn.
        /// </summary>
        public void OnUnLoaded()
        {
            this.image.NormalTexture = null;
            this.image.PressedTexture = null;
            this.image.SetRawImageEnabled(false);

            foreach (GameObject gO in gameObjectsToDisableOffScreen)
                SetGameObjectActive(gO, false);

        }

        public void OnSelectionChanged(int index)
        {
            // A selection change only adds a spinner; the spinner is removed in OnLoadedSelected.
            if(!loadingSpinner.activeSelf && image.NormalTexture==null)
            {
                if(OnScreen())
                {
                    loadingSpinner.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Tests only the horizontal extent of the image's world corners against 0 and
        /// Screen.width. For example, corners spanning x -50 to -10 give maxX -10 &lt; 0, so the
        /// result is false; on a 1024-wide screen, corners spanning 1030 to 1200 give minX &gt;
        /// 1024, also false.
        /// </summary>
        private bool OnScreen()
        {
            Vector3[] v = new Vector3[4];

            if(rectTransform==null)
            {
                rectTransform = image.GetComponent<RectTransform>();
            }

            if(rectTransform==null)
            {
                return false;
            }

            rectTransform.GetWorldCorners(v);

            float maxX = Mathf.Max(new float[] { v[0].x, v[1].x, v[2].x, v[3].x });
            float minX = Mathf.Min(new float[] { v[0].x, v[1].x, v[2].x, v[3].x });

            bool isOffScreen = maxX < 0 || minX > Screen.width;

            return !isOffScreen;
        }

        // Sets game object activity - Need to do this to avoid errors if setting the activity of an item to
        // true that is already true, or setting the activity to false that is already set to false.
        private void SetGameObjectActive(GameObject gO, bool active)
        {
            if(gO.activeSelf != active)
                gO.SetActive(active);
        }

        /// <summary>
        /// The first Update only sets hasWaitedAFrame. On the next Update the spinner is shown if
        /// the tile is on screen and still has no texture, and then the check is closed for good.
        /// </summary>
        private void Update()
        {
            if(hasWaitedAFrame && !hasCheckedForSpinner)
            {
                if(OnScreen() && image.NormalTexture==null)
                {
                    loadingSpinner.SetActive(true);
                }
                hasCheckedForSpinner = true;
            }

            hasWaitedAFrame = true;
        }
    }
}
