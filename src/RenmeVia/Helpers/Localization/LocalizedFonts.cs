using System;
using System.Linq;
using System.Collections.Generic;
using SmartLocalization;
using UnityEngine;

namespace RenmeVia.Helpers.Localization {

    /// <summary>
    /// Container class for language, Font pairs
    /// </summary>
    [Serializable]
    public class LocalizedFont
    {
        #region Inspector properties

        /// <summary>
        /// <see cref="Font"/> will be used for language set here
        /// </summary>
        public Locale Language;

        /// <summary>
        /// Font to use with <see cref="Language"/>       
        /// </summary>
        public Font Font;

        #endregion
    }

    /// <summary>
    /// Container class for all <see cref="LocalizedFont"/> objects for all languages
    /// </summary>
    [Serializable]
    public class LocalizedFonts
    {
        #region Inspector properties

        /// <summary>
        /// Collection of all <see cref="LocalizedFont"/> objects from the project
        /// </summary>
        [SerializeField]
        private List<LocalizedFont> localizedFonts;

        #endregion

        #region Public methods

        /// <summary>
        /// Returns Unity <see cref="Font"/> or null if none was found for current language. 
        /// </summary>
        /// <returns></returns>
        public Font GetFontFromCurrentLanguage ()
        {
            // An empty or unset list means no override, and the caller falls back to another font.
            if (localizedFonts == null || localizedFonts.Count == 0)
            {
                return null;
            }

            var currentLanguage = LocaleConverter.GetLocaleFromCurrentLanguage();

            // SingleOrDefault throws if two entries share the same Language, so each locale may
            // appear at most once.
            var localizedFont = localizedFonts.SingleOrDefault(lf => lf.Language == currentLanguage);

            if (localizedFont != null)
            {
                return localizedFont.Font;
            }

            return null;
        }
        #endregion
    }
}
