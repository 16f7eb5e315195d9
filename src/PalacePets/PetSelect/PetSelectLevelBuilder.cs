/*
 * Builds the pet select scene from a fixed list of eight identifiers, starting at the third. It
 * makes one panel per identifier, snaps to the start index and starts the controller's buffer.
 * Then it enables the background fader.
 */
using PalacePets.Pets;
using System.Collections.Generic;
using RenmeVia.Helpers;
using UnityEngine;
namespace PalacePets.PetSelect
{
    /// <summary>
    /// Initializes the pet select scene.
    /// </summary>
    public class PetSelectLevelBuilder : MultiplePetLevelBuilder<Data.MultiplePetSceneData>
    {
        #region FIELDS

        [SerializeField]
        private PetSelectCrossFader petBackgroundFader;

        #endregion

        #region PROPERTIES

        #endregion

        #region METHODS

        /// <summary>
        /// Builds the pet select scene to show a few pets in a list.
        /// </summary>
        protected override void BuildVerticalSlice()
        {
            // This list replaces whatever the suite holds, and its order sets the panel order.
            List<string> petIdentifiers = new List<string>() { "bs", "bm", "pu", "bu", "te", "tr", "be", "bl" };
            controller.PetIdentifiers = petIdentifiers;
            // Overrides the index that Build chose from the scene data.
            controller.CurrentPetIndex = 2;

            int petCount = controller.PetIdentifiers.Count;
            // Content width grows by the pet count: 8 pets give 8 times the original width.
            scrollContent.sizeDelta = new Vector2(scrollContent.sizeDelta.x * petCount, scrollContent.sizeDelta.y);

            // The original panel is panel 0; copies start at 1, so the panel count equals the
            // identifier count.
            controller.AddPetPanel(petPanel);
            for (int i = 1; i < petCount; i++)
            {
                GameObject copy = Instantiate(petPanel);
                copy.transform.SetParent(petPanel.transform.parent);
                copy.transform.localScale = Vector3.one;
                copy.transform.localPosition = petPanel.transform.localPosition;
                controller.AddPetPanel(copy);
            }
            // The snap happens before SetupBuffer, so the buffer starts loading at the index that
            // is on screen.
            scrollSnap.ScrollToIndex(controller.CurrentPetIndex, true);
            controller.SetupBuffer();

            PostBuild();
        }

        protected override void PostBuild()
        {
            // Enabling the fader here means its Update runs only after the panels and buffer
            // exist.
            petBackgroundFader.enabled = true;
        }
        #endregion

        #region STATIC
        #endregion

        #region UNITY_METHODS
        #endregion

        #region COLLISIONS
        #endregion
    }
}
