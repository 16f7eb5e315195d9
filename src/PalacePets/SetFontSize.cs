/*
 * Applies per-page font sizes from StoryController.FontSizes to a Text component, but only when
 * UseFontSizes is on and the locale is English GB or US. Both classes index FontSizes by page
 * number minus one, so the array needs an entry per page. One class applies the size after its
 * FadePageText finishes fading and on backward turns. The other applies it as soon as any page
 * change is raised.
 */
using PalacePets.Data;
using UnityEngine;
using UnityEngine.UI;
using RenmeVia.Helpers;
using RenmeVia.Helpers.Localization;

namespace PalacePets
{
    namespace Story
    {
        [RequireComponent(typeof(Text), typeof(FadePageText))]
        public class SetFontSizeOnFadeComplete : MonoBehaviour
        {
            private Text text;
            private FadePageText pageFader;

            private void Start()
            {
                pageFader = GetComponent<FadePageText>();
                Singleton<StoryController>.Instance.OnPageChanged += OnPageEnter;
                pageFader.OnFadeComplete += OnFadeComplete;
                text = GetComponent<Text>();
                // Runs once at start so the text has the current page's size before any fade or
                // page change.
                OnFadeComplete();
            }

            private void OnPageEnter(int pageNumber, bool isNext)
            {
                Locale storyLocale = LocaleConverter.GetLocaleFromCurrentLanguage();
                if (Singleton<StoryController>.Instance.UseFontSizes)
                {
                    if (storyLocale == Locale.EnglishGB || storyLocale == Locale.EnglishUS)
                    {
                        // Forward turns wait for OnFadeComplete, so the size changes only after
                        // the fade. Backward turns resize at once.
                        if (!isNext)
                        {
                            text.fontSize = Singleton<StoryController>.Instance.FontSizes[pageNumber - 1];
                        }
                    }
                }
            }

            private void OnFadeComplete()
            {
                Locale storyLocale = LocaleConverter.GetLocaleFromCurrentLanguage();
                if (Singleton<StoryController>.Instance.UseFontSizes)
                {
                    if (storyLocale == Locale.EnglishGB || storyLocale == Locale.EnglishUS)
                    {
                        // Reads the controller's CurrentPage, since the fade event carries no page
                        // number.
                        text.fontSize = Singleton<StoryController>.Instance.FontSizes[Singleton<StoryController>.Instance.CurrentPage - 1];
                    }
                }
            }
        }

        [RequireComponent(typeof(Text))]
        public class SetFontSizeOnPageEnter : MonoBehaviour
        {
            private Text text;

            private void Start()
            {
                Singleton<StoryController>.Instance.OnPageChanged += OnPageEnter;
                text = GetComponent<Text>();
                // Applies page one's size at start, before any page change is raised. The false
                // flag has no effect in this method.
                OnPageEnter(1, false);
            }

            private void OnPageEnter(int pageNumber, bool isNext)
            {
                Locale storyLocale = LocaleConverter.GetLocaleFromCurrentLanguage();
                if (Singleton<StoryController>.Instance.UseFontSizes)
                {
                    if (storyLocale == Locale.EnglishGB || storyLocale == Locale.EnglishUS)
                    {
                        text.fontSize = Singleton<StoryController>.Instance.FontSizes[pageNumber - 1];
                    }
                }
            }
        }
    }
}
