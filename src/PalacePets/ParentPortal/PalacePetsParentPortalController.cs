/*
 * Adds analytics page-view logging and inspector-set web links to the shared parent portal
 * controller. ChangePage logs "store" for the first portal page and "parent" for the second, but
 * only when, after the base call, a current page is set and the passed object is not active in the
 * hierarchy. The email, cross-promo and more-princesses actions each open a web view, choosing
 * between a 3x4 and a 9x16 link by screen aspect where both exist.
 */
using UnityEngine;
using RenmeVia.Helpers.ParentPortal;
using RenmeVia.Helpers.Systems;
using RenmeVia.Platform;

namespace PalacePets.ParentPortal
{
    public class PalacePetsParentPortalController : ParentPortalController
    {
        [SerializeField]
        private string cyteraEmailURL;
        [SerializeField]
        private string crossPromo3x4URL;
        [SerializeField]
        private string crossPromo9x16URL;
        [SerializeField]
        private string morePrincesses3x4URL;
        [SerializeField]
        private string morePrincesses9x16URL;

        public override void ChangePage(GameObject pageObject)
        {
            base.ChangePage(pageObject);
            if (CurrentPage != null && !pageObject.activeInHierarchy)
            {
                if (CurrentPage == ParentPortalPages[0])
                {
                    AnalyticsHelper.LogPageViewAction("store", null);
                }
                else if (CurrentPage == ParentPortalPages[1])
                {
                    AnalyticsHelper.LogPageViewAction("parent", null);
                }
            }
        }

        public override void OpenEmailWebView()
        {
            base.OpenEmailWebView();
            // The web view is skipped only when the URL is null.
            if (cyteraEmailURL != null)
            {
                PlatformHelper.OpenWebView(cyteraEmailURL);
            }
        }

        public override void OpenCrossPromo()
        {
            base.OpenCrossPromo();
            // Aspect is width over height; e.g. 768x1024 gives 0.75, which reaches the 0.62
            // cut-off and picks the 3x4 link, while 1080x1920 gives 0.5625 and picks the 9x16
            // link. Landscape ratios are above 1 and always pick 3x4.
            float gameAspect = (float)Screen.width / Screen.height;

            string crossPromoModifiedURL = gameAspect >= 0.62f ? crossPromo3x4URL : crossPromo9x16URL;
            if (crossPromoModifiedURL != null)
            {
                PlatformHelper.OpenWebView(crossPromoModifiedURL);
            }
        }

        public void OpenMorePrincessesPromo()
        {
            // The popup is closed before the web view opens.
            ClosePopUp();
            float gameAspect = (float)Screen.width / Screen.height;

            string morePrincessesModifiedURL = gameAspect >= 0.62f ? morePrincesses3x4URL : morePrincesses9x16URL;
            if (morePrincessesModifiedURL != null)
            {
                PlatformHelper.OpenWebView(morePrincessesModifiedURL);
            }
        }
    }
}
