using PalacePets.Data;
using PalacePets.Loading;
using PalacePets.Management;
using PalacePets.Pets;
using PalacePets.Relay;
using PalacePets.UI;
using System;
using System.Linq;
using RenmeVia.Helpers;
using RenmeVia.Helpers.Loading;
using RenmeVia.Helpers.Systems;
using RenmeVia.Helpers.UI;
using RenmeVia.Platform;
using RenmeVia.UI;
using UnityEngine;
using UnityEngine.EventSystems;

namespace PalacePets.PetSelect
{
    /// <summary>
    /// Collection of control methods for the pet selection scene
    /// </summary>
    public class PetSelectController : MultiplePetController
    {
        #region FIELDS

        [SerializeField]
        private Transform demoPetPosition;

        [SerializeField]
        private Transform demoPetParent;

        [SerializeField]
        private GameObject ageGateWindow;

        [SerializeField]
        private GameObject lockedPetWindow;

        [SerializeField]
        private GameObject popUpMask;

        private GameObject currentPage;

        [SerializeField]
        private float petScalingFactor = 1.1f;

        [SerializeField]
        private Vector3 petOffset = Vector3.zero;

        #endregion

        #region PROPERTIES

        public Transform DemoPetPosition { get { return demoPetPosition; } }

        public Transform DemoPetParent { get { return demoPetParent; } }

        #endregion

        #region METHODS

        /// <summary>
        /// Gets the pet object from the selected page in the scroll snap based on the index.
        /// </summary>
        /// <param name="index">Index of the page.</param>
        /// <returns>The pet instance at the page at the given index.</returns>
        public Pet GetPetFromPanelIndex(int index)
        {
            // Out-of-range indices return null instead of throwing, so callers such as the cross
            // fader can pass -1 or a page past the end while scrolling.
            if(index < 0 || index >= petPanels.Count)
            {
                Debug.LogWarningFormat("Trying to access panel {0} - No such panel exists", index);
                return null;
            }

            Pet pet = petPanels[index].GetComponentInChildren<Pet>();

            // A panel whose pet is still loading in the buffer has no Pet child yet, so null here
            // is expected while pages stream in.
            if(pet == null)
            {
                Debug.LogWarningFormat("No pet at panel {0}", index);
            }

            return pet;
        }
        
        /// <summary>
        /// Opens the age gate.
        /// </summary>
        public void OpenAgeGate()
        {
            AnalyticsHelper.LogNavigationAction("pet_selection_page", "parent_button", "age_gate");
            OpenPopup(ageGateWindow);
        }

        /// <summary>
        /// Opens the locked pet window.
        /// </summary>
        public void OpenLockedPetWindow()
        {
            OpenPopup(lockedPetWindow);
        }
        /// <summary>
        /// Opens the locked pet window.
        /// </summary>
        public void OpenLockedPetDialogForPet(Pet pet)
        {
            // Taps that arrive during a swipe are ignored so a drag across a pet never opens a
            // window.
            if(scrollSnap.IsDragging) { return; }

            AnalyticsHelper.LogNavigationAction(pet.Model.Name + "_selection", pet.Model.Name + "_locked", "store");

            OpenLockedPetWindow();
            // Chimeless audio plays so the locked-pet window does not get the chime that goes with
            // a real selection.
            pet.PlayChimelessAudio();
        }

        /// <summary>
        /// Opens the age gate for pet.
        /// </summary>
        public void OpenAgeGateForPet(Pet pet)
        {
            if (scrollSnap.IsDragging) { return; }

            OpenAgeGate();
        }

        /// <summary>
        /// Selects the current pet.
        /// </summary>
        public void SelectCurrentPet(Pet pet)
        {
            if(scrollSnap.IsDragging) { return; }

            AnalyticsHelper.LogNavigationAction(pet.Model.Name + "_selection", pet.Model.Name + "_select", pet.Model.Name);

            // A pet that still needs downloading is fetched instead of loaded; the scene only
            // moves on after a later tap, once the download has finished.
            if (pet.Model.NeedsToBeDownloaded)
            {
                if (Singleton<DownloadManager>.InstanceExists)
                {
                    Singleton<DownloadManager>.Instance.DownloadPet(pet.PetCode, delegate (bool success) {
                        // The callback can run after the scene has changed, so the pet is checked
                        // against Unity's destroyed-object null before its cloud is cleared.
                        if(success && pet != null)
                        {
                            pet.ClearCloud();
                        }
                    });
                }
                else
                {
                    Debug.LogError("No download manager in this scene.");
                }
            }
            else
            {
                // The scene loads only once the pet's audio has finished.
                pet.PlayAudio(LoadPetScene);
                // Input is turned off at once so a second tap during the audio cannot start a
                // second selection or scene load.
                EventSystem.current.enabled = false;
            }
        }

        /// <summary>
        /// Opens a popup
        /// </summary>
        /// <param name="popupObject">Popup object.</param>
        public override void OpenPopup(GameObject popupObject)
        {
            Singleton<PopupController>.Instance.OpenPopup(popupObject);
            // The small cross-promo snipe is closed so it never shows on top of a popup.
            if (Singleton<CrossPromoSnipesController>.InstanceExists) {  Singleton<CrossPromoSnipesController>.Instance.CloseSmallSnipe(); }
        }

        /// <summary>
        /// Closes the pop up.
        /// </summary>
        public override void ClosePopUp()
        {
            Singleton<PopupController>.Instance.ClosePopUp();
        }
        #endregion

        #region STATIC
        #endregion

        #region UNITY_METHODS

        private void LoadPetScene()
        {
            // This reads currentPetIndex, which OnSwipedTo keeps up to date from the first swipe.
            PetModel pet = PetSuite.Instance.GetPetByIndex(currentPetIndex);
            GameManager.Instance.CurrentPet = pet;
            GameManager.Instance.SceneData = new MultiplePetSceneData { TargetPetName = pet.Name };

            if (PetBundleManager.InstanceExists && Singleton<TransitionManager>.InstanceExists)
            {
                // The bundle load is queued on the transition before the scene change, so the
                // story scene starts with the pet's assets loading.
                ILoadTask loadBundleTask = PetBundleManager.Instance.GetLoadBundleTask(GameManager.Instance.CurrentPet.Identifier);
                Singleton<TransitionManager>.Instance.QueueTask(loadBundleTask);
            }
            else
            {
                Debug.LogError("No pet bundle manager or transition manager");
            }
            // The buffer is cleared before the story loads so pet prefabs held by this scene can
            // be released.
            ClearBuffer();
            SceneRelay.Instance.LoadStory();
        }

        protected override void SetupBufferEvents()
        {
            buffer.OnObjectLoaded += OnPetLoaded;
            buffer.OnAboutToUnload += OnPetDestroy;
        }

        private void OnPetLoaded(int index)
        {
            // The flag stays false until the buffer has loaded the current pet; until then swipes
            // change only the current index.
            if(!hasLoadedInitialPet)
            {
                hasLoadedInitialPet = (index == currentPetIndex);
            }

            // A failed load leaves an empty panel; the flag above is still set so the scene does
            // not stall on it.
            if(buffer[index] == null)
            {
                Debug.LogError("FATAL: Unable to load Pet index: " + index);
                return;
            }

            GameObject instance = Instantiate(buffer[index]);
            instance.transform.SetParent(petPanels[index].transform);
            // Buffered prefabs are scaled and offset the same way on every panel so all pets line
            // up with the demo position.
            instance.transform.localScale = Vector3.one * petScalingFactor;
            instance.transform.localPosition = petOffset;
            ScrollFadingElement pSFE = instance.GetComponentInChildren<ScrollFadingElement>();
            if(pSFE != null)
            {
                pSFE.Initialize(scrollSnap, index);
            }
        }

        private void OnPetDestroy(int index)
        {
            // The current pet is never destroyed, so it stays on screen while the buffer moves on.
            // A panel whose pet failed to load has nothing to destroy.
            Pet pet = petPanels[index].GetComponentInChildren<Pet>();
            if(index != currentPetIndex && pet != null)
            {
                Destroy(pet.gameObject);
            }
        }

        private void OnSwipedTo(int newIndex)
        {
            LogPetViewAction(newIndex);
            // The buffer recentres on the new page, which may load neighbours and unload pets that
            // drop out of its width.
            buffer.SetIndex(newIndex);
            currentPetIndex = newIndex;
            if(hasLoadedInitialPet)
            {
                PetModel pet = PetSuite.Instance.GetPetByIndex(currentPetIndex);
                GameManager.Instance.CurrentPet = pet;
                GameManager.Instance.SceneData = new MultiplePetSceneData { TargetPetName = pet.Name };
            }
        }

        private void Start()
        {
            LogPetViewAction(currentPetIndex);
            PetModel pet = PetSuite.Instance.GetPetByIndex(currentPetIndex);
            scrollSnap.SelectedItemChanged += OnSwipedTo;
            if (Singleton<PopupController>.InstanceExists)
            {
                // The mask is handed to the shared popup controller because it lives in this
                // scene, not with the controller.
                Singleton<PopupController>.Instance.PopUpMask = popUpMask;
            }
        }

        protected override void OnDestroy()
        {
            if (Singleton<PopupController>.InstanceExists)
            {
                // Open popups are closed before the scene goes so none are left behind by the
                // shared popup controller.
                Singleton<PopupController>.Instance.ClosePopUp();
                Singleton<PopupController>.Instance.ClosePersistentPopup();
            }
            base.OnDestroy();
            scrollSnap.SelectedItemChanged -= OnSwipedTo;
        }

        private void LogPetViewAction(int index)
        {
            // The name comes from the suite, so a panel whose pet is still loading is logged too.
            PetModel pet = PetSuite.Instance.GetPetByIndex(index);
            AnalyticsHelper.LogPageViewAction(pet.Name + "_selection");
        }

        #endregion
    }
}
