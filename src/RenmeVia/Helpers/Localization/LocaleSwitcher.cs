using SmartLocalization;
using UnityEngine;

namespace RenmeVia.Helpers.Localization
{
/// <summary>
/// Message script to handle the messages for locale switches
/// </summary>
public class LocaleSwitcher : MonoBehaviour {

	public LocaleSwitcher()
	{
	}

    #region Public Methods and Properties

    /// <summary>
    /// The pref key is written as a literal and must stay equal to
    /// LanguageDetector.LANGUAGE_PLAYER_PREFS_KEY.
    /// </summary>
    public void ChangeLanguage( string lang )
    {
        // Change the language.
        LanguageManager.Instance.ChangeLanguage( lang );

        // Save new language.
        PlayerPrefs.SetString( "selectedLanguage", lang );

        // Save the PlayerPrefs.
        PlayerPrefs.Save();
            
    }

    #endregion
}
}
