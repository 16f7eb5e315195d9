using UnityEngine;

/*
 * This script has a Color property to set the background the reveal of the pet.
 * We can set that color in the inspector of the prefab of the reveal scene.
 */

namespace PalacePets.Reveal
{
    public class PetColor : MonoBehaviour
    {
        #region Public Properties

        public Color PetBackgroundColor
        {
            // Read by RevealBuilder for the reveal background.
            get { return petBackgroundColor; }
            set { petBackgroundColor = value; }
        }

        /// <summary>
        /// When true the curtains use OverrideColor instead of the pet's gallery colour.
        /// </summary>
        public bool OverrideCurtain
        {
            get { return overrideCurtain; }
        }

        public Color OverrideColor
        {
            get { return overrideColor; }
        }

        #endregion

        #region Private Fields

        [SerializeField] private Color petBackgroundColor;
        [SerializeField] private bool overrideCurtain;
        [SerializeField] private Color overrideColor;

        #endregion
    }
}
