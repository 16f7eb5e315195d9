#region Namespaces

using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using RenmeVia;
using RenmeVia.Helpers;
using RenmeVia.Helpers.Localization;
using RenmeVia.Helpers.Loading;

#endregion

namespace PalacePets.Pets
{	
	/// <summary>
	/// Singleton class that holds a list of all pets and exposes methods 
	/// to get them.
	/// </summary>
	public class PetSuite : PersistentSingleton<PetSuite>
    {        
        /// <summary>
        /// Name looked up by DefaultPet; it is matched against PetModel.Name, not Identifier.
        /// </summary>
        public string DefaultPetName = "Pumpkin";

        public PetModel DefaultPet
        {
            // Filters by the current language, so this is null when the current locale excludes
            // the default pet or is unknown.
            get { return GetPetByName(DefaultPetName); }
        }
        
		#region Properties and Fields
		
		public List<PetModel> Pets;
		
		#endregion
		
		#region MonoBehaviour Methods
		
		protected override void Awake()
		{
            base.Awake();
            
            // Register to AssetBundleCatalogue
            AssetBundleCatalogue catalogue = Singleton<AssetBundleCatalogue>.Instance;
            // Every pet should have a catalogue entry; a missing one only logs a warning and the
            // pet keeps loading defaults.
            foreach (PetModel pet in Pets)
            {
                if (catalogue.Contains(pet.Identifier))
                {
                    // Tells the catalogue whether this pet's bundle ships inside the build rather
                    // than being downloaded.
                    catalogue[pet.Identifier].ExistsInStreamingAssets = pet.IsLocallyBundled;
                }
                else
                {
                    Debug.LogWarningFormat("Pet {0} does not have a corresponding bundle", pet.Identifier);
                }
            }
		}
		
		#endregion
		
		#region Public Methods
		
		/// <summary>
		/// Gets the pet with the specified name. If no pet is found, <c>null</c> is returned.
		/// </summary>
		/// <param name="name">The name of the pet you are searching for.</param>
        public PetModel GetPetByName(string name, bool useCurrentLanguage = true)
        {
            // SingleOrDefault throws if two pets share the name, so names must be unique within
            // the list.
            PetModel pet = GetPetList(useCurrentLanguage).SingleOrDefault(p => p.Name == name);
            LogIfMissingPet(pet, "Name", name);
            return pet;
        }

        /// <summary>
        /// Gets the pet's index for the array of pet with the specified name.
        /// </summary>
        public int GetPetIndexByName(string name, bool useCurrentLanguage = true)
        {
            // The pet is looked up and indexed in the same list.
            return IndexOf(GetPetByName(name, useCurrentLanguage), useCurrentLanguage);
        }
		
		/// <summary>
		/// Gets the pet with the specified identifier. If no pet is found, <c>null</c> is returned.
		/// </summary>
		/// <param name="identifier">The identifier of the pet you are searching for.</param>
		public PetModel GetPetByIdentifier (string identifier)
        {
            // Searches the unfiltered list, so pets excluded for this language are still found;
            // duplicate identifiers throw.
            PetModel pet = Pets.SingleOrDefault(p => p.Identifier == identifier);
            LogIfMissingPet(pet, "Identifier", identifier);
            return pet;
		}

		/// <summary>
		/// Gets the pet's list index for a pet with the specified identifier. 
		/// </summary>
        public int GetPetIndexByIdentifier(string identifier)
        {
            // The index is into the language-filtered list, not Pets, even though the lookup
            // itself ignores language.
            return IndexOf(GetPetByIdentifier(identifier), true);
        }

        /// <summary>
        /// Gets the pet in the list by index.
        /// </summary>
        public PetModel GetPetByIndex(int index, bool useCurrentLanguage = true)
        {
            // Throws ArgumentOutOfRangeException when index is outside the chosen list, which is
            // shorter than Pets when some pets are excluded.
            return GetPetList(useCurrentLanguage)[index];
        }
		
		/// <summary>
		/// Gets all the pet names in the list.
		/// </summary>
        public List<string> GetAllPetNames(bool useLanguageExclusionList = true)
        {
            if(useLanguageExclusionList)
            {
                return GetPetsForCurrentLanguage().Select(p => p.Name).ToList();
            }
            return Pets.Select(p => p.Name).ToList();
        }

        public List<string> GetAllPetIdentifiers(bool useLanguageExclusionList = true)
        {
            if (useLanguageExclusionList)
            {
                return GetPetsForCurrentLanguage().Select(p => p.Identifier).ToList();
            }
            return Pets.Select(p => p.Identifier).ToList();
        }


        public List<PetModel> GetPetsForCurrentLanguage()
        {
            // Builds a new list on each call; callers may modify it without touching Pets.
            Locale currentLocale = LocaleConverter.GetLocaleFromCurrentLanguage();

            // An unknown locale hides every pet, so all filtered lookups return null or -1.
            if (currentLocale == Locale.Unknown)
            {
                Debug.LogWarning("Unknown Locale - returning empty pet list");
                return new List<PetModel>();
            }

            // Query for pets that this language blocks.
            List<PetModel> localeFilteredPets = Pets.Where(p => 
                        p.ExcludeLanguages.Count == 0 || !p.ExcludeLanguages.Contains(currentLocale))
                        .ToList();

            // A pet is kept when its exclusion list is empty or lacks the current locale.
            return localeFilteredPets;
        }

		#endregion
		
		#region Private Methods

        private List<PetModel> GetPetList(bool useCurrentLanguage = true)
        {
            if(useCurrentLanguage)
            {
                return GetPetsForCurrentLanguage();
            }

            // Returns the live serialized list itself, not a copy.
            return Pets;
        }

        private void LogIfMissingPet(PetModel pet, string searchField, string value)
        {
            if (pet == null)
            {
                Debug.LogWarningFormat("<color=orange>Missing pet with {0} = {1}</color>", searchField, value);
            }
        }

        private int IndexOf(PetModel pet, bool useCurrentLanguage = true)
        {
            if (pet == null)
            {
                // -1 mirrors List.IndexOf's not-found result.
                return -1;
            }

            return GetPetList(useCurrentLanguage).IndexOf(pet);
        }

		#endregion
	}
}
