using SmartLocalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace RenmeVia.Helpers.Localization
{
    /// <summary>
    /// Will detect the device language and load it into the language manager
    /// </summary>
    public class LanguageManagerInitializer : PersistentSingleton<LanguageManagerInitializer> {

	    public LanguageManagerInitializer()
        {
        }

        // Use this for initialization
        void Start () {
            DontDestroyOnLoad(this.gameObject);

            // Without the detector there is no language to load, so the manager keeps whatever
            // language it started with.
            if (!LanguageDetector.InstanceExists)
            {
                Debug.LogError("LanguageDetector is missing. It is needed to detect language for language manager initialization");
                return;
            }
            var lm = LanguageManager.Instance;
            // The manager must outlive scene loads, or the language chosen here would be lost on
            // the next scene.
            LanguageManager.SetDontDestroyOnLoad();
            bool unknown, prefs;
            var language = LanguageDetector.Instance.DetectDeviceLanguage(out unknown, out prefs);
            // returned language was used in the previous session!
            if (prefs)
            {
                LanguageManager.Instance.ChangeLanguage(language);
            }
            else if (unknown)
            {
                // Partial match: a device code "pt" would select the first supported culture whose
                // code contains "pt". An empty code matches the first culture.
                var supportedLanguage = lm.GetSupportedLanguages().FirstOrDefault(sc => sc.languageCode.ToLowerInvariant().Contains(language.ToLowerInvariant()));
                if (supportedLanguage != null)
                {
                    lm.ChangeLanguage(supportedLanguage);

                    // save language to prefs only that language is supported
                    PlayerPrefs.SetString(LanguageDetector.Instance.PrefKey, supportedLanguage.languageCode);
                }
            }
            else // detected language is probably in the selection of the languages supported and we have LanguageManager reference, so we can set language
            {
                if (language != null && lm != null)
                {
                    var supportedLanguages = lm.GetSupportedLanguages();
                    if (supportedLanguages != null)
                    {
                        // The detected value is a code such as "en" from LanguageDetector; it is
                        // matched against both the English name and the code.
                        var supportedLanguage = supportedLanguages.FirstOrDefault(sc => FilterSmartCultures(sc, language));
                        if (supportedLanguage != null)
                        {
                            lm.ChangeLanguage(supportedLanguage);

                            // save language to prefs only that language is supported
                            PlayerPrefs.SetString(LanguageDetector.Instance.PrefKey, supportedLanguage.languageCode);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Case-insensitive: the English name must equal the value, the language code contain it.
        /// Null fields are skipped.
        /// </summary>
        private bool FilterSmartCultures(SmartCultureInfo sc, string language)
        {
            if (sc.englishName !=null && sc.englishName.ToLowerInvariant() == language.ToLowerInvariant())
            {
                return true;
            }
            if (sc.languageCode != null && sc.languageCode.ToLowerInvariant().Contains(language.ToLowerInvariant()))
            {
                return true;
            }

            return false;
        }
    }
}
