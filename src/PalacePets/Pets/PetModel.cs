using PalacePets.Loading;
using PalacePets.Story;
using SmartLocalization;
using System.Collections.Generic;
using System.IO;
using RenmeVia.Helpers.Localization;
using RenmeVia.Platform;
using UnityEngine;

namespace PalacePets.Pets
{
    /// <summary>
    /// Contains the various properties of the Pets.
    /// </summary>
    [System.Serializable]
    public class PetModel
    {
        #region FIELDS_CONSTANTS

        // All properties that are shared across platforms
        private const string nameKey = "_full_name";
        /// <summary>
        /// Page keys are built as identifier + "_pg" + number, e.g. "pu_pg3".
        /// </summary>
        private const string pageKey = "_pg";

        #endregion

        #region FIELDS
        // The name of this PetModel (Used as an ID)
        [SerializeField]
        private string name;

        // The Ampersand identifier of this PetModel
        [SerializeField]
        private string identifier;

        // Whether this PetModel is locked or not. This needs to be set when the PetSuite is loaded.
        [SerializeField]
        private bool isUnlocked;

        /// Whether or not This PetModel needs to be bundled with the project rather than downloaded?
        [SerializeField]
        private bool isLocallyBundled;

        /// The languages this pet is not shown in
        [SerializeField]
        private List<Locale> excludeLanguages;

        // Whether the pet story uses on-the-fly font sizes or not
        [SerializeField]
        private bool useFontSizes;

        // The on-the-fly font sizes to use for all Story text elements.
        [SerializeField]
        private int[] fontSizes;

        /// The list of rects for our story text. Since Story texts vary, so will their size.
        [SerializeField]
        private Rect[] storyPageTextPositions;

        // Should this story use custom offsets for the story drop capitals?
        [SerializeField]
        private bool useDropCapitalOffset;

        /// The offset for the drop capitals. Not all pets have them, but other things might.
        [SerializeField]
        private Vector2 dropCapitalOffset;

        [SerializeField]
        private StoryTextSettings[] storyTextModifications;

        // The number of story pages to load for this pet
        [SerializeField]
        private int numberOfStoryPages = 3;

        // The colour of this pet
        [SerializeField]
        private Color color = new Color(1f, 1f, 1f, 1f);

        [SerializeField]
        private Color galleryColor = new Color(1f, 1f, 1f, 1f);
        #endregion

        #region PROPERTIES
        /// <summary>
        /// The story text specific modifications.
        /// </summary>
        public StoryTextSettings[] StoryTextModifications
        {
            get { return storyTextModifications; }
        }
        /// <summary>
        /// Gets the number of pages of the story
        /// </summary>
        /// <value>
        /// The number of story pages.
        /// </value>
        public int NumberOfStoryPages
        {
            get { return numberOfStoryPages; }
        }
        /// <summary>
        /// Gets a pet's name
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name
        {
            get { return name; }
        }
        /// <summary>
        /// Gets a pet's name in the user's language
        /// </summary>
        /// <value>
        /// The name in localized format
        /// </value>
        public string TranslatedName
        {
            get
            {
                return GetLocalizedProperty(nameKey);
            }
        }
        /// <summary>
        /// Gets the pet's identifier
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        public string Identifier
        {
            get
            {
                // A blank or whitespace-only identifier falls back to the first two letters of the
                // name.
                if(string.IsNullOrEmpty(identifier.Replace(" ", string.Empty)))
                {
                    return GetIdentifierFromName();
                }
                return identifier; 
            }
        }
        /// <summary>
        /// Gets the color.
        /// </summary>
        /// <value>
        /// The color.
        /// </value>
        public Color Color
        {
            get { return color; }
        }

        public Color GalleryColor
        {
            get { return galleryColor; }
        }

        public List<Locale> ExcludeLanguages
        {
            get
            {
                return excludeLanguages;
            }
        }

        public Rect[] StoryPageTextPositions
        {
            get { return storyPageTextPositions; }
        }
        public bool UseFontSizes
        {
            get { return useFontSizes; }
        }

        public int[] FontSizes
        {
            get { return fontSizes; }
        }

        /// <summary>
        /// Is this pet unlocked in this version of DDC2?
        /// </summary>
        public bool IsUnlocked{get{return isUnlocked;}}
        /// <summary>
        /// Is this pet bundled with the project rather than downloaded?
        /// </summary>
        public bool IsLocallyBundled { get { return isLocallyBundled; } }

        public bool UseDropCapitalOffset
        {
            get { return useDropCapitalOffset; }
        }

        public Vector2 DropCapitalOffset
        {
            get { return dropCapitalOffset; }
        }

        // Returns the identifier as AMPS will see it
        public string AMPSId
        {
            get { return Identifier; }
        }

        public bool IsAvailable
        {
            // A pet that is locked is never available; an unlocked one is available if it ships
            // with the app or needs no download.
            get { return IsUnlocked && (IsLocallyBundled || !NeedsToBeDownloaded); }
        }

        public bool NeedsToBeDownloaded
        {
            get
            {
                // A file named after the identifier in the persistent data path counts as already
                // present.
                string localPath = string.Format("{0}/{1}", PlatformHelper.PersistentDataPath(true), Identifier);
                bool bundledInStreaming = File.Exists(localPath);
                if (bundledInStreaming) { return false; }

                string remotePath = Cytera.AMPS.AMPSHelper.GetAsset(Identifier, true, false);
                // Locked and bundled pets never count as needing a download, even with no remote
                // asset.
                return (remotePath == null && !IsLocallyBundled && IsUnlocked);
            }
        }
        #endregion

        #region METHODS
        /// <summary>
        /// Unlocks the pet.
        /// </summary>
        public void UnlockPet()
        {
            isUnlocked = true;
        }
        /// <summary>
        /// Determines whether we can show this pet in a given localised language.
        /// </summary>
        /// <param name="locale"></param>
        /// <returns></returns>
        public bool IsAvailableInLocale(Locale locale)
        {
            // A pet is shown in every language that is not in its exclude list.
            return (excludeLanguages.Count == 0 || !excludeLanguages.Contains(locale));  
        }
        /// <summary>
        /// Gets the page key with the pet identifier injected.
        /// </summary>
        /// <returns>The page key with identifier.</returns>
        /// <param name="pageNumber">Page number.</param>
        public string GetPageKeyWithIdentifier(int pageNumber)
        {
            return string.Format("{0}{1}", Identifier, GetPageKey(pageNumber));
        }
        /// <summary>
        /// Gets the translated key for the given page number in this pet's story.
        /// </summary>
        /// <param name="pageNumber"></param>
        /// <returns></returns>
        public string GetTranslatedPage(int pageNumber)
        {
            return GetLocalizedProperty(GetPageKey(pageNumber));
        }
        /// <summary>
        /// Gets the page key.
        /// </summary>
        /// <returns>The page's key.</returns>
        /// <param name="pageNumber">The page number.</param>
        private string GetPageKey(int pageNumber)
        {
            return string.Format("{0}{1}", pageKey, pageNumber);
        }
        /// <summary>
        /// Gets the identifier from the Pet name if not defined.
        /// </summary>
        /// <returns>The identifier from name.</returns>
        private string GetIdentifierFromName()
        {
            // The spaces are dropped from a copy; Name itself stays as it is.
            string name = this.name.Replace(" ", string.Empty);
            if(string.IsNullOrEmpty(name) || name.Length < 2)
            {
                Debug.LogWarning("<color=red>Pet's name is not set (properly). Cannot deduce pet identifier.</color>");
                return "ERROR_NO_NAME";
            }
            // For example, "Pumpkin" gives "pu".
            return name.ToLowerInvariant().Substring(0, 2);
        }

        private string GetLocalizedProperty(string key)
        {
            if(LanguageManager.Instance == null)
            {
                Debug.LogWarning("<color=red>Missing SmartLocalization LanguageManager Instance</color>");
            }
            // Keys are the identifier followed by a suffix, e.g. "pu_full_name"; the null warning
            // above does not return, so a missing manager still throws here.
            return LanguageManager.Instance.GetTextValue(string.Format("{0}{1}", Identifier, key));
        }
        #endregion
    }
}
