using System;
using System.Collections.Generic;
using SmartLocalization;
using UnityEngine;

namespace RenmeVia.Helpers.Localization
{
	/// <summary>
	/// Converts from smart localization string to my enum for locales
	/// </summary>
	public static class LocaleConverter {

		public static Locale GetLocaleFromCurrentLanguage (string currentLanguage = null)
		{
			if (string.IsNullOrEmpty(currentLanguage) )
			{
				// With no argument the currently loaded culture is used. This needs a loaded
				// culture, or it throws.
				currentLanguage = LanguageManager.Instance.CurrentlyLoadedCulture.languageCode.ToLowerInvariant();			
			}

			// A bare "en" is treated as US English.
			if (currentLanguage == "en")
			{
				return Locale.EnglishUS;
			}

			// The order must match the Locale enum after Unknown: index 0 here is enum value 1.
			// For example, "ru" has index 3 and gives (Locale)4.
			List<string> allCodes = new List<string>()
			{
				"nl", "en-gb", "en-us", "ru", "it", "ja", "de", "es", "fr"
			};

			// get index and add 1 for getting the corresponding Locale index
			int index = allCodes.IndexOf(currentLanguage);
			if (index == -1)
			{
				// Codes are compared exactly, so "en-GB" with capitals only matches when the
				// caller lowercases it first.
				Debug.Log(string.Format("Could not get locale from current language code: {0}", currentLanguage));
				return Locale.Unknown;
			}
			return (Locale) (index + 1);
        }
    }
}
