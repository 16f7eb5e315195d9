/*
 * Declares an iOS subclass of PlatformHelper that holds only a private enum of URL-opening modes.
 */
namespace RenmeVia.Platform
{
	using Prime31;
	using UnityEngine;

	public class PlatformHelperIOS : PlatformHelper
	{
		private enum OpenURLMethod
		{
			Default,
			WebView,
			StoreView
		}
	}
}
