/*
 * Each frame, once the controller reports that the pet at the current index has loaded, this tints
 * a set of UI images between the gallery colours of the pets at the scroll snap's previous and
 * next indices. It also feeds those pets' castle textures and a fading alpha into a private copy
 * of the window material. The first such frame paints the background from the selected pet alone.
 * It reads pets through the MultiplePetController singleton cast to PetSelectController, so it
 * only works in the pet select scene.
 */
using PalacePets.Pets;
using RenmeVia.Helpers;
using RenmeVia.UI;
using UnityEngine;
using UnityEngine.UI;

namespace PalacePets.PetSelect
{
    /// <summary>
    /// Fades a collection of UI images between various colours, as the pet scroll snap slides around.
    /// </summary>
    [RequireComponent(typeof(ScrollRectSnap))]
    public class PetSelectCrossFader : MonoBehaviour 
    {
        #region FIELDS

        // A reference to the scroll snap object
        private ScrollRectSnap scrollSnap;

        /// <summary>
        /// Makes the initial background setup run once, on the first Update after the initial pet
        /// has loaded.
        /// </summary>
        private bool hasSetupInitialPetBackground;

        /// <summary>
        /// Copied from the scroll snap every frame and shared by the castle and colour steps, so
        /// both work on the same pair of panels.
        /// </summary>
        private int lowerIndex;
        private int upperIndex;
        [Header("Images That Will Fade Color")]
        [SerializeField]
        private Image[] colorFadingImages;
        [SerializeField]
        private Image windowImage;
        private Color fromColor;
        private Color toColor;

        /// <summary>
        /// Stays null unless Awake found a material with the castle property; every window step is
        /// skipped then.
        /// </summary>
        private Material windowMaterial;
        /// <summary>
        /// Cached so SetTexture is called only when a neighbour's castle actually changes, not
        /// every frame.
        /// </summary>
        private Texture windowLowerTex;
        private Texture windowUpperTex;

        #endregion

        #region METHODS

        #endregion

        #region UNITY_METHODS

        private void Awake()
        {
            if (windowImage.material != null && windowImage.material.HasProperty("_UpperCastleTex"))
            {
                // The per-frame colour and texture changes go to this copy rather than to the
                // material assigned to the image.
                windowMaterial = Object.Instantiate(windowImage.material);
                windowImage.material = windowMaterial;
            }
        }
        private void OnEnable()
        {
            // RequireComponent keeps a ScrollRectSnap on this object, so the lookup finds one once
            // the fader is enabled.
            if (scrollSnap == null) { scrollSnap = GetComponent<ScrollRectSnap>(); }
        }
        private void Update()
        {
            // Before the current pet loads its panel may be empty, so nothing is faded until then.
            if (MultiplePetController.Instance != null && MultiplePetController.Instance.HasLoadedInitialPet)
            {
                SetupInitialPetBackground();
                lowerIndex = scrollSnap.prevIndex;
                upperIndex = scrollSnap.nextIndex;
                // The castle textures are set first, then the background colour, then the window
                // alpha, all from the same pair of indices.
                SetWindowCastle(lowerIndex, upperIndex, windowMaterial);
                SetBackgroundColorFade();
                SetWindowAlphas();
            }
        }

        private void SetWindowCastle(int indexL, int indexU, Material windowMat)
        {
            if (windowMat != null)
            {
                // A negative index gives a null pet without a lookup, which clears that texture
                // slot; the initial setup passes -1 this way.
                Pet lowerPet = indexL >= 0 ? ((PetSelectController)MultiplePetController.Instance).GetPetFromPanelIndex(indexL) : null;
                Pet upperPet = indexU >= 0 ? ((PetSelectController)MultiplePetController.Instance).GetPetFromPanelIndex(indexU) : null;

                Texture lowerCastle = lowerPet != null ? lowerPet.Castle : null;
                // Compared by reference, so a pet without a castle, or a missing pet, writes a
                // null texture once and then stops.
                if (windowLowerTex != lowerCastle)
                {
                    windowLowerTex = lowerCastle;
                    windowMat.SetTexture("_LowerCastleTex", windowLowerTex);
                }
                
                Texture upperCastle = upperPet != null ? upperPet.Castle : null;
                if (windowUpperTex != upperCastle)
                {
                    windowUpperTex = upperCastle;
                    windowMat.SetTexture("_UpperCastleTex", windowUpperTex);
                }
            }
        }
        /// <summary>
        /// Paints the background images between the colours of the two pets being scrolled between.
        /// </summary>
        private void SetBackgroundColorFade()
        {
            // Used as the Lerp weight: at 0.25 each image is 75% the lower pet's colour and 25%
            // the upper pet's.
            float interproc = scrollSnap.interItemScrollProgress;

            Pet lowerPet = ((PetSelectController)MultiplePetController.Instance).GetPetFromPanelIndex(lowerIndex);
            Pet upperPet = ((PetSelectController)MultiplePetController.Instance).GetPetFromPanelIndex(upperIndex);

            // If either neighbour's pet is not yet instantiated in its panel, the images keep
            // their last colour.
            if (lowerPet != null && upperPet != null)
            {
                Color galleryColLower = lowerPet.Model.GalleryColor;
                Color galleryColUpper = upperPet.Model.GalleryColor;

                for (int i = 0; i < colorFadingImages.Length; i++)
                {    
                    colorFadingImages[i].color = Color.Lerp(galleryColLower, galleryColUpper, interproc);
                }
            }
        }
        /// <summary>
        /// Sets the alphas of our window and shadow mask between swipes.
        /// </summary>
        private void SetWindowAlphas()
        {
            float interproc = scrollSnap.interItemScrollProgress;
            if (windowMaterial != null)
            {
                // Only alpha changes, set to 1 minus the progress: 0.25 gives 0.75, so the window
                // is fully opaque at the lower pet.
                windowMaterial.color = new Color(windowMaterial.color.r, windowMaterial.color.g, windowMaterial.color.b, 1f - interproc);
            }
        }
        private void SetupInitialPetBackground()
        {
            // The flag is set before any work, so this runs once even when the selected panel has
            // no pet yet.
            if (hasSetupInitialPetBackground) { return; }
            hasSetupInitialPetBackground = true;

            int index = scrollSnap.selectedIndex;
            Pet pet = ((PetSelectController)MultiplePetController.Instance).GetPetFromPanelIndex(index);
            // The panel's pet is checked, but the colour is read from the suite model at the same
            // index.
            if (pet != null)
            {
                for (int i = 0; i < colorFadingImages.Length; i++)
                {
                    colorFadingImages[i].color = PetSuite.Instance.GetPetByIndex(index).GalleryColor;
                }
            }


            if (windowMaterial != null)
            {
                windowMaterial.color = new Color(windowMaterial.color.r, windowMaterial.color.g, windowMaterial.color.b, 1f);
                // Starts at full alpha with only the selected pet's castle in the lower slot; -1
                // empties the upper slot.
                SetWindowCastle(index, -1, windowMaterial);
            }
        }
        #endregion
    }
}
