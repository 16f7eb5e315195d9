/*
 * Picks the starting pet index from the scene data's target name, falling back to the suite's
 * default pet. It then builds either the vertical slice or the full pet list. Build is reached
 * through PetLevelBuilder's TryBuild from Awake, or from Start when nothing was built yet. The
 * full build stretches the scroll content and creates one panel per suite identifier. It snaps to
 * the start index, then sets up the controller's buffer, whose load events parent pets into those
 * panels. PostBuild is the hook where subclasses finish.
 */
using PalacePets.Management;
using PalacePets.Pets;
using PalacePets.Relay;
using RenmeVia.Helpers;
using RenmeVia.Helpers.Demo;
using RenmeVia.Helpers.Loading;
using RenmeVia.UI;
using UnityEngine;

namespace PalacePets.Pets
{
    /// <summary>
    /// This level builder contains the methods needed to display multiple pets in a single scene. Sub-class to handle various scenes.
    /// </summary>
    public class MultiplePetLevelBuilder<T> : PetLevelBuilder where T : Data.MultiplePetSceneData
    {
        #region FIELDS
        /// <summary>
        /// Receives the identifiers, panels and current index this builder sets up.
        /// </summary>
        [SerializeField]
        protected MultiplePetController controller;

        [SerializeField]
        protected ScrollRectSnap scrollSnap;

        /// The content object of the scroll snap. We use this to stretch it depending on the length of the pets loaded
        [SerializeField]
        protected RectTransform scrollContent;

        /// The original pet panel to be replicated
        [SerializeField]
        protected GameObject petPanel;

        /// <summary>
        /// Selects which build path runs; VerticalSlice calls the subclass override.
        /// </summary>
        [SerializeField]
        private DemoMode demoMode = DemoMode.VerticalSlice;

        #endregion

        #region PROPERTIES

        #endregion

        #region METHODS

        protected override void Build()
        {
            // The base logs an error and pauses the editor if no pet was found to build.
            base.Build();

            // The as-cast yields null when the scene data is missing or of another type, and then
            // the default pet is used.
            T sceneData = GameManager.Instance.SceneData as T;
            if (sceneData != null)
            {
                controller.CurrentPetIndex = PetSuite.Instance.GetPetIndexByName(sceneData.TargetPetName);
            }
            else
            {
                controller.CurrentPetIndex = PetSuite.Instance.GetPetIndexByName(PetSuite.Instance.DefaultPetName);
            }

            // A target name not in the suite gives -1, which falls back to the default pet's
            // index.
            if (controller.CurrentPetIndex == -1)
            {
                controller.CurrentPetIndex = PetSuite.Instance.GetPetIndexByName(PetSuite.Instance.DefaultPetName);
            }

            // Replaces buildPet with the pet at the chosen index; a non-null value keeps Start
            // from building again.
            buildPet = PetSuite.Instance.GetPetByIndex(controller.CurrentPetIndex);

            if (demoMode == DemoMode.VerticalSlice)
            {
                BuildVerticalSlice();
            }
            else
            {
                BuildComplete();
            }
        }

        protected virtual void BuildVerticalSlice()
        {

        }

        protected virtual void BuildComplete()
        {
            // Every identifier in the suite gets a panel, in suite order.
            controller.PetIdentifiers = PetSuite.Instance.GetAllPetIdentifiers();

            int petCount = controller.PetIdentifiers.Count;
            scrollContent.sizeDelta = new Vector2(scrollContent.sizeDelta.x * petCount, scrollContent.sizeDelta.y);

            controller.AddPetPanel(petPanel);
            for (int i = 1; i < petCount; i++)
            {
                GameObject copy = Instantiate(petPanel);
                copy.transform.SetParent(petPanel.transform.parent);
                copy.transform.localScale = Vector3.one;
                copy.transform.localPosition = petPanel.transform.localPosition;
                controller.AddPetPanel(copy);
            }
            // Forces a layout pass, so the stretched content and new panels have their positions
            // before the snap.
            Canvas.ForceUpdateCanvases();
            scrollSnap.ScrollToIndex(controller.CurrentPetIndex, true);
            // Needs the panels and current index in place, because each loaded pet is parented
            // into the panel at its index.
            controller.SetupBuffer();

            PostBuild();
        }

        /// <summary>
        /// Empty here; subclasses finish their scene setup in it.
        /// </summary>
        protected virtual void PostBuild()
        {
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
