/*
 * A one-method contract for playing a localized video, and the Locale set, numbered explicitly so
 * stored values keep their meaning; Unknown is 0 and so the default.
 */
using RenmeVia.Helpers.Systems;
using RenmeVia.Helpers;
using UnityEngine;

namespace RenmeVia.Helpers.Localization
{
    public interface ILocalizedVideoPlayer
    {
        void PlayLocalizedVideo();
    }

    public enum Locale
    {
        Unknown    = 0,
        Dutch      = 1,
        EnglishGB  = 2,
        EnglishUS  = 3,
        Russian    = 4,
        Italian    = 5,
        Japanese   = 6,
        German     = 7,
        Spanish    = 8,
        French     = 9
    };
    

    

}
