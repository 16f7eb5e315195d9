/*
 * Builds the reveal screen for the pet in buildPet and handles its navigation buttons. Build loads
 * the pet's reveal prefab from the pet bundle by identifier and places it on the reveal canvas. It
 * colors the background and curtains from the prefab's PetColor and the pet model, finds the
 * pedestal child, then places the decoration scene's set sprite and accessories on it.
 * PlaceAccessory relies on Build having found the pedestal first. The three Load methods log a
 * navigation event and hand the scene change to the scene relay.
 */
using UnityEngine;
using PalacePets.Pets;
using RenmeVia.Helpers;
using RenmeVia.Helpers.Loading;
using PalacePets.Data;
using PalacePets.Loading;
using PalacePets.Management;
using UnityEngine.UI;
using PalacePets.Relay;
using RenmeVia.Helpers.Systems;

namespace PalacePets.Reveal
{
    public class RevealBuilder : PetLevelBuilder
    {
        #region Private Fields

        [SerializeField] private Canvas revealCanvas;
        [SerializeField] private ScreenshotController screenshotController;
        [SerializeField] private GameObject shinyAccessory;
        [SerializeField] private RevealCurtainAnimations curtainAnimations;
        [SerializeField] private Image backgroundImage;
        private GameObject petPedestal;
        #endregion

        #region PetLevelBuilder Methods

        protected override void Build()
        {
            base.Build();

            // The as cast yields null when the scene data is missing or of another type, and then
            // no accessories are placed.
            DecorationData decData = Singleton<GameManager>.Instance.SceneData as DecorationData;

            string petName = buildPet.Identifier;

            GameObject petReveal = PetBundleManager.LoadReveal<GameObject>(petName);
            Debug.LogFormat("{0} -- {1}", petName, petReveal);

            GameObject petRevealGo = Instantiate(petReveal);
            petRevealGo.name = petReveal.name;
            // Passing false keeps the prefab's local values instead of preserving its world
            // position under the canvas.
            petRevealGo.transform.SetParent(revealCanvas.transform, false);

            // As the last sibling, the reveal is drawn above the canvas's other children.
            petRevealGo.transform.SetAsLastSibling();

            // The reveal prefab must carry a PetColor component, or the next line throws.
            PetColor changeColor = petRevealGo.GetComponent<PetColor>();
            backgroundImage.color = changeColor.PetBackgroundColor;

            Color curtainColor = buildPet.GalleryColor;
            // Alpha is forced to 1 so the curtains are fully opaque whatever the gallery color's
            // alpha is.
            curtainColor.a = 1;

            // A prefab with OverrideCurtain set uses its own color instead of the pet's gallery
            // color.
            if (!changeColor.OverrideCurtain)
            {
                curtainAnimations.SetCurtainColor(curtainColor);
            }
            else
            {
                curtainAnimations.SetCurtainColor(changeColor.OverrideColor);
            }

            // Search for the pet Pedestal
            foreach (Transform child in petRevealGo.transform)
            {
                // Every direct child whose name contains "pet" (case sensitive) replaces the
                // previous match, so the last one becomes the pedestal.
                if (child.name.Contains("pet"))
                {
                    petPedestal = child.gameObject;
                }
            }

            // Placing the set first makes the accessories later siblings, which the UI draws on
            // top.
            if (decData != null)
            {
                // First Layer is Hats or Costumes
                if (!string.IsNullOrEmpty(decData.SetSpriteString))
                {
                    // Passing true makes PlaceAccessory use the set sprite lookup instead of the
                    // accessory lookup.
                    PlaceAccessory(decData.SetSpriteString, decData.SetSpritePosiiton, true);
                }

                // Second Layer is Boots, Necklaces and Wings
                foreach (AccessoryInfo accInfo in decData.Accessories)
                {
                    PlaceAccessory(accInfo.SpriteName, accInfo.Position);
                }
            }

            // Screenshot information
            screenshotController.SetPetModel(buildPet);

            // Analytics
            AnalyticsHelper.LogPageViewAction(buildPet.Name + "_big_reveal");
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Each navigation method logs the source page, the button and the destination before
        /// asking the relay for the scene.
        /// </summary>
        public void LoadGallery()
        {
            AnalyticsHelper.LogNavigationAction(buildPet.Name + "_big_reveal", "gallery_button",
            buildPet.Name + "_gallery");

            Singleton<SceneRelay>.Instance.LoadGallery();
        }

        public void LoadPetSelect()
        {
            AnalyticsHelper.LogNavigationAction(buildPet.Name + "_big_reveal", "home_button",
            "pet_selection");

            Singleton<SceneRelay>.Instance.LoadPetSelect();
        }

        public void LoadDecoration()
        {
            AnalyticsHelper.LogNavigationAction(buildPet.Name + "_big_reveal", "style_button",
            "style_wash");

            Singleton<SceneRelay>.Instance.LoadDecoration();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Needs petPedestal set by Build, with a ShinyPetTextures component on it. The prefab copy
        /// gets the named sprite at native size, is parented to the pedestal, and is placed at
        /// position in the pedestal's local space.
        /// </summary>
        private void PlaceAccessory(string spriteName, Vector2 position, bool isSet = false)
        {
            GameObject accessoryInstance = Instantiate(shinyAccessory);
            Image accessoryImage = accessoryInstance.GetComponent<Image>();

            ShinyPetTextures shinySprites = petPedestal.GetComponent<ShinyPetTextures>();

            Sprite accSprite = isSet ? shinySprites.GetShinySetSprite(spriteName) : shinySprites.GetShinyAccessorySprite(spriteName);
            accessoryImage.sprite = accSprite;

            // SetNativeSize matches the image to the sprite's pixel size, and the unit scale set
            // below keeps those proportions.
            accessoryImage.SetNativeSize();

            Transform petPedestalTransform = petPedestal.transform;
            Vector3 scale = petPedestalTransform.transform.GetChild(0).localScale;
            // This SetParent keeps the world transform, so scale and position are set again in
            // local space right after.
            accessoryInstance.transform.SetParent(petPedestalTransform.transform);

            accessoryInstance.transform.localScale = Vector3.one;
            accessoryInstance.transform.localPosition = position;
        }

        #endregion
    }
}
