/*
 * Asks the user for Android external-storage write access and keeps checking it about once a
 * second. On the first Update, if the permission is missing, a localized disclaimer alert is
 * shown, and its callback turns polling on. Each poll turns polling off and goes through
 * PlatformHelper. The callbacks retry after a plain denial, show a go-to-Settings alert after a
 * permanent denial, or turn polling back on once the permission is granted. Alert text is picked
 * by device language, with English strings as the fallback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using RenmeVia.Platform;
using RenmeVia.Helpers.Localization;

namespace RenmeVia.Helpers.Systems
{
	public class AndroidStoragePermissionChecker : PersistentSingleton<AndroidStoragePermissionChecker>
	{
		[System.Serializable]
		public class StoragePermissionLocalisation
		{
			public string permissionDisclaimer;
			public string permissionRequired;
			
			public string ok;
			public string settings;
		}
		
		[System.Serializable]
		public class KeyPairString
		{
			public string language;
			public StoragePermissionLocalisation localizedText;
		}
		
		private const float CheckInterval = 1f;

		[SerializeField] private KeyPairString[] dialogText;
		
		private bool checkForPermissions;
		private float checkTimer;

		private Dictionary<string, StoragePermissionLocalisation> dialogDictionary;

		private bool firstFrame = true;
		
		/// <summary>
		/// Runs before the first Update, so the language table is ready when BootTimeCheck reads
		/// it; a repeated language key makes Dictionary.Add throw.
		/// </summary>
		void Start()
		{
			checkTimer = 0;
			
			dialogDictionary = new Dictionary<string, StoragePermissionLocalisation>();

			for (int i = 0; i < dialogText.Length; i++)
			{
				if (!string.IsNullOrEmpty(dialogText[i].language))
				{
					dialogDictionary.Add(dialogText[i].language, dialogText[i].localizedText);
				}
			}
		}
		
		void Update()
		{
			if (firstFrame)
			{
				firstFrame = false;

				BootTimeCheck();
			}

			if (checkForPermissions)
			{
				checkTimer -= Time.deltaTime;
				if (checkTimer <= 0)
				{
					checkTimer = CheckInterval;

					RequestPermissions();
				}
			}
		}
		
		private void BootTimeCheck()
		{
			if (!PlatformHelper.CheckPermission(PlatformHelper.PermissionType.WriteExternalData))
			{
				string dialogString = "In order to upload and save content from this app to your device, this app needs to access STORAGE.";
				string dialogOKString = "OK";
				
				string deviceLang = LanguageDetector.Instance.DetectDeviceLanguage();
				
				if (dialogDictionary.ContainsKey(deviceLang))
				{
					dialogString = dialogDictionary[deviceLang].permissionDisclaimer;
					dialogOKString = dialogDictionary[deviceLang].ok;
				}
				
				// The last argument names the method called back, so renaming DisclaimerAlertCB
				// must be matched in this string.
				PlatformHelper.ShowSystemAlert(Application.productName, dialogString, dialogOKString,
					this.gameObject, "DisclaimerAlertCB");
			}
		}
		
		private void RequestPermissions()
		{
			// Cleared first so that Update makes no further request until a callback sets the flag
			// again.
			checkForPermissions = false;

			if (PlatformHelper.CheckPermission(PlatformHelper.PermissionType.WriteExternalData))
			{
				// We already have the permission
				PermissionResponseCB(PlatformHelper.PermissionRequestResult.Granted.ToString());
			}
			else
			{
				// We dont have the permission. Request now
				PlatformHelper.RequestPermission(PlatformHelper.PermissionType.WriteExternalData,
					this.gameObject, "PermissionResponseCB");
			}
		}
		
		private void PermissionResponseCB(string result)
		{
			PlatformHelper.PermissionRequestResult requestResult = PlatformHelper.PermissionRequestResult.Denied;
			
			// A null or empty result counts as Denied; other text is parsed case-insensitively,
			// and text that matches no enum member makes Enum.Parse throw.
			if (!string.IsNullOrEmpty(result))
			{
				requestResult = (PlatformHelper.PermissionRequestResult)Enum.Parse(typeof(PlatformHelper.PermissionRequestResult), result, true);
			}
			
			// A plain denial asks again at once rather than waiting for the timer, since polling
			// stays off.
			if (requestResult == PlatformHelper.PermissionRequestResult.Denied)
			{
				PlatformHelper.RequestPermission(PlatformHelper.PermissionType.WriteExternalData,
					this.gameObject, "PermissionResponseCB");
			}
			else if (requestResult == PlatformHelper.PermissionRequestResult.DeniedNeverAsk)
			{
				// Show an alert explaining the app cant work without the permission.
				
				string dialogString = "This permission is required for this app to function. Please go to Settings and enable STORAGE.";
				string dialogOKString = "Settings";
				
				string deviceLang = LanguageDetector.Instance.DetectDeviceLanguage();
				
				if (dialogDictionary.ContainsKey(deviceLang))
				{
					dialogString = dialogDictionary[deviceLang].permissionRequired;
					dialogOKString = dialogDictionary[deviceLang].settings;
				}
				
				PlatformHelper.ShowSystemAlert("", dialogString, dialogOKString,
					this.gameObject, "PermissionRequiredCB");
			}
			else
			{
				// We are OK
				checkForPermissions = true;
			}
		}
		
		/// <summary>
		/// Whatever the alert returns, polling starts; the timer is still 0 from Start, so the
		/// first request follows on the next frame.
		/// </summary>
		private void DisclaimerAlertCB(string msg)
		{
			checkForPermissions = true;
		}
		
		private void PermissionRequiredCB(string msg)
		{
			checkForPermissions = true;

			// Choosing "ok" opens the app settings and waits a full interval before checking
			// again; any other reply sets the timer to 0, so the request repeats on the next
			// frame.
			if (msg == "ok")
			{
				PlatformHelper.OpenAppSettings();
				
				checkTimer = CheckInterval;
			}
			else 
			{
				checkTimer = 0;
			}
		}
	}
}
