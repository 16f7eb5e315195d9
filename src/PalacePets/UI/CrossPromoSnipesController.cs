/*
 * Shows a small cross-promotion snipe as a persistent popup from Start. Tapping the small snipe
 * opens the large snipe without the popup controller's own overlay, shows this object's overlay
 * image instead, and closes the small snipe. A separate disclaimer popup, reached directly or
 * through the age gate, needs a network connection. Its button gets fresh listeners on each open,
 * which open the store view and close the popup, and closing the popup removes all of them.
 * Because the object persists across scenes, it re-acquires the popup controller and hides its
 * overlay and any open disclaimer on each level load.
 */
using System;
using PalacePets.Audio;
using PalacePets.Management;
using RenmeVia.Helpers;
using RenmeVia.Helpers.Localization;
using RenmeVia.Helpers.UI;
using RenmeVia.Platform;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace PalacePets.UI
{
    /// <summary>
    /// Handles opening and closing CrossPromo interstitials through onClick events.
    /// </summary>
    public class CrossPromoSnipesController : PersistentSingleton<CrossPromoSnipesController>
    {
        public RawImageButton SmallSnipe
        {
            get
            {
                return this.smallSnipe;
            }
            set
            {
                this.smallSnipe = value;
            }
        }

        public RawImageButton LargeSnipe
        {
            get
            {
                return this.largeSnipe;
            }
            set
            {
                this.largeSnipe = value;
            }
        }

        /// <summary>
        /// True while either the large snipe or the disclaimer popup is active in the hierarchy.
        /// </summary>
        public bool IsLargeSnipeOpen
        {
            get
            {
                return this.largeSnipe.gameObject.activeInHierarchy || this.disclaimerPopup.activeInHierarchy;
            }
        }

        /// <summary>
        /// Start sets this to false, so the store-view listener is always added in
        /// OpenDisclaimerPopup.
        /// </summary>
        private bool testInEditor;

        [SerializeField]
        private RawImageButton smallSnipe;

        [SerializeField]
        private RawImageButton largeSnipe;

        [SerializeField]
        private RectTransform smallSnipeCornerPos;

        [SerializeField]
        private RectTransform smallSnipeSidePos;

        [SerializeField]
        private Image overlayImage;

        [SerializeField]
        private GameObject disclaimerPopup;

        [SerializeField]
        private LocalizedString connectionRequiredString;

        [SerializeField]
        private LocalizedString okString;

        [SerializeField]
        private Button disclaimerPopupButton;

        [SerializeField]
        private SnipesAgegate ageGate;

        private PopupController popupController;

        /// <summary>
        /// Optional action run at the start of OpenInterstitialPopup when it has been set.
        /// </summary>
        private Action _customOnClick;

        /// <summary>
        /// Close small interstitial.
        /// </summary>
        public void CloseSmallSnipe()
        {
            // Removes the persistent popup that Start opened for the small snipe.
            this.popupController.ClosePersistentPopup();
        }

        /// <summary>
        /// Open large interstitial
        /// </summary>
        public void OpenInterstitialPopup()
        {
            //execute custom click action
            if (_customOnClick != null)
            {
                _customOnClick();
            }

            // The popup controller is looked up again here because it may not have existed when
            // Start ran.
            LazyLoadPopupController();

            if (this.largeSnipe.RawImage == null)
            {
                this.largeSnipe.RawImage = largeSnipe.GetComponent<UnityEngine.UI.RawImage>();
            }

            // This object's own overlay replaces the popup controller's overlay.
            overlayImage.gameObject.SetActive(true);
            this.popupController.OpenPopupWithoutOverlay(this.largeSnipe.gameObject);
            
            CloseSmallSnipe();
        }

        /// <summary>
        /// Close large interstitial
        /// fires from button click in larger interstitial.
        /// </summary>
        public void CloseInterstitialPopup()
        {
            this.popupController.ClosePopUp();
            // Clears every end-of-click handler on the large snipe so none carry over to the next
            // time it opens.
            this.largeSnipe.OnClickEnd.RemoveAllListeners();
        }

        public void PlayTapSFX()
        {
            if (Singleton<AudioManager>.InstanceExists)
            {
                // Each known scene has its own AudioManager subtype; in any other scene no sound
                // plays.
                switch (SceneManager.LoadedSceneName)
                {
                    case "PetSelect":
                        (Singleton<AudioManager>.Instance as PetSelectAudioManager).PlayAgeGateButton();
                        break;
                    case "Reveal":
                        (Singleton<AudioManager>.Instance as RevealAudioManager).PlayTapSFX();
                        break;
                    case "Gallery":
                        (Singleton<AudioManager>.Instance as GalleryAudioManager).PlayTapSFX();
                        break;
                    case "Splash":
                        (Singleton<AudioManager>.Instance as SplashAudioManager).PlayTapSFX();
                        break;
                }
            }
        }

        public void AgeGateOpenDisclaimerPopup()
        {
            OpenDisclaimerPopup();
            // The disclaimer opens first, then the age gate is hidden.
            ageGate.gameObject.SetActive(false);
        }

        public void OpenAgeGate()
        {
            ageGate.gameObject.SetActive(true);
        }

        public void OnLevelWasLoaded(int level)
        {
            // The overlay from the previous scene is hidden after a scene change.
            LazyLoadPopupController();

            overlayImage.gameObject.SetActive(false);

            if (disclaimerPopup.activeInHierarchy)
            {
                //close disclaimer popup as it would be dangling over from other scene
                CloseDisclaimerPopup();
            }
        }

        public void Start()
        {
            testInEditor = false;

            if (this.largeSnipe.RawImage == null)
            {
                this.largeSnipe.RawImage = this.largeSnipe.GetComponent<RawImage>();
            }

            LazyLoadPopupController();
            // The small snipe is the persistent popup that CloseSmallSnipe later closes.
            this.popupController.OpenPersistentPopup(this.smallSnipe.gameObject);

            // add listener for small interstital
            this.smallSnipe.OnClickEnd.AddListener(
                () =>
                {
                    OpenInterstitialPopup();
                });
        }

        protected override void OnDestroy()
        {
            //clear button listeners
            this.largeSnipe.OnClickEnd.RemoveAllListeners();
            this.smallSnipe.OnClickEnd.RemoveAllListeners();
            base.OnDestroy();
        }

        /// <summary>
        /// Called upon singlton instance,
        /// once the objects exists the popupcontroller can be lazy loaded.
        /// </summary>
        private void LazyLoadPopupController()
        {
            // If no controller exists yet, any earlier reference is kept.
            if (Singleton<PopupController>.InstanceExists)
            {
                this.popupController = Singleton<PopupController>.Instance;
            }
        }

        public void OpenDisclaimerPopup()
        {
            LazyLoadPopupController();

            // Without a connection a system alert is shown, the overlay is hidden, and the
            // disclaimer stays closed.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                Debug.Log("No Internet. Don't show snipe.");
                overlayImage.gameObject.SetActive(false);
                PlatformHelper.ShowSystemAlert(string.Empty, connectionRequiredString.StringValue, okString.StringValue);
                return;
            }

            overlayImage.gameObject.SetActive(true);
            disclaimerPopup.SetActive(true);

            if (!testInEditor)
            {
                // Opens the platform store view when the disclaimer button is pressed.
                disclaimerPopupButton.onClick.AddListener(
                   () =>
                   {
                       PlatformHelper.OpenStoreView(null, null);
                   });
            }

            // Both listeners run on the same button press, so the popup also closes after the
            // store view opens.
            disclaimerPopupButton.onClick.AddListener(
                () =>
                {
                    CloseDisclaimerPopup();
                });
        }

        public void CloseDisclaimerPopup()
        {
            disclaimerPopup.SetActive(false);
            overlayImage.gameObject.SetActive(false);

            // Removing the listeners here prevents them piling up, since each OpenDisclaimerPopup
            // adds new ones.
            disclaimerPopupButton.onClick.RemoveAllListeners();
        }

        public void CloseAgeGate()
        {
            // Closes the large snipe before closing the age gate.
            CloseInterstitialPopup();

            ageGate.Close();
        }
    }
}
