/*
 * On start, activates exactly one of two terms objects, showing the non-linkable one only on
 * KindleFTU builds.
 */
using UnityEngine;
using RenmeVia.Helpers;
using RenmeVia.Helpers.Systems;

namespace RenmeVia.Helpers.ParentPortal
{
public class CreditsPageController : MonoBehaviour {

		[SerializeField]
    private GameObject linkableTerms;
    [SerializeField]
    private GameObject nonLinkableTerms;

		private void Start()
    {
			// With no BuildConfig instance the platform is unknown, so the linkable terms are
			// shown.
			bool isLinkableTerms = !(BuildConfig.InstanceExists && BuildConfig.Instance.Platform == TargetPlatform.KindleFTU);
			linkableTerms.gameObject.SetActive(isLinkableTerms);
      nonLinkableTerms.gameObject.SetActive(!isLinkableTerms);
    }
	}
}
