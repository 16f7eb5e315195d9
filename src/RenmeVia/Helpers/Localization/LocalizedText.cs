using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

namespace RenmeVia.Helpers.Localization
{
    /// <summary>
    /// Inherits the LocalizedString ctor/dtor and adds <see cref="Text"/> field.
    /// </summary>
    [RequireComponent(typeof(Text))]
    public class LocalizedText : LocalizedStringUI
    {

        #region Inspector properties
        /// <summary>
        /// <code>true</code> for resizing the height of text to match target language (i.e. Japanese/Russian text)
        /// <see cref="Text.preferredHeight"/>
        /// </summary>
        [SerializeField]
        private bool resizeTextOnLanguageChange;
        #endregion 

        #region Private properties

        /// <summary>
        /// UnityEngine.UI.Text object that will hold our localized string
        /// </summary>
        private Text textObject;

        #endregion

        #region Public properties

        /// <summary>
        /// Public getter for Text (UI,Unity) object of this class
        /// </summary>
        public Text TextObject
        {
            get
            {
                return textObject;
            }
            set
            {
                textObject = value;
            }
        }

        #endregion

        #region Public methods

        public void LazyLoadTextObject ()
        {
            if (textObject != null)
            {
                return;
            }

            textObject = GetComponent<Text>();
            
        }
        #endregion

        #region Localized Game Asset

        protected override void Start ()
        {
            // The Text has to be present before base.Start, which may already write text and
            // fonts.
            LazyLoadTextObject();
            //remember to call base at the end of it's methods
            base.Start();

        }

        protected override void OnChangeLanguage (LanguageManager languageManager)
        {
            // call base to get the language manager string value
            base.OnChangeLanguage(languageManager);

            LazyLoadTextObject();

            // set the UI Text to the value received from the language manager
            textObject.text = stringValue;

            // Keeps the current width and sets the height to the text's preferred height, so
            // longer translations do not clip.
            if (resizeTextOnLanguageChange)
            {
                // resize the text height based on returned string value on localized key
                textObject.rectTransform.sizeDelta = new Vector2(textObject.rectTransform.rect.width,
                    textObject.preferredHeight);
            }
        }

        #endregion

        #region LocalizedStringUI

        /// <summary>
        ///  Changes the fonts for current language
        /// </summary>
        protected override void ChangeFont (Font fontForLanguage)
        {
            LazyLoadTextObject();
            textObject.font = fontForLanguage;
            
        }

        protected override void SetOriginalFont ()
        {
            LazyLoadTextObject();
            // Recorded only once, so a font set later by localization is never taken as the
            // original.
            if (originalFont == null)
            {
                originalFont = textObject.font;
            }
        }

        #endregion

    }
}
