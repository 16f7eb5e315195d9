using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

namespace RenmeVia.Helpers.Localization
{
    /// <summary>
    ///     Base class for language specific string, It doesn't do lookup it just sets  the
    ///     property: StringValue. Is used as a base class for LocalizedText which does Unity UI updates.
    /// </summary>
    public class LocalizedStringUI : LocalizedString
    {
        #region Inspector properties

        /// <summary>
        /// Set the fonts to Localized font container if you want to
        /// override the Fonts in LocalizedFontManager
        /// </summary>
        [SerializeField]
        private LocalizedFonts overloadedLocalizedFonts;


        #endregion

        #region Protected properties

        /// <summary>
        /// Original font - we do font gets in Unity class LocalizedText because that class is aware of Text Component
        /// and thus knows how to manipulate with it.
        /// </summary>
        protected Font originalFont;

        #endregion

        #region Unity methods

        /// <summary>
        /// Get the original font for this UI Text/Image Component
        /// </summary>
        protected override void Start ()
        {
            // Runs after base.Start, so a lookup at start happens before SetOriginalFont here.
            // Subclasses set the original font again in OnChangeLanguage.
            base.Start();
            SetOriginalFont();
        }

        /// <summary>
        /// Get the currently selected font from <see cref="LocalizedFontManager"/> and change the font used for text.
        /// It's possible to overload the fonts in this specific instance of the GameObject where we added our localization
        /// Font manager must use <see cref="LocalizedFonts"/> class to get the currently used font
        /// </summary>
        protected override void OnChangeLanguage (LanguageManager languageManager)
        {
            base.OnChangeLanguage(languageManager);
            // Must come before any ChangeFont, so that the font first seen on the component is
            // kept as the fallback.
            SetOriginalFont();

            // Font order: this object's override first, then the manager, then the original font.
            if(overloadedLocalizedFonts == null)
            {
                // create empty font and ignore from now on
                overloadedLocalizedFonts = new LocalizedFonts();
            }

            //get the font on this game object - this is possible if we want to overload the static fonts
            Font fontForLanguage = overloadedLocalizedFonts.GetFontFromCurrentLanguage();
            if (fontForLanguage != null)
            {
                ChangeFont(fontForLanguage);
                return;
            }

            // The fallback to the original font also undoes fonts from a previous language that
            // the new one does not define.
            if (LocalizedFontManager.InstanceExists)
            {
                fontForLanguage =
                    LocalizedFontManager.Instance.GetFontFromCurrentLanguage();
                if (fontForLanguage != null)
                {
                    ChangeFont(fontForLanguage);
                    return;
                }
            }

            if (originalFont != null)
            {
                ChangeFont(originalFont);
            }
        }
        #endregion

        #region Protected methods

        /// <summary>
        ///     Change the text font with the one found in localized font manager for current language
        /// </summary>
        protected virtual void ChangeFont (Font fontForLanguage)
        {
        }

        #endregion

        /// <summary>
        /// Sets the original font.
        /// </summary>
        protected virtual void SetOriginalFont ()
        {
        }
    }
}
