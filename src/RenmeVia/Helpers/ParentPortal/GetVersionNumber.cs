/*
 * Fills a Text component with either the app version, optionally followed by the build code, or
 * the Unity version, using the Text's existing content as the format string.
 */
using RenmeVia.Helpers.Systems;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using RenmeVia.Helpers;

namespace RenmeVia.Helpers.ParentPortal
{
[RequireComponent(typeof(Text))]
public class GetVersionNumber : MonoBehaviour
{
		private Text textObject;

		[SerializeField]
		private bool includeBuildNumber = false;

		private void Awake ()
		{
			LazyLoad ();
		}

		/// <summary>
		/// Caches the Text on first use, so the public setters work even if they are called before
		/// Awake.
		/// </summary>
		private void LazyLoad ()
		{
			if (textObject == null)
			{
					textObject = gameObject.GetComponent<Text>();
			}
		
		}

		public void SetVersionText()
		{
				LazyLoad ();
				if(BuildConfig.InstanceExists)
				{
						string versionText = null;
						// Example: the text "Version {0}" with Version 2.1 and VersionCode 45
						// becomes "Version 2.1.45". The text is overwritten, so a second call
						// finds no {0} and changes nothing.
						if (includeBuildNumber)
						{
								versionText = string.Format(textObject.text,BuildConfig.Instance.Version + "." + BuildConfig.Instance.VersionCode);
						}
						else
						{
							versionText = string.Format (textObject.text, BuildConfig.Instance.Version);
						}
						textObject.text = versionText;
				}
		}

		public void SetUnityVersion()
		{
				LazyLoad ();

				textObject.text = string.Format (textObject.text, Application.unityVersion);
		}
	}
}
