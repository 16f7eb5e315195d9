/*
 * Central singleton for the pet in the decoration game. It relays animation events to child
 * AnimationControllers by name, resets Animator layers, tracks treat feeding and shows one
 * accessory set at a time. activeSet holds the shown set's index, with -1 meaning none, and every
 * set query checks it first. Mouth calls go through the assigned MouthController. Awake reshapes
 * the pedestal child that DecorationGameManager measures reveal positions against.
 */
#region

using PalacePets.Audio;
using RenmeVia.Helpers;
using UnityEngine;
using UnityEngine.UI;

#endregion

namespace PalacePets.Decoration
{
    /// <summary>
    /// Handles the animation for the pet during the Decoration Game
    /// </summary>
    public class PetAnimationController : Singleton<PetAnimationController>
    {
        /// <summary>
        /// True while a treat is being eaten; it blocks OpenMouth and is cleared by ResetTreat.
        /// </summary>
        public bool IsFeeding;
        [SerializeField] private Transform[] accessorySets;
        [SerializeField] private Transform mouthTreatPosition;
        [SerializeField] private MouthController mouthController;

        [SerializeField]
        [InspectorButton("OpenMouth")]
        private bool openMouth;

        [InspectorButton("CloseMouth")]
        [SerializeField]
        private bool closeMouth;

        /// <summary>
        /// Index into accessorySets of the visible set, or -1 when none is shown.
        /// </summary>
        private int activeSet = -1;
        [SerializeField] private float secondsBeforeMouthTreatReady = 1;

        public Transform Mouth
        {
            get { return this.mouthTreatPosition; }
        }

        public float SecondsBeforeMouthTreatReady
        {
            get { return this.secondsBeforeMouthTreatReady; }
        }

        /// <summary>
        /// Animation events pass the child's name, and that child's AnimationController then
        /// finishes its comb.
        /// </summary>
        public void ResetChildAfterAnimation(string childName) //Called from animation events, don't remove
        {
            this.transform.FindChild(childName).GetComponent<AnimationController>().OnCombComplete();
        }

        public void ResetChildAfterDry(string childName)
        {
            this.transform.FindChild(childName).GetComponent<AnimationController>().ResetAfterDry();
        }

        public void SetBackToDefault()
        {
            Animator animator = GetComponent<Animator>();

            //Start at 1 because 0 is the brain and you never want it only called once on scene load
            //We now have body, fur, clothing, clotingInteractive, accessories, accessoriesInteractive
            for (int i = 1; i < animator.layerCount; i++)
            {
                animator.Play("Default", i);
            }
        }

        public void ResetTreat()
        {
            this.IsFeeding = false;
            if (TreatButton.CurrentTreat != null)
            {
                // Destroys the treat object still in flight.
                Destroy(TreatButton.CurrentTreat);
                TreatButton.CurrentTreat = null;
            }
        }

        public void FinishedTreat()
        {
            ResetTreat();

            ((DecorationAudioManager)AudioManager.Instance).PlayRandomSnackReaction();
        }

        public void DisplayNextSet()
        {
            // Cycles through the sets and then none: with 3 sets the index goes -1, 0, 1, 2, then
            // back to -1.
            int indexToDisplay = this.activeSet + 1 == this.accessorySets.Length ? -1 : this.activeSet + 1; //-1 will dissable all sets
            this.DisplaySet(indexToDisplay);
        }

        public void DisplaySet(int index = -1)
        {
            // Every set is toggled, so at most one stays active; -1 or any index outside the array
            // hides them all.
            for (int i = 0; i < this.accessorySets.Length; i++)
            {
                bool isActive = i == index;
                this.accessorySets[i].gameObject.SetActive(isActive);
            }

            activeSet = index;
        }

        public void ChangeSetAlpha(float alpha)
        {
            if (this.activeSet != -1)
            {
                var image = this.accessorySets[this.activeSet].GetComponent<Image>();
                // Replaces the whole color, so any tint becomes white and only the alpha is kept.
                image.color = new Color(1, 1, 1, alpha);
            }
        }

        public Transform GetActiveSet()
        {
            return this.activeSet == -1 ? null : this.accessorySets[this.activeSet];
        }

        public string GetShinySetSpriteName()
        {
            if (this.activeSet == -1)
            {
                // An empty name tells GenerateRevealSceneData there is no set to save.
                return string.Empty;
            }
            return "shiny_" + this.GetActiveSet().GetComponent<Image>().sprite.name;
        }

        public void OpenMouth()
        {
            // The error is logged both when no controller is assigned and when IsFeeding is true.
            if (this.mouthController != null && !this.IsFeeding)
            {
                this.mouthController.OpenMouth();
            }
            else
            {
                Debug.LogError("Mouth Controller not set up");
            }
        }

        public void CloseMouth()
        {
            if (this.mouthController != null)
            {
                this.mouthController.CloseMouth();
            }
            else
            {
                Debug.LogError("Mouth Controller not set up");
            }
        }

        protected override void Awake()
        {
            base.Awake();

            //Conform the pedestal to the pet size and position
            this.transform.FindChild("pedestal").GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0);
            this.transform.FindChild("pedestal").transform.position += new Vector3(0, -149); //Adjusting this down because it was too high
        }
    }
}
