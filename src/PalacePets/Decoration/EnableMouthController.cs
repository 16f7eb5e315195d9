/*
 * Shows the mouth object while open and hides it while closed, after the base class updates
 * IsClosed.
 */
using UnityEngine;

namespace PalacePets.Decoration
{
    public class EnableMouthController : MouthController
    {
        public override void CloseMouth()
        {
            base.CloseMouth();

            this.gameObject.SetActive(false);
        }

        public override void OpenMouth()
        {
            base.OpenMouth();

            this.gameObject.SetActive(true);
        }
    }
}
