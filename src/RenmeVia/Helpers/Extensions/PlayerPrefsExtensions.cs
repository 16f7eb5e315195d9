/*
 * Stores booleans in PlayerPrefs as the ints 1 and 0. Only 1 reads as true, so a key that was
 * never set reads false.
 */
using UnityEngine;

namespace RenmeVia.Helpers.Extensions
{
    public static class PlayerPrefsExtensions
    {
        public static bool GetBool(this PlayerPrefs playerPrefs, string key)
        {
            return PlayerPrefs.GetInt(key) == 1;
        }

        public static void SetBool(this PlayerPrefs playerPrefs, string key, bool state)
        {
            PlayerPrefs.SetInt(key, state ? 1 : 0);
        }
    }
}
