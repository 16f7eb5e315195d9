/*
 * Runs page navigation for the parent area. Start picks a nav bar and a start page from the
 * build's platform. ChangePage cross-fades pages through their CanvasGroups, and Update advances
 * each fade. The nav bar stays non-interactable until a fade ends and the outgoing page is
 * deactivated. Popups go through PopupController, and popups that need the internet become a
 * system alert when the device is offline.
 */
using UnityEngine;
using RenmeVia.Helpers;
using RenmeVia.Helpers.Systems;
using UnityEngine.UI;
using RenmeVia.Platform;
using RenmeVia.Helpers.Localization;
using RenmeVia.Helpers.UI;

namespace RenmeVia.Helpers.ParentPortal
{
/// <summary>
/// Class ParentPortalContoller
/// </summary>
public class ParentPortalController : Singleton<ParentPortalController>
{

    /// <summary>
    /// Start reads index 0 for iOS, Google Play and unknown platforms, 1 for Amazon and 2 for
    /// KindleFTU, so the array must reach the index the build uses.
    /// </summary>
    [SerializeField]
    private GameObject[] parentPortalPages;

    [SerializeField]
    private ToggleButtonNavbar iOSNavBar;
    [SerializeField]
    private ToggleButtonNavbar kindleNavBar;
    [SerializeField]
    private ToggleButtonNavbar freeTimeNavBar;
    /// <summary>
    /// Set only in Start, and read by SetButtonActive and the fade code, so those must not run
    /// before Start.
    /// </summary>
    private ToggleButtonNavbar currentPlatformNavBar;

    [SerializeField]
    private Color selectedColor;

    [SerializeField]
    private string iTunesStoreID;
    [SerializeField]
    private string googlePlayStoreID;
    [SerializeField]
    private string amazonStoreID;
    [SerializeField]
    private LocalizedString connectionRequiredString;
    [SerializeField]
    private LocalizedString okString;
    [SerializeField]
    private GameObject popUpMask;


    private GameObject currentPage;
    public GameObject CurrentPage
    {
      get { return currentPage; }
      set { currentPage = value; }
    }


    private ParentPortalState currentState;
    public ParentPortalState CurrentState
    {
        get
        {
            return currentState;
        }
    }
    public GameObject[] ParentPortalPages
    {
      get { return parentPortalPages; }
      set { parentPortalPages = value; }
    }
    public virtual void Start()
    {
        if (BuildConfig.InstanceExists)
        {
            switch (BuildConfig.Instance.Platform)
            {



                case TargetPlatform.Amazon:
                {

                    currentPlatformNavBar = kindleNavBar;
                    currentPage = parentPortalPages[1];

                    break;
                }

                case TargetPlatform.GooglePlay:
                {

                    currentPlatformNavBar = iOSNavBar;
                    currentPage = parentPortalPages[0];
                    break;
                }
                case TargetPlatform.KindleFTU: 
                {
                    
                    currentPlatformNavBar = freeTimeNavBar;
                    currentPage = parentPortalPages[2];
                    break;
                }
                case TargetPlatform.iOS: 
                {

                    currentPlatformNavBar = iOSNavBar;
                    currentPage = parentPortalPages[0];
                    break;
                }

                default: 
                {
                    
                    currentPlatformNavBar = iOSNavBar;
                    currentPage = parentPortalPages[0];
                    break;
                }
            }
        }
        else
        {
            currentPlatformNavBar = iOSNavBar;
            currentPage = parentPortalPages[0];

            Debug.LogWarning("No BuildConfig instance exists. Using the Default Nav Bar. Did you run from StartUp?");
        }

        if (PopupController.InstanceExists)
        {
            PopupController.Instance.PopUpMask = popUpMask;
        }

      currentPlatformNavBar.gameObject.SetActive(true);
      SetButtonActive(currentPlatformNavBar.NavBarButtons[0]);
      // Here pageObject equals currentPage, so an inactive start page takes the fade-in-only
      // branch, and an already active one is left as it is.
      ChangePage(currentPage);
    }




    /// <summary>
    /// Acts only when the target page is inactive in the hierarchy, so pressing the shown page's
    /// button again does nothing.
    /// </summary>
    public virtual void ChangePage(GameObject pageObject)
    {
        ClosePopUp();
        if(currentPage != null && !pageObject.activeInHierarchy)
        {
				
				if(currentPage != pageObject)
				{
					CrossFadePages(currentPage, pageObject);
				}
				else
				{
					// There is no outgoing page, so only this page's alpha rises from 0.
					CrossFadePages(null, currentPage);

				}

        currentPage = pageObject;
        }
    }

    public void OpenPopup(GameObject popupObject)
    {
      PopupController.Instance.OpenPopup(popupObject);
    }

    public void OpenInternetPopup(GameObject popupObject)
    {
        // Only NotReachable blocks the popup; carrier data or local network reachability lets it
        // open.
        if(Application.internetReachability == NetworkReachability.NotReachable)
        {
            PlatformHelper.ShowSystemAlert(string.Empty, connectionRequiredString.StringValue, okString.StringValue, null);
        }
        else
        {
            OpenPopup(popupObject);
        }
    }

    public void ClosePopUp()
    {
        PopupController.Instance.ClosePopUp();
    }

    /// <summary>
    /// The base versions of these virtual hooks only close any open popup.
    /// </summary>
    public virtual void OpenCrossPromo()
    {
        ClosePopUp();
    }

    public virtual void OpenEmailWebView()
    {
        ClosePopUp();
    }

    public void OpenGiftStoreView()
    {
        ClosePopUp();
        // KindleFTU and unlisted platforms match no case, so storeId stays null and no store
        // opens.
        string storeId = null;
        switch (BuildConfig.Instance.Platform)
        {
            case TargetPlatform.iOS:
                {
                    storeId = iTunesStoreID;
                    break;
                }
            case TargetPlatform.GooglePlay:
                {
                    storeId = googlePlayStoreID;
                    break;
                }
            case TargetPlatform.Amazon:
                {
                    storeId = amazonStoreID;
                    break;
                }

        }

        if (storeId != null)
        {
            PlatformHelper.OpenStoreView(storeId);
        }
    }

    /// <summary>
    /// The matching button gets a white background and a selectedColor label, and every other
    /// button gets a transparent background and a white label. A button not in the bar leaves all
    /// of them unselected.
    /// </summary>
    public void SetButtonActive(Button btn)
    {
        for (int i = 0; i < currentPlatformNavBar.NavBarButtons.Length; i++)
        {
            if (currentPlatformNavBar.NavBarButtons[i] == btn)
            {
                currentPlatformNavBar.NavBarButtons[i].image.color = Color.white;
                currentPlatformNavBar.NavBarButtons[i].GetComponentInChildren<Text>().color = selectedColor;
            }
            else
            {
                currentPlatformNavBar.NavBarButtons[i].image.color = Color.clear;
                currentPlatformNavBar.NavBarButtons[i].GetComponentInChildren<Text>().color = Color.white;

            }

        }
    }

    /// <summary>
    /// Fade state shared by CrossFadePages, which starts a fade, and DoFade, which advances it
    /// every frame.
    /// </summary>
    private bool isFading;
    private float currentFadeTime;
    [SerializeField]
    private float fadeDuration = 1.0f;

    private CanvasGroup fadeInCanvas;
    private CanvasGroup fadeOutCanvas;
    // Update is called once per frame
    void Update()
    {

        DoFade();

    }


		void DoFade()
		{
			if(isFading)
			{
				currentFadeTime += Time.deltaTime;
				// Example: with fadeDuration 1 and 0.25 s elapsed, the incoming page has alpha
				// 0.25 and the outgoing page 0.75.
				float progress = currentFadeTime / fadeDuration;
				FadePage(fadeInCanvas, progress);
				FadePage(fadeOutCanvas,(1f - progress));

				// Ends on the first frame past the duration, when the clamped alphas reach 1 and
				// 0; the nav bar then unlocks and the old page is hidden.
				if(currentFadeTime > fadeDuration)
				{
					isFading = false;
					currentFadeTime = 0f;
          currentPlatformNavBar.GetComponent<CanvasGroup>().interactable = true;
          DeactivateFadeOutPageObject();
				}
			}
		}
		void DeactivateFadeOutPageObject ()
		{
      if (fadeOutCanvas == null)
      {
        return;
      }
			fadeOutCanvas.gameObject.SetActive (false);
		}

		void FadePage (CanvasGroup pageCanvas, float fadeValue)
		{
			if(pageCanvas == null)
			{
				return;
			}
			pageCanvas.alpha = Mathf.Clamp(fadeValue,0f, 1f);
		}

		/// <summary>
		/// Locks the nav bar, activates both pages and sets the incoming alpha to 0 at once, so
		/// that page doesn't show at full opacity before the next Update.
		/// </summary>
		void CrossFadePages (GameObject fadeOutPage, GameObject fadeInPage)
		{

      currentPlatformNavBar.GetComponent<CanvasGroup>().interactable = false;
      fadeOutCanvas = GetCanvasGroupFromPageObject (fadeOutPage);
      fadeInCanvas = GetCanvasGroupFromPageObject (fadeInPage);
			FadePage(fadeInCanvas,0f);

			isFading = true;
			currentFadeTime = 0f;


		}


		/// <summary>
		/// Activates the page so it renders during the fade; a page without a CanvasGroup yields
		/// null, which FadePage skips.
		/// </summary>
		CanvasGroup GetCanvasGroupFromPageObject (GameObject pageObject)
		{
			if(pageObject == null)
			{
				return null;
			}

			pageObject.SetActive(true);

			return pageObject.GetComponent<CanvasGroup>();
		}

}
}
