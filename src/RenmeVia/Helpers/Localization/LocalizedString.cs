using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

namespace RenmeVia.Helpers.Localization
{
    /// <summary>
    /// Plain string value for localization key.
    /// Inherits from LocalizedGameAsset which manages the localization and its timing
    /// </summary>
    public class LocalizedString : LocalizedGameAsset
    {
        #region Protected properties

        /// <summary>
        /// Protected member for phrase mapped to a localization key
        /// </summary>
        protected string stringValue;

        #endregion

        #region Public properties

        /// <summary>
        /// Public getter for <see cref="stringValue"/>
        /// </summary>
        public string StringValue
        {
            get
            {
                return stringValue;
            }
            set
            {
                stringValue = value;
            }
        }

        #endregion

        #region Localized Game Asset

        protected override void Start ()
        {
            // call the base last
            base.Start();
        }

        protected override void OnChangeLanguage (LanguageManager languageManager)
        {
            string textValue =  SmartLocalization.LanguageManager.Instance.GetTextValue(LocalizedKey);

            // Missing keys and empty phrases are handled the same way: the value becomes empty
            // rather than keeping the old text.
            if (string.IsNullOrEmpty(textValue))
            {
                string message = string.Format("Localized key does not exist = {0}", localizedKey);
                stringValue = string.Empty;
                Debug.Log(message);
                return;
            }

            stringValue = textValue;
        }

        #endregion
    }
}
