/*
 * Requests the select-screen images for the pets near the target pet through ResourceManager and
 * reports completion once they have all called back. Perform centres a window of bufferWidth pets
 * on each side of the scene data's target pet, or of the suite's default pet when the scene data
 * is not MultiplePetSceneData, and builds one resource ID per pet in it. Every ID goes into
 * loadIDs before any request is made; OnLoaded strikes each returned name off that list and sets
 * TaskComplete when it empties. Update does nothing, and Cleanup drops the list.
 */
using System.Collections.Generic;
using PalacePets.Data;
using PalacePets.Management;
using PalacePets.Pets;
using RenmeVia.Helpers;
using RenmeVia.Helpers.Loading;
using UnityEngine;

namespace PalacePets.Loading
{
    public class PetSelectPreloadTask : ILoadTask
    {
        private const string lockedFolder = "locked";
        private const string unlockedFolder = "unlocked";
        private const string lockedSuffix = "_select_l"; 
        private const string unlockedSuffix = "_select_u"; 

        private List<string> loadIDs;

        private readonly int bufferWidth;

        public PetSelectPreloadTask(int bufferWidth)
        {
            this.bufferWidth = bufferWidth;
        }

        public bool TaskComplete { get; private set; }

        public void Perform()
        {
            MultiplePetSceneData petData = GameManager.Instance.SceneData as MultiplePetSceneData;
            PetSuite suite = PetSuite.Instance;

            int index = petData != null ? suite.GetPetIndexByName(petData.TargetPetName, true) : suite.GetPetIndexByName(suite.DefaultPetName, true);

            int count = PetSuite.Instance.Pets.Count;

            // A capacity of 2 * bufferWidth + 1 is the largest window: the centre pet plus
            // bufferWidth on each side.
            loadIDs = new List<string>(bufferWidth * 2 + 1);

            // The window is clipped at both ends of the pet list; e.g. index 1, bufferWidth 2,
            // count 10 runs x from Max(0, -1) = 0 up to Min(10, 4) = 4 exclusive, giving pets 0 to
            // 3.
            for (int x = Mathf.Max(0, index - this.bufferWidth); x < Mathf.Min(count, index + bufferWidth + 1); x++)
            {
                var pet = PetSuite.Instance.GetPetByIndex(x, true);
                var folder = pet.IsUnlocked ? unlockedFolder : lockedFolder;
                var suffix = pet.IsUnlocked ? unlockedSuffix : lockedSuffix;

                // The ID is folder, then identifier, then suffix, all chosen by unlock state; e.g.
                // an unlocked pet "abc" gives "unlocked/abc_select_u".
                var id = string.Format("{0}/{1}{2}", folder, pet.Identifier, suffix);
                loadIDs.Add(id);
            }

            // A cached image calls OnLoaded at once, so every ID is listed before the first
            // request; else the list would empty, and the task complete, after the first one.
            foreach (var id in loadIDs.ToArray())
            {
                // The loop walks a copy of the list because a cached asset's OnLoaded removes
                // entries from loadIDs while this loop is still running.
                ResourceManager.Instance.LoadAsset(id, true, OnLoaded);
            }
        }

        public void Update()
        {
        }

        public void Cleanup()
        {
            loadIDs = null;
        }

        private void OnLoaded(string name, UnityEngine.Object loaded)
        {
            Debug.Log("Loaded " + name);
            // The returned name must match the requested ID, or it is never removed and the task
            // does not complete.
            loadIDs.Remove(name);

            if (loadIDs.Count == 0)
            {
                TaskComplete = true;
            }
        }
    }
}
