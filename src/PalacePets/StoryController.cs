/*
 * Singleton that holds one pet story's state: the pet model, the page texts, the one-based current
 * page and the per-page font sizes. StoryLevelBuilder fills it through the setters, and
 * SetPageText relies on the pet model and pages already being set. NextPage and PreviousPage clamp
 * the page to 1..numberOfPages, show or hide the navigation buttons and raise OnPageChanged for
 * the components that react to pages. They also log analytics: a view of the new page and the time
 * spent on the page just left.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using RenmeVia.Helpers;
using RenmeVia.Helpers.Systems;
using RenmeVia.Helpers.Localization;
using PalacePets.Audio;
using PalacePets.Relay;
using PalacePets.Pets;
using PalacePets.Data;

namespace PalacePets
{
    namespace Story
    {
        public class StoryController : Singleton<StoryController>
        {
            /// <summary>
            /// Upper limit for currentPage. It stays 0 until SetNumberOfPages runs.
            /// </summary>
            private int numberOfPages;

            private List<AudioClip> pagesAudio;

            private PetModel petModel;
            [SerializeField]
            private DropCapital dropLetter;

            /// <summary>
            /// One-based. Every per-page list and array here is read at currentPage - 1.
            /// </summary>
            private int currentPage = 1;

            [SerializeField]
            private GameObject nextButton;

            [SerializeField]
            private GameObject previousButton;

            [SerializeField]
            private Text page;

            [SerializeField]
            private Font dynamicBody;

            private Vector3 localPosition;

            public List<string> PagesText;

            private bool useFontSizes;
            private int[] fontSizes;

            public int MaxNonEnglishFontSize = 40;

            #region Analytics

            /// <summary>
            /// -1 means no page has been left yet, so the first LogPageChange reports no timing.
            /// </summary>
            private int lastPage = -1;
            /// <summary>
            /// Seconds spent on the current page. Update adds to it and each LogPageChange resets
            /// it.
            /// </summary>
            private float _pageTimer;

            /// <summary>
            /// NextPage invokes this with the page only, so isNext takes its default of true.
            /// PreviousPage passes false.
            /// </summary>
            public delegate void OnPageChange(int pageTurnedTo, bool isNext = true);
            public OnPageChange OnPageChanged;

            private void Update()
            {
                _pageTimer += Time.deltaTime;
            }

            #endregion
            public bool UseFontSizes
            {
                get
                {
                    return useFontSizes;
                }
            }

            public int[] FontSizes
            {
                get
                {
                    return fontSizes;
                }
            }

            public int CurrentPage
            {
                get
                {
                    return currentPage;
                }
            }

            public RectTransform GetDropCapitalTransform()
            {
                // Needs the drop capital object to have at least one child, whose RectTransform is
                // returned.
                return dropLetter.transform.GetChild(0).GetComponent<RectTransform>();
            }

            public PetModel PetModel
            {
                get
                {
                    return petModel;
                }
            }

            public void SetPetModel(PetModel petModel)
            {
                this.petModel = petModel;
            }

            public void SetPages( List<string> pagesText)
            {
                // For Japanese, the helper has already built PagesText from a spaced copy.
                // Otherwise the given list reference itself is stored.
                if (!AutoZeroWidthSpaceForJapanese(pagesText))
                {
                    this.PagesText = pagesText;
                }
            }

            public void SetSetUseFontSizes(bool useFontSize)
            {
                this.useFontSizes = useFontSize;
            }

            public void SetFontSizes(int[] pageFontSizes)
            {
                fontSizes = pageFontSizes;
            }

            protected override void Awake()
            {
                base.Awake();
                localPosition = new Vector3(page.transform.localPosition.x, page.transform.localPosition.y, page.transform.localPosition.z);
                // The story opens on page one, so there is nothing to go back to.
                previousButton.SetActive(false);
            }


            void Start()
            {
                // Logs the first page view. petModel must already be set, since LogPageChange
                // reads its Name.
                LogPageChange();
            }

            public void SetNumberOfPages(int numberOfPages)
            {
                this.numberOfPages = numberOfPages;
            }

            private void LogPageChange()
            {
                // For a pet named Cat moving from page 1 to page 2, this logs a view of
                // Cat_story_page2 and the time under Cat_story_page1.
                string relevantTrackingIdentification = petModel.Name + "_story_page";
                AnalyticsHelper.LogPageViewAction(relevantTrackingIdentification + currentPage);

                if (lastPage != -1)
                {
                    AnalyticsHelper.LogTimingAction(relevantTrackingIdentification + lastPage, _pageTimer);
                }
                _pageTimer = 0;
            }

            public void NextPage()
            {
                lastPage = currentPage;
                currentPage++;
                // With 3 pages, moving from 2 to 3 reaches the limit, so the page is held at 3 and
                // the next button is hidden.
                if (currentPage >= numberOfPages)
                {
                    currentPage = numberOfPages;
                    nextButton.SetActive(false);
                }

                // After any forward move there is a page behind, so the previous button is shown.
                previousButton.SetActive(true);

                if (OnPageChanged != null)
                {
                    OnPageChanged.Invoke(currentPage);
                }

                LogPageChange();
            }

            public void PreviousPage()
            {
                lastPage = currentPage;
                currentPage--;
                // Mirrors NextPage: going from 2 to 1 clamps at 1 and hides the previous button,
                // and the next button is shown again.
                if (currentPage <= 1)
                {
                    currentPage = 1;
                    previousButton.SetActive(false);
                }

                nextButton.SetActive(true);

                if (OnPageChanged != null)
                {
                    OnPageChanged.Invoke(currentPage, false);
                }
                LogPageChange();
            }

            public string[] GetPagesText()
            {
                return PagesText.ToArray();
            }

            public void SetPageText()
            {
                //Strip out line breaks from translation file as sometimes there are windows line breaks in the stories.
                page.text = PagesText[currentPage - 1].Replace("\n", " ").Replace("\r", " ");

                // The layout override applies only when the pet defines text positions and the
                // locale is English. The entry at currentPage - 1 supplies the anchored position
                // from x and y and the size delta from width and height.
                if(petModel.StoryPageTextPositions.Length > 0)
                {
                    if(RenmeVia.Helpers.Localization.LocaleConverter.GetLocaleFromCurrentLanguage() == RenmeVia.Helpers.Localization.Locale.EnglishGB ||
                        RenmeVia.Helpers.Localization.LocaleConverter.GetLocaleFromCurrentLanguage() == RenmeVia.Helpers.Localization.Locale.EnglishUS)
                    {
                        Rect storyPageRect = petModel.StoryPageTextPositions[currentPage-1];
                        page.rectTransform.anchoredPosition = new Vector2(storyPageRect.x, storyPageRect.y);
                        page.rectTransform.sizeDelta = new Vector2(storyPageRect.width, storyPageRect.height);
                    }
                }
                

                // Only page one shows the drop capital. Other pages turn it off and skip
                // processing.
                if (currentPage != 1)
                {
                    dropLetter.SetDropCapitalEnabled(false);
                    return;
                }
                dropLetter.SetDropCapitalEnabled(true);
                dropLetter.ProcessDropCaps();
            }

            public void SetupPageForLanguage()
            {
                Locale gameLocale = LocaleConverter.GetLocaleFromCurrentLanguage();

                // English keeps the authored layout. Other languages let the text shrink to fit,
                // with MaxNonEnglishFontSize as the upper bound, and switch to dynamicBody only
                // when one is assigned.
                if (gameLocale == Locale.EnglishGB || gameLocale == Locale.EnglishUS)
                {
                    return;
               }

               page.resizeTextForBestFit = true;
               page.resizeTextMaxSize = MaxNonEnglishFontSize;
                if(dynamicBody != null)
                {
                    page.font = this.dynamicBody;
                }
            }

            /// <summary>
            /// For Japanese, this puts a space between every character of each page, so the text
            /// can wrap at any character. Any prefix up to the first "[/b]" is kept as it is. The
            /// method returns true when it has set PagesText itself.
            /// </summary>
            private bool AutoZeroWidthSpaceForJapanese(List<string> pagesText)
            {
                Locale gameLocale = LocaleConverter.GetLocaleFromCurrentLanguage();

                if(gameLocale == Locale.Japanese)
                {
                    this.PagesText = new List<string>();
                    foreach(string page in pagesText)
                    {
                        string newText = string.Empty;
                        string specialtagPrefix = string.Empty;
                        string textBody = page;
                        // Only the "[b]" tag triggers the split. The split point is the end of the
                        // first "[/b]", so the body after it is spaced.
                        if(page.Contains("[b]"))
                        {
                            //Find last character of tag
                            int lastRelevantChar = page.IndexOf("[/b]") + "[/b]".Length - 1;
                            // For "[b]Hi[/b]xy" the prefix is "[b]Hi[/b]" and the body is "xy",
                            // giving "[b]Hi[/b]x y". If "[/b]" is absent, IndexOf gives -1 and the
                            // first three characters become the prefix.
                            specialtagPrefix = page.Substring(0, lastRelevantChar + 1);
                            textBody = page.Substring(lastRelevantChar + 1);
                        }
                        foreach(char character in textBody)
                        {
                            // Each character is added after a space, so "ab" becomes " a b". The
                            // leading space is trimmed below.
                            newText = string.Format("{0} {1}", newText, character);
                        }
                        newText = string.Format("{0}{1}", specialtagPrefix, newText.Trim());
                        this.PagesText.Add(newText);
                    }
                    // True tells SetPages that PagesText is already set.
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Retrieves the text modifications for this story  
            /// </summary>
            /// <returns>Array of story text transforms for this current pet</returns>
            public StoryTextSettings[] GetStoryTextModifications()
            {
                return petModel.StoryTextModifications;
            }

            public void LoadPetSelect()
            {
                // Logs the current page identifier with the button and destination labels, then
                // asks SceneRelay to load the pet selection scene.
                AnalyticsHelper.LogNavigationAction(petModel.Name + "_story_page" + currentPage, "home_button", "pet_selection");
                Singleton<SceneRelay>.Instance.LoadPetSelect();
            }

            public void LoadDecoration()
            {
                AnalyticsHelper.LogNavigationAction(petModel.Name + "_story_page" + currentPage, "style_button", "style_wash");
                Singleton<SceneRelay>.Instance.LoadDecoration();
            }
        }
    }
}
