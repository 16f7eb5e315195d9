/*
 * Builds the decoration scene for the chosen pet after the base level build. It loads the pet's
 * decoration prefab, places an instance on the main canvas and hands it to the game manager. It
 * then builds the tools, the treat bouncer and the slide-up panel from that instance. A missing
 * prefab logs an error and stops the build before anything is created.
 */
#region

using PalacePets.Loading;
using PalacePets.Pets;
using UnityEngine;

#endregion

namespace PalacePets.Decoration
{
    public class DecorationBuilder : PetLevelBuilder
    {
        private const string PETFILEPATH = "Assets/PalacePets/PetAssets/{0}/Prefabs/";
        private const string PETFILENAME = "{0}_decoration";

        [SerializeField] private SlideUpPanelManager slideUpPanelManager;
        [SerializeField] private PresetsButton presetsButton;
        [SerializeField] private DecorationGameManager gameManager;
        [SerializeField] private Canvas mainCanvas;
        [SerializeField] private TreatBouncerController treatBouncerController;

        protected override void Build()
        {
            base.Build();

            //Load the pet
            GameObject petPrefab = PetBundleManager.LoadDecoration<GameObject>(this.buildPet.Identifier);

            if (petPrefab == null)
            {
                Debug.LogError("No pet prefab found for " + this.buildPet.Identifier);
                return;
            }

            //Instantiate our prefab and parent it to the canvas and set its scale
            gameManager.Pet = Instantiate(petPrefab);
            // worldPositionStays false keeps the prefab's local layout under the canvas, and
            // sibling index 1 makes it the second child of the canvas.
            gameManager.Pet.transform.SetParent(this.mainCanvas.transform, false);
            gameManager.Pet.transform.localScale = Vector2.one;
            gameManager.Pet.transform.SetSiblingIndex(1);

            //Build the tools (drag n drop soap)
            gameManager.GetComponent<ToolManager>().BuildTools(this.buildPet);

            // Pet is assigned first because this and the later builders read it from the game
            // manager.
            this.treatBouncerController.Build(gameManager.Pet);

            //Build the slide up menu
            this.slideUpPanelManager.Build(this.buildPet, gameManager.Pet.GetComponent<PetTextures>());

            //Disable multi touch
            Input.multiTouchEnabled = false;
        }
    }
}
