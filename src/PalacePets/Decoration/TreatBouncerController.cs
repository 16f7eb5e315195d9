/*
 * Plays a treat's flight as a chain of bounces: off the right wall, then the left wall, then into
 * the pet's mouth, or starting from the left wall. The time the pet needs before its mouth is
 * ready is read in Build and split into bounce durations, with 1.25 seconds choosing between two
 * sets of ratios. Build is expected to run first, since timerBeforeTreat is zero until then.
 */
using UnityEngine;
using RenmeVia.Helpers;

namespace PalacePets.Decoration
{
    public class TreatBouncerController : Singleton<TreatBouncerController>
    {
        #region Variables
        [SerializeField] private FeedingBounce right;
        [SerializeField] private FeedingBounce left;
        [SerializeField] private FeedingBounce mouth;
        private float timerBeforeTreat;
        #endregion

        #region Public Methods
        public void Build(GameObject pet)
        {
            PetAnimationController animationController = pet.GetComponent<PetAnimationController>();

            timerBeforeTreat = animationController.SecondsBeforeMouthTreatReady;

            // For example, 1.0 s gives side bounces of 0.55 s and a mouth bounce of 0.45 s, while
            // 2.0 s gives 0.75 s and 0.5 s.
            if (timerBeforeTreat <= 1.25f)
            {
                left.Duration = right.Duration = 0.55f * animationController.SecondsBeforeMouthTreatReady;
                mouth.Duration = 0.45f * animationController.SecondsBeforeMouthTreatReady;
            }
            else
            {
                left.Duration = right.Duration = 0.375f * animationController.SecondsBeforeMouthTreatReady;
                mouth.Duration = 0.25f * animationController.SecondsBeforeMouthTreatReady;
            }

            mouth.transform.localPosition = animationController.Mouth.localPosition;
        }

        public void PlayRightWallBounce()
        {
            // With a long wait, the pet's Treat animation starts at the first bounce. With a short
            // wait, PlayLeftAfterRight starts it at the second bounce.
            if (timerBeforeTreat > 1.25f)
            {
                right.Duration = 0.375f * timerBeforeTreat;
                StartTreatAnimation();
            }
            else
            {
                right.Duration = 0.55f * timerBeforeTreat;
            }

            // When the right bounce finishes it calls PlayLeftAfterRight, which runs the left
            // bounce and then the mouth bounce.
            right.StartBounce(2, Vector3.one, false, PlayLeftAfterRight);
            PetAnimationController.Instance.IsFeeding = true;
        }

        public void PlayLeftWallBounce()
        {
            // Starting from the left wall always uses the short-wait ratios and starts the Treat
            // animation at once, whatever the wait.
            left.Duration = 0.55f * timerBeforeTreat;
            mouth.Duration = 0.45f * timerBeforeTreat;

            StartTreatAnimation();

            left.StartBounce(-3, new Vector3(0.7f, 0.7f, 1f), false, PlayMouthBounce);
            PetAnimationController.Instance.IsFeeding = true;
        }

        public void PlayMouthBounce()
        {
            mouth.StartBounce(4, new Vector3(0.4f, 0.4f, 1f), true, null);
        }



        #endregion

        #region Private Methods

        private void StartTreatAnimation()
        {
            // Plays the Treat state on the Animator layer named Treat, on the pet held by
            // DecorationGameManager.
            int treatLayerIndex = DecorationGameManager.Instance.Pet.GetComponent<Animator>().GetLayerIndex("Treat");
            DecorationGameManager.Instance.Pet.GetComponent<Animator>().Play("Treat", treatLayerIndex);
        }

        private void PlayLeftAfterRight()
        {
            if (timerBeforeTreat <= 1.25f)
            {
                StartTreatAnimation();
            }
            left.StartBounce(-3, new Vector3(0.7f, 0.7f, 1f), false, PlayMouthBounce);
            PetAnimationController.Instance.IsFeeding = true;

            left.Duration = ((timerBeforeTreat <= 1.25f) ? 0.55f : 0.3755f) * timerBeforeTreat;
            mouth.Duration = ((timerBeforeTreat <= 1.25f) ? 0.45f : 0.25f) * timerBeforeTreat;
        }
        #endregion
    }
}
