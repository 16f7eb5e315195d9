/*
 * Advances the pet's accessory set each time NextSet is called, leaving the cycling to
 * PetAnimationController.
 */
#region

using RenmeVia.Helpers;
using UnityEngine;
using UnityEngine.UI;

#endregion

namespace PalacePets.Decoration
{
    public class PresetsButton : Singleton<PresetsButton>
    {
        public Sprite[] SetSprites;
        [SerializeField] private Image setImage;
        private int currentIndex;

        public void NextSet()
        {
            Singleton<PetAnimationController>.Instance.DisplayNextSet();
        }
    }
}
