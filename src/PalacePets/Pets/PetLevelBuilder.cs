using PalacePets.Management;
using RenmeVia.Helpers;
using UnityEngine;

namespace PalacePets.Pets
{
    /// <summary>
    /// Parent class for handling the base case of scene loads. Can be used in the subclassing of various scene load types.
    /// </summary>
    /// <seealso cref="UnityEngine.MonoBehaviour" />
    public class PetLevelBuilder : MonoBehaviour
    {
        protected PetModel buildPet;

        protected virtual void Awake()
        {
            TryBuild();
        }

        protected virtual void Start()
        {
            // Awake skips building when the suite or game manager did not exist yet, so Start
            // gives it a second try.
            if(buildPet == null)
            {
                TryBuild();
                Debug.Log("Building on start");
            }
        }

        protected virtual void Build()
        {
            if(buildPet == null)
            {
                Debug.LogError("No pet to build!");
                // Pauses the editor when no pet was found.
                Debug.Break();
            }
        }

        protected virtual void TryBuild()
        {
            // Both singletons have to exist; without them nothing is built and buildPet stays
            // null.
            if (PetSuite.Instance == null || GameManager.Instance == null) { return; }

            buildPet = GameManager.Instance.CurrentPet;

            if (buildPet == null)
            {
                buildPet = PetSuite.Instance.DefaultPet;
            }

            Build();
        }
    }
}
