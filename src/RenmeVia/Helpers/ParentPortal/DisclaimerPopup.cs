/*
 * Holds a URL, set directly or from a localized string, and opens it in a platform web view only
 * when it parses as an absolute URI; otherwise it only logs a message.
 */
using UnityEngine;
using RenmeVia.Helpers.Localization;
using UnityEngine.UI;
using System;
using RenmeVia.Platform;

namespace RenmeVia.Helpers.ParentPortal
{

public class DisclaimerPopup : MonoBehaviour
{
    private string urlToLoad;


    #region Public properties
    public string UrlToLoad
    {
      get { return urlToLoad; }
      set {urlToLoad = value;}
    }
    #endregion

    #region Public methods
    public void OpenUrl ()
    {
			if (IsValidUrl(urlToLoad))
			{
          PlatformHelper.OpenWebView(urlToLoad);
			}
			else
			{
				Debug.Log("Not a valid URL");
			}
    }
    #endregion
    [SerializeField]
    private LocalizedString localizedUrl = null;
    public void SetUrlFromString()
    {
        SetUrl(localizedUrl.StringValue);
    }
    public void SetUrl (string url)
    {
      UrlToLoad = url;
    }

   bool IsValidUrl(string url)
	{
		Uri uri;
		// Relative paths such as "terms.html" fail this check, and a null or empty url returns
		// false rather than throwing.
		return Uri.TryCreate(url, UriKind.Absolute, out uri);
	}
    
}

}
