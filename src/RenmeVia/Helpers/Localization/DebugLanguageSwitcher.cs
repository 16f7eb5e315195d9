/*
 * Debug overlay for the SmartLocalization LanguageManager. On Start it switches to the device
 * culture when that culture is supported. It caches the supported languages and the English name
 * of the loaded culture, then subscribes OnLanguageChanged so the name is refreshed after later
 * switches. OnGUI draws one button per supported language code inside areaRect, and OnDestroy
 * removes the subscription.
 */
using System.Collections.Generic;
using SmartLocalization;
using UnityEngine;

namespace RenmeVia.Helpers.Localization
{
public class DebugLanguageSwitcher : MonoBehaviour {
	
	[Header("Set this up in a position where it won't overlap UGUI Elements")]

	[SerializeField]
	private Rect
		areaRect = new Rect (100, 50, 100, 200);

	private List<string> currentLanguageKeys;
	
	private List<SmartCultureInfo> availableLanguages;
	
	private LanguageManager languageManager;
	
	private bool show;
	
	private Vector2 valuesScrollPosition = Vector2.zero;
	private Vector2 languagesScrollPosition = Vector2.zero;
	private string currentLanguage = string.Empty;

	void Start () {
		///Get the language manager
		languageManager = LanguageManager.Instance;
		
		///Detect the device language if it is supported
		var cultureInfo = languageManager.GetDeviceCultureIfSupported();
		
		///If the device culture is supported, change language to device language.
		if (cultureInfo != null) {
			languageManager.ChangeLanguage(cultureInfo);
		} else {
			Debug.Log("The device language is not available in the current application. Loading default.");
		}
		
		// The language list and name are cached only when at least one language exists, and OnGUI
		// checks the same count before it iterates availableLanguages.
		if (languageManager.NumberOfSupportedLanguages > 0) {
			currentLanguageKeys = languageManager.GetAllKeys();
			
			availableLanguages = languageManager.GetSupportedLanguages();
			currentLanguage = languageManager.CurrentlyLoadedCulture.englishName;
		} else {
			Debug.LogError("No languages are created!, Open the Smart Localization plugin at Window->Smart Localization and create your language!");
		}
		
		// The subscription comes after the initial ChangeLanguage above, so that first switch does
		// not reach OnLanguageChanged; the name is read directly instead.
		LanguageManager.Instance.OnChangeLanguage += OnLanguageChanged;
	}

	void OnDestroy() {
		// Checked first so that unsubscribing never goes through Instance when no manager exists.
		if (LanguageManager.HasInstance) {
			LanguageManager.Instance.OnChangeLanguage -= OnLanguageChanged;
		}
	}
	
	void OnLanguageChanged (LanguageManager languageManager) {
		currentLanguageKeys = languageManager.GetAllKeys();

		currentLanguage = languageManager.CurrentlyLoadedCulture.englishName;

	}
	
	void OnGUI() {
		GUILayout.BeginArea(areaRect);
		
		GUILayout.BeginVertical();
		
		if (languageManager.NumberOfSupportedLanguages > 0) {
			if (languageManager.CurrentlyLoadedCulture != null) {
				GUILayout.Label("Current Language:" + currentLanguage);
			}
			
			// BeginScrollView returns the new offset, which must be stored back or the list snaps
			// to the top on every GUI pass.
			languagesScrollPosition = GUILayout.BeginScrollView(languagesScrollPosition);
			
			foreach (var cultureInfo in availableLanguages) {
				///Load the desired language on click by calling ChangeLanguage method in the language manager, passing the culture info.
				if (GUILayout.Button(cultureInfo.languageCode)) {
					languageManager.ChangeLanguage(cultureInfo);
				}
			}
			
			// Every Begin call here is closed by its matching End in reverse order, as GUILayout
			// requires.
			GUILayout.EndScrollView();
		}
		
		GUILayout.EndVertical();
		
		GUILayout.EndArea();
	}
}
}
