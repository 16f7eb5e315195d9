using PalacePets.Management;
using PalacePets.Pets;
using System.Collections.Generic;
using RenmeVia.Helpers;
using RenmeVia.Helpers.Loading;
using RenmeVia.UI;
using UnityEngine;

namespace PalacePets.Pets
{
    /// <summary>
    /// This object is the base for all scenes that need to display and scroll between multiple pets. Sub-class as needed
    /// </summary>
    /// <seealso cref="RenmeVia.Helpers.Singleton{PalacePets.Pets.MultiplePetController}" />
    public class MultiplePetController : Singleton<MultiplePetController>
    {
        #region FIELDS

        /// This object contains the horizontal using scrolling for the menu
        [SerializeField]
        protected ScrollRectSnap scrollSnap;

        /// The index of the currently selected pet
        protected int currentPetIndex;

        /// All identifiers for all Pets we need to show
        protected List<string> petIdentifiers;

        protected List<string> petNames;

        protected List<GameObject> petPanels;

        protected ObjectBufferBase<GameObject> buffer;

        protected bool hasLoadedInitialPet;

        [SerializeField]
        protected string lockedFolder = "locked";
        [SerializeField]
        protected string unlockedFolder = "unlocked";
        [SerializeField]
        protected string lockedSuffix = "_select_l";
        [SerializeField]
        protected string unlockedSuffix = "_select_u";

        /// <summary>
        /// The number of pets the buffer keeps loaded around the current index.
        /// </summary>
        [SerializeField]
        protected int bufferWidth = 3;

        [SerializeField]
        protected string defaultTargetPetName = "Pumpkin";
        #endregion

        #region PROPERTIES

        public int CurrentPetIndex
        {
            get
            {
                return currentPetIndex;
            }
            set
            {
                currentPetIndex = value;
            }
        }

        public List<string> PetIdentifiers
        {
            get
            {
                return petIdentifiers;
            }
            set
            {
                petIdentifiers = value;
            }
        }

        public List<string> PetNames
        {
            get
            {
                return petNames;
            }
            set
            {
                petNames = value;
            }
        }

        public string DefaultTargetPetName
        {
            get { return defaultTargetPetName; }
        }

        public bool HasLoadedInitialPet
        {
            get { return hasLoadedInitialPet; }
        }

        #endregion

        #region METHODS

        /// <summary>
        /// Adds the new pet panel.
        /// </summary>
        /// <param name="petPanel">Pet panel.</param>
        public void AddPetPanel(GameObject petPanel)
        {
            if (petPanels == null)
            {
                petPanels = new List<GameObject>();
            }
            petPanels.Add(petPanel);
        }

        /// <summary>
        /// Clears the pet buffer.
        /// </summary>
        public void ClearBuffer()
        {
            if (buffer != null)
            {
                buffer.Clear();
            }
        }

        /// <summary>
        /// Sets up a buffer of pets.
        /// </summary>
        public void SetupBuffer()
        {
            string[] paths = new string[PetIdentifiers.Count];
            for(int i = 0; i < PetIdentifiers.Count; ++i)
            {
                PetModel pet = PetSuite.Instance.GetPetByIdentifier(PetIdentifiers[i]);
                // The lock state is read once here; unlocking a pet later does not change its path
                // until the buffer is rebuilt.
                bool unlocked = pet.IsUnlocked;
                string folder = unlocked ? unlockedFolder : lockedFolder;
                string suffix = unlocked ? unlockedSuffix : lockedSuffix;
                // For example, an unlocked pet "pu" with the defaults gives
                // "unlocked/pu_select_u".
                paths[i] = string.Format("{0}/{1}{2}", folder, PetIdentifiers[i], suffix);
            }

            buffer = new ObjectBufferBase<GameObject>(paths, bufferWidth);
            // Handlers are attached before SetIndex so the first loads it starts raise
            // OnObjectLoaded.
            SetupBufferEvents();
            buffer.SetIndex(currentPetIndex);
        }

        protected virtual void SetupBufferEvents()
        {
        }

        /// <summary>
        /// Opens a popup
        /// </summary>
        /// <param name="popupObject">Popup object.</param>
        public virtual void OpenPopup(GameObject popupObject)
        {
        }

        /// <summary>
        /// Closes the pop up.
        /// </summary>
        public virtual void ClosePopUp()
        {
        }
        #endregion

        #region STATIC
        #endregion

        #region UNITY_METHODS
        #endregion

        #region COLLISIONS
        #endregion
    }
}
