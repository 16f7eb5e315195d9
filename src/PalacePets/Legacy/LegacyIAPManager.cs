/*
 * Reports every item as not purchased, whatever ID is given.
 */
using UnityEngine;

namespace PalacePets.Legacy
{
    public static class LegacyIAPManager
    {
        public static bool IsIAPPurchased(string itemID)
        {
            return false;
        }
    }
}
