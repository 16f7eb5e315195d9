/*
 * Swaps the mouth Image's sprite between open and closed versions, fetching the Image lazily on
 * first use.
 */
#region

using UnityEngine;

#endregion

namespace PalacePets.Decoration
{
    public class SwapMouthController : MouthController
    {
        [SerializeField] private Sprite open, closed;

        public override void CloseMouth()
        {
            base.CloseMouth();

            // Runs even when the base call returned early, so the sprite is reapplied when the
            // mouth is already closed.
            this.CheckForMouth();

            this.mouth.sprite = this.closed;
        }

        public override void OpenMouth()
        {
            base.OpenMouth();
            this.CheckForMouth();

            this.mouth.sprite = this.open;
        }

        private void CheckForMouth()
        {
            if (this.mouth == null)
            {
                this.mouth = GetComponent<UnityEngine.UI.Image>();
            }
        }
    }
}
