/*
 * Drives a device test screen whose buttons call these public methods; each one queries or
 * triggers PlatformHelper and writes the result into an optional Text label, skipping any label
 * left unassigned. RefreshPH fills in the immediate device facts, then asks for the silence state,
 * which comes back later through SilencedCB. The permission methods share curPerm, which steps
 * through the first four PermissionType values, so CheckPermission, RequestPermission and
 * PermissionResult all report whichever type it currently points at.
 */
using UnityEngine;
using UnityEngine.UI;
using RenmeVia.Platform;
using RenmeVia.Helpers;
using RenmeVia.Helpers.Systems;

public class PHTest : MonoBehaviour
{
	public Text CurrentPermission;
	public Text FreeSpace;
	public Text Locale;
	public Text CountryCode;
	public Text Music;
	public Text Headphones;
	public Text Volume;
	public Text Silenced;
	public Text Scheme;
	public Text Clipboard;
	public Text Permission;

	public string TestScheme = "music";
	public string TestString = "The clipboard";
	public string TestAppID = "YOUR_APP_ID";
	public string TestGoogleProductName = "com.examplestudio.PalacePets_goo";
	public string TestAmazonProductName = "com.examplestudio.PalacePets_ama";
	public string TestLaunchProductName = "com.android.email";
	public string TestURL = "www.gamestudio.example";

	/// <summary>
	/// Cast straight to PlatformHelper.PermissionType; CheckPermission keeps it between 0 and 3.
	/// </summary>
	private int curPerm = 0;

	void Start ()
	{
		if(CurrentPermission != null)
		{
			PlatformHelper.PermissionType t = (PlatformHelper.PermissionType)curPerm;
			CurrentPermission.text = "Current Permission: " + t.ToString();
		}
	}

	public void RefreshPH()
	{
		if(FreeSpace != null)
		{
			FreeSpace.text = "Space: " + PlatformHelper.DiskSpaceFreeMegabytes.ToString();
		}

		if(Locale != null)
		{
			Locale.text = "Locale: " + PlatformHelper.Locale;
		}

		if(CountryCode != null)
		{
			CountryCode.text = "Country: " + PlatformHelper.CountryCode;
		}

		if(Music != null)
		{
			Music.text = "Music: " + PlatformHelper.IsMusicPlaying.ToString();
		}

		if(Headphones != null)
		{
			Headphones.text = "Headphones: " + PlatformHelper.AreHeadphonesConnected.ToString();
		}

		if(Volume != null)
		{
			Volume.text = "Volume: " + PlatformHelper.DeviceVolume.ToString();
		}

		if(Scheme != null)
		{
			bool canLaunch = false;
			// Tests the package in TestLaunchProductName, the same one LaunchApp opens.
			canLaunch = PlatformHelper.CanLaunchApp(TestLaunchProductName);
			Scheme.text = "Can Launch: " + canLaunch;
		}

		if(Clipboard != null)
		{
			// Writes TestString before reading it back, so the label shows what the clipboard
			// returns after the write.
			PlatformHelper.SetClipboardString(TestString);
			Clipboard.text = "Clipboard: " + PlatformHelper.GetClipboardString();
		}

		// The reply is sent to this GameObject by method name, so renaming SilencedCB would break
		// the Mute label.
		PlatformHelper.IsDeviceSilenced(gameObject, "SilencedCB");
	}

	/// <summary>
	/// Receives the silence state as a string and shows it unchanged.
	/// </summary>
	public void SilencedCB(string val)
	{
		if(Silenced != null)
		{
			Silenced.text = "Mute: " + val;
		}
	}

	public void OpenAppSettings()
	{
		PlatformHelper.OpenAppSettings();
	}

	public void CheckPermission()
	{
		PlatformHelper.PermissionType t = (PlatformHelper.PermissionType)curPerm;
		// The current type is checked before the counter moves on.
		bool granted = PlatformHelper.CheckPermission(t);

		if(Permission != null)
		{
			Permission.text = "Permission: " + t.ToString() + " granted: " + granted;
		}

		// Advances after reporting and wraps after the fourth type: when curPerm is 3, type 3 is
		// checked, the counter becomes 4 and is reset to 0, and the label then shows type 0 as
		// next.
		curPerm++;
		if(curPerm == 4)
		{
			curPerm = 0;
		}
		t = (PlatformHelper.PermissionType)curPerm;

		if(CurrentPermission != null)
		{
			CurrentPermission.text = "Current Permission: " + t.ToString();
		}
	}

	public void RequestPermission()
	{
		if(Permission != null)
		{
			PlatformHelper.PermissionType t = (PlatformHelper.PermissionType)curPerm;
			// The request is only made when the Permission label exists; its result arrives by
			// name in PermissionResult.
			PlatformHelper.RequestPermission(t, gameObject, "PermissionResult");

			Permission.text = "Permission: " + t.ToString() + " requested";
		}
	}

	public void PermissionResult(string res)
	{
		if(Permission != null)
		{
			// Reads curPerm when the reply arrives, so a CheckPermission call in between makes
			// this label name a different type from the one requested.
			PlatformHelper.PermissionType t = (PlatformHelper.PermissionType)curPerm;
			Permission.text = "Permission: " + t.ToString() + " result: " + res;
		}
	}

	public void ShowSystemAlert()
	{
		PlatformHelper.ShowSystemAlert("TITLE", "DESC", "ok", null);
	}

	public void LaunchApp()
	{
		PlatformHelper.LaunchApp(TestLaunchProductName);
	}

	public void LaunchAppConfirm()
	{
		PlatformHelper.LaunchAppConfirm("TITLE", "MESSAGE", "cancel", "confirm", TestLaunchProductName);
	}

	public void OpenWebView()
	{
		PlatformHelper.OpenWebView(TestURL);
	}

	public void OpenWebViewConfirm()
	{
		PlatformHelper.OpenWebViewConfirm("TITLE", "MESSAGE", "cancel", "confirm", TestURL);
	}

	public void OpenStoreView()
	{
		// Any platform other than GooglePlay uses the Amazon product name.
		if(Singleton<BuildConfig>.Instance.Platform == TargetPlatform.GooglePlay)
		{
			PlatformHelper.OpenStoreView(TestGoogleProductName);
		}
		else
		{
			PlatformHelper.OpenStoreView(TestAmazonProductName);
		}
	}

	public void OpenStoreViewConfirm()
	{
		if(Singleton<BuildConfig>.Instance.Platform == TargetPlatform.GooglePlay)
		{
			// The product name is passed both as the dialog message and as the store target.
			PlatformHelper.OpenStoreViewConfirm("TITLE", TestGoogleProductName, "cancel", "confirm", TestGoogleProductName);
		}
		else
		{
			PlatformHelper.OpenStoreViewConfirm("TITLE", TestAmazonProductName, "cancel", "confirm", TestAmazonProductName);
		}
	}
}
