using SmartLocalization;
using UnityEngine;

namespace RenmeVia.Helpers.Localization
{
    /// <summary>
    /// Language loader - extension to LanguageManager
    /// </summary>
    public class LanguageLoader  {

	    public LanguageLoader()
        {
        }

        /// <summary>
        /// Always returns an empty string.
        /// </summary>
        public static string GetLanguage()
        {
            return string.Empty;
        }
    }
}
