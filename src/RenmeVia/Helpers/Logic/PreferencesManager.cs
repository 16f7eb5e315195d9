/*
 * Seeds default PlayerPrefs on Start for the selected language and the music and narrator flags.
 * Each is written only when its key is absent, so values already saved are kept.
 */
using UnityEngine;

namespace RenmeVia.Helpers.Logic
{
    /// <summary>
    /// Singleton object setting default preferences.
    /// </summary>
    public class PreferencesManager : Singleton<PreferencesManager> {

        [SerializeField]
        private string languageKey = "selectedLanguage";

        [SerializeField]
        private string musicKey = "enableMusic";

        [SerializeField]
        private string narratorKey = "enableNarrator";

        // Use this for initialization
        void Start () {
            if (!PlayerPrefs.HasKey(languageKey))
            {
                PlayerPrefs.SetString(languageKey, "en-US");
            }
            if (!PlayerPrefs.HasKey(musicKey))
            {
                // The flags are stored as integers, with 1 as the default, because PlayerPrefs has
                // no boolean type.
                PlayerPrefs.SetInt(musicKey, 1);
            }
            if (!PlayerPrefs.HasKey(narratorKey))
            {
                PlayerPrefs.SetInt(narratorKey, 1);
            }
        }
    }
}
