using SmartLocalization;
using RenmeVia.Helpers;
using RenmeVia.Helpers.Localization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace RenmeVia.Helpers.Localization
{
    /// <summary>
    /// Font manager that handles Fonts from Language and Scene. Should be used for UI Text/Image components that have
    /// <see cref="LocalizedStringUI" /> base class. 
    /// </summary>
    public class LocalizedFontManager : PersistentSingleton<LocalizedFontManager>
    {
        [SerializeField]
        private LocalizedFonts localizedFonts;

        #region Public methods

        /// <summary>
        /// Get the font for the currently used language
        /// </summary>
        /// <returns>UnityEngine.Font or null if no font exists for the current language</returns>
        public Font GetFontFromCurrentLanguage ()
        {
            // Throws if the serialized localizedFonts field was never set in the inspector.
            return localizedFonts.GetFontFromCurrentLanguage();
        }

        #endregion

    }
}
