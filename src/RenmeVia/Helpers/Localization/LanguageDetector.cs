using System.Collections.Generic;
using SmartLocalization;
using UnityEngine;

namespace RenmeVia.Helpers.Localization
{
    /// <summary>
    /// Used to detect the current language from the device settings
    /// </summary>
    public class LanguageDetector : PersistentSingleton<LanguageDetector> {

        #region Constants

        public const string LANGUAGE_PLAYER_PREFS_KEY = "selectedLanguage";

        public const string SYSTEM_LANGUAGE_PLAYER_PREFS_KEY = "systemLanguage";

        #endregion

        #region Inspector properties

        /// <summary>
        /// The left object of this pair is the lowercase name of language that Unity will return, and the right object
        /// is its locale equivalent
        /// </summary>
        private Dictionary<string, string> languageLocaleCode;

        #endregion

        #region Private properties

        /// <summary>
        /// Stores the language that was detected by DetectDeviceLanguage
        /// If no language was yet detected it gets a value of empty string
        /// </summary>
        private string detectedLanguage = string.Empty;

        /// <summary>
        /// Unknown language was detected in previous <see cref="DetectDeviceLanguage()"/> call.
        /// Used when <see cref="DetectDeviceLanguage()"/>
        /// </summary>
        private bool detectedUnknownLanguage;

        /// <summary>
        /// Device language was detected in previous <see cref="DetectDeviceLanguage()"/> call.
        /// Used when <see cref="DetectDeviceLanguage()"/>
        /// </summary>
        private bool detectedInPrefs;

        #endregion

        #region Public properties

        /// <summary>
        /// The key this controller writes into playerprefs for storing language
        /// </summary>
        public string PrefKey { get { return LANGUAGE_PLAYER_PREFS_KEY; } }

        public string SystemPrefKey { get { return SYSTEM_LANGUAGE_PLAYER_PREFS_KEY; } }

        #endregion

        #region Unity methods

        protected override void Awake ()
        {
            base.Awake();
            LazySetupDictionary();
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Convenience method
        /// </summary>
        /// <returns></returns>
        public string DetectDeviceLanguage ()
        {
            bool unknown, prefs;
            return DetectDeviceLanguage(out unknown, out prefs);
        }

        /// <summary>
        /// Detect the device language. If the system language changed or no language was saved yet, the system
        /// language is returned, otherwise the language saved in PlayerPrefs
        /// </summary>
        /// <param name="unknownLanguageCode">Unknown language code was returned from Unity language detect</param>
        /// <param name="isInPrefs">
        /// The language returned was used from PlayerPrefs (if saved there from previous games).
        /// <see cref="unknownLanguageCode"/> is not relevant if this is true
        /// </param>
        /// <returns>System language or language that User has chosen when previously setting up the game</returns>
        public string DetectDeviceLanguage (out bool unknownLanguageCode, out bool isInPrefs)
        {
            unknownLanguageCode = false;
            isInPrefs = false;
            // language was already detected, do not go further and just return already detected language.
            // this is not so obvious, but we need all the language detections to change language just once
            // and that's accomplished this way
            if (!string.IsNullOrEmpty(detectedLanguage))
            {
                unknownLanguageCode = detectedUnknownLanguage;
                isInPrefs = detectedInPrefs;
                return detectedLanguage;
            }

            //detect the system language
            string language = GetSystemLanguage(out unknownLanguageCode);
            bool useSystemLanguage = UseSystemLanguage(language);

            if (useSystemLanguage)
            {
                PlayerPrefs.SetString(SYSTEM_LANGUAGE_PLAYER_PREFS_KEY, language);

                detectedLanguage = language;

                return language;
            }

            isInPrefs = true;
            detectedInPrefs = true;

            // return then language stored in playerprefs
            string retLanguage = PlayerPrefs.GetString(LANGUAGE_PLAYER_PREFS_KEY);

            detectedLanguage = retLanguage;

            return retLanguage;
        }

        /// <summary>
        /// Return code for language string.
        /// E.g. "English" returns "en"
        /// </summary>
        /// <param name="languageString"></param>
        /// <returns></returns>
        public string GetCodeFromLanguageString(string languageString)
        {
            LazySetupDictionary();

            languageString = languageString.ToLowerInvariant();

            if (languageLocaleCode.ContainsKey(languageString))
            {
                return languageLocaleCode[languageString];
            }
            else
            {
                Debug.LogWarningFormat("Could not find locale for {0}. Returning ERROR instead.", languageString);
                return "ERROR";
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Check whether system language should be used
        /// </summary>
        /// <param name="detectedSystemLanguage"></param>
        /// <returns></returns>
        private bool UseSystemLanguage (string detectedSystemLanguage)
        {
            // language was not set
            return (!PlayerPrefs.HasKey(LANGUAGE_PLAYER_PREFS_KEY))
                   ||  
                    // stored system language exists, but is different than detected!
                   (PlayerPrefs.HasKey(SYSTEM_LANGUAGE_PLAYER_PREFS_KEY)
                    && detectedSystemLanguage != PlayerPrefs.GetString(SYSTEM_LANGUAGE_PLAYER_PREFS_KEY));
        }

        /// <summary>
        /// Get the system language on the platform
        /// </summary>
        /// <returns></returns>
        private string GetSystemLanguage (out bool unknownLanguageCode)
        {
            unknownLanguageCode = false;
            SystemLanguage systemLanguage = Application.systemLanguage;
            string retLanguage = systemLanguage.ToString();

            //check the current language
            if (systemLanguage == SystemLanguage.Unknown)
            {
                retLanguage = GetNonStandardLanguageCode();
                string[] legacySplit = retLanguage.Split('-');
                retLanguage = legacySplit[0];

                Debug.Log("language name = " + retLanguage);

                unknownLanguageCode = true;
                detectedUnknownLanguage = true;

                return retLanguage;
            }

            return GetCodeFromLanguageString(retLanguage);
        }

        /// <summary>
        /// Gets the language of the user when the system language is unknown
        /// </summary>
        /// <returns></returns>
        private string GetNonStandardLanguageCode()
        {
#if UNITY_ANDROID && !UNITY_EDITOR
            try
            {
                AndroidJavaClass localeClass = new AndroidJavaClass( "java.util.Locale" );
                AndroidJavaObject locale = localeClass.CallStatic< AndroidJavaObject >( "getDefault" );
                string language = locale.Call< string >( "getLanguage" );
                
                return language;
            }
            catch( System.Exception e )
            {
                return "Error" + e;
            }
#else
            return "NONSTANDARD";
#endif
        }

        private void LazySetupDictionary ()
        {
            if (languageLocaleCode != null)
            {
                return;
            }

            languageLocaleCode = new Dictionary<string, string>();
            languageLocaleCode.Add("english", "en");
            languageLocaleCode.Add("german", "de");
            languageLocaleCode.Add("spanish", "es");
            languageLocaleCode.Add("french", "fr");
            languageLocaleCode.Add("italian", "it");
            languageLocaleCode.Add("japanese", "ja");
            languageLocaleCode.Add("dutch", "nl");
            languageLocaleCode.Add("russian", "ru");
        }

        #endregion
	}  
}
