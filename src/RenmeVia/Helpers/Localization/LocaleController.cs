/*
 * This MonoBehaviour's private ChangeLanguage switches over the Locale values. It has one case
 * each for Dutch, English GB, English US, German, Italian, Japanese, Russian, Spanish and French,
 * and every case only breaks, so a call currently changes nothing.
 */
using UnityEngine;

namespace RenmeVia.Helpers.Localization
{
    /// <summary>
    /// Locale controller with per-locale switch cases.
    /// </summary>
    public class LocaleController : MonoBehaviour {

	    public LocaleController()
        {
        }

        void ChangeLanguage(Locale lang)
        {
            switch (lang)
            {
                case Locale.Dutch:
                    break;
                case Locale.EnglishGB:
                    break;
                case Locale.EnglishUS:
                    break;
                case Locale.German:
                    break;
                case Locale.Italian:
                    break;
                case Locale.Japanese:
                    break;
                case Locale.Russian:
                    break;
                case Locale.Spanish:
                    break;
                case Locale.French:
                    break;
                // Reached by Locale.Unknown or any value not listed above.
                default:
                    // this would normaly not happen!
                    break;
            }

        }
    }
}
