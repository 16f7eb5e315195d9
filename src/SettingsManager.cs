/*
 * Writes default player settings the first time they are missing, then pushes music and narration
 * to AudioSourceManager. The language defaults to the device culture when LanguageManager supports
 * it and to "en" otherwise; music and narration default to 1. ApplySettings is public, so it can
 * be called again after the stored values change; it reapplies them and saves PlayerPrefs.
 */
using PalacePets.Audio;
using UnityEngine;
using RenmeVia.Helpers;
using SmartLocalization;
using RenmeVia.Helpers.Localization;

/// <summary>
/// Manages UI settings but is not the UI controller for settings.
/// </summary>
public class SettingsManager : MonoBehaviour
{
    [SerializeField]
    private string languageKey = "selectedLanguage";
    [SerializeField]
    private string musicKey = "enableMusic";
    [SerializeField]
    private string narratorKey = "enableNarrator";

    private void Start()
    {
        SmartCultureInfo deviceCulture = LanguageManager.Instance.GetDeviceCultureIfSupported();

        // Only missing keys are written, so a choice the player saved earlier is never
        // overwritten.
        if (!PlayerPrefs.HasKey(languageKey))
        {
            if (deviceCulture != null)
            {
                // The culture is checked for support again by its language code before that code
                // is stored.
                if (LanguageManager.Instance.IsCultureSupported(deviceCulture.languageCode))
                {
                    PlayerPrefs.SetString(languageKey, deviceCulture.languageCode);
                }
                else
                {
                    PlayerPrefs.SetString(languageKey, "en");
                }
            }
            else
            {
                PlayerPrefs.SetString(languageKey, "en");
            }
        }

        if (!PlayerPrefs.HasKey(musicKey))
        {
            PlayerPrefs.SetInt(musicKey, 1);
        }

        if (!PlayerPrefs.HasKey(narratorKey))
        {
            PlayerPrefs.SetInt(narratorKey, 1);
        }
        ApplySettings();
    }

    public void ApplySettings()
    {
        SetMusic();
        SetNarration();
        PlayerPrefs.Save();
    }

    private void SetMusic()
    {
        if (AudioSourceManager.InstanceExists)
        {
            Debug.Log("Music Mute: " + PlayerPrefs.GetInt(musicKey));

            // The mute flag passed on is whether the stored int equals 1; nothing is applied when
            // AudioSourceManager does not exist.
            AudioSourceManager.Instance.SetMusicMute(PlayerPrefs.GetInt(musicKey) == 1 ? true : false);
        }
    }

    private void SetNarration()
    {
        if (AudioSourceManager.InstanceExists)
        {
            Debug.Log("Narrator Mute: " + PlayerPrefs.GetInt(narratorKey));

            AudioSourceManager.Instance.SetNarrationMute(PlayerPrefs.GetInt(narratorKey) == 1 ? true : false);
        }
    }
}
