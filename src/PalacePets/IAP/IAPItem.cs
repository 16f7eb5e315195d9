/*
 * Holds one store offer's data. Store ID and price are marked NonSerialized, so they are excluded
 * from serialization, while the keys, name, pet list and flags are kept. Purchased is computed on
 * every read by looking up each listed pet in the PetSuite singleton; nothing is cached.
 */
using UnityEngine;
using PalacePets.Pets;
using RenmeVia.Helpers;
using SmartLocalization;
using System;

namespace PalacePets.IAP
{
	/******************************************
	 * 
	 * IAPItem
	 * 
	 * In App Purchase item to organise database
	 * of purchases
	 * 
	 *****************************************/

	[Serializable]
	public class IAPItem
	{
		// the key used to rersrive the name of the item through SmartLocal
		public string localizationKey;
		public string imageKey;
		// the store identifier (for both iOS and android - if needed, make an IAPItemPlatform class so we can have specific ids (e.g. android might not support bundles))
		[NonSerialized] // exclude from serialize to json due to conflict
		public string storeID;
		// store specific price
		[NonSerialized] // exclude from serialize to json due to conflict
		public string price;
		// the display name of this item
		public string name;
		// the pets that this IAP Item buys
		public string[] petIDs;

		// prime31 product that this IAPItem is linked to
		public Prime31.IAPProduct Product {get;set;}
		// the display name of this item, plus the appended localized price
		public string LocalisedPrice {get;set;}

		/// <summary>
		/// whether or not we own all of the pets associated with this item
		/// </summary>
		public bool Purchased {
			get {
				// Starts true, so an offer with an empty petIDs array reports as purchased.
				bool allOwned = true;
				var db = Singleton<PetSuite>.Instance;
				// Every listed pet must be unlocked, so a bundle only counts as owned once all of
				// its pets are.
				for (int i = 0; i < petIDs.Length; i++) {
					var pet = db.GetPetByIdentifier(petIDs[i]);
					// Stops at the first locked pet: for petIDs {a, b, c} with b locked, only a
					// and b are looked up before false is returned.
					if (!pet.IsUnlocked) {
						allOwned = false;
						break;
					}
				}
				return allOwned;
			}
		}

		// whether or not this is a full pack that represents all pets
		public bool fullBundle;

		// whether or not this should be displayed
		public bool hidden;
	}
}
