/*
 * Drives one animated pet part on a single Animator layer, playing its soft dry, dry, wet, comb
 * and idle states and restoring its transform afterwards. Start finds the parent Animator, one
 * CombController per child and a target transform, then saves the target's sibling index. PlayComb
 * asks the nearest-angle CombController to pose the target. OnCombComplete, reached through
 * PetAnimationController animation events, either resets at once or sets up a five-step spin that
 * Update runs until Reset restores rotation, scale and sibling order. Update also counts idle time
 * and plays the idle state when it runs out.
 */
#region

using System.Linq;
using UnityEngine;

#endregion

namespace PalacePets.Decoration
{
    public class AnimationController : MonoBehaviour
    {
        /// <summary>
        /// Trigger name that StopDry sets on the Animator to leave the dry state.
        /// </summary>
        [SerializeField] protected string endDryTrigger;
        [SerializeField] protected int animationLayer;
        protected Animator animator;
        private int siblingIndex;
        private CombController[] combControllers;
        [Header("0 disables idle animation")]
        [SerializeField] private float timeBeforIdle;
        /// <summary>
        /// Seconds spent in the Default state since the last idle play; it goes back to 0 each time
        /// Idle plays.
        /// </summary>
        private float idleCount;
        [SerializeField] private bool bringToFrontDuringDry;
        /// <summary>
        /// Copied from the chosen CombController in PlayComb and read by OnCombComplete.
        /// </summary>
        private bool instantResetAfterComb;
        private bool isRotatingBackAfterComb;
        /// <summary>
        /// Degrees moved per frame during the post-comb spin, with rotationDirection as its sign;
        /// OnCombComplete sets both.
        /// </summary>
        private float rotationPerFrame;
        private int rotationDirection;
        /// <summary>
        /// Transform that combing, drying and the resets act on: the parent when the parent's name
        /// contains "Parent", otherwise this object. CombController.GetTargetTransform uses the
        /// same rule, so Brush poses the same transform these resets restore.
        /// </summary>
        private Transform target;

        public int AnimationLayer
        {
            get { return this.animationLayer; }
        }

        public Animator Animator
        {
            get { return this.animator; }
        }

        public void PlaySoftDry()
        {
            // SoftDryStart starts only when the layer is not already in SoftDry, so repeated calls
            // don't restart it.
            if (!animator.GetCurrentAnimatorStateInfo(this.animationLayer).IsName("SoftDry"))
            {
                this.animator.Play("SoftDryStart", this.animationLayer);
            }
        }

        public void PlayDry()
        {
            if (!animator.GetCurrentAnimatorStateInfo(this.animationLayer).IsName("Dry"))
            {
                this.animator.Play("DryStart", this.animationLayer);
                // Making the target the last sibling draws it over its siblings; ResetAfterDry
                // puts it back at the index saved in Start.
                if (this.bringToFrontDuringDry)
                {
                    this.target.SetAsLastSibling();
                }
            }
        }

        public void ResetAfterDry()
        {
            this.target.eulerAngles = Vector3.zero;
            this.target.localScale = Vector3.one;
            this.target.SetSiblingIndex(this.siblingIndex);
        }

        public void PlayComb(float angle)
        {
            //Get the CombController that has the smallest angle diff
            CombController combController = this.combControllers.OrderBy(n => Mathf.Abs(angle - n.Angle))
                .FirstOrDefault();

            // Brush poses the target before the comb animation starts playing.
            combController.Brush(this);

            this.animator.Play(combController.AnimationString, this.animationLayer);
            this.instantResetAfterComb = combController.InstantResetOnComplete;
        }

        public bool IsCombing()
        {
            // Checks every Animator layer, not only this part's layer, so a Comb state on any
            // layer counts.
            for (int i = 0; i < this.animator.layerCount; i++)
            {
                if (this.animator.GetCurrentAnimatorStateInfo(i).IsName("Comb"))
                {
                    return true;
                }
            }

            return false;
        }

        public void OnCombComplete()
        {
            if (this.instantResetAfterComb)
            {
                this.Reset();
                return;
            }

            this.isRotatingBackAfterComb = true;
            // For a vertically flipped target (scale y of -1) the step is worked out from the
            // angle minus 90.
            float rotateFromAngle = target.localScale.y == -1 ? 90 : 0;
            // Example: z of 300 with no flip gives (360 - 300) / 5 = 12 degrees per frame; with
            // direction -1 Update adds 12 each frame until the angle wraps past 360 to 0, and then
            // Reset runs.
            this.rotationPerFrame = (360 - (this.target.eulerAngles.z - rotateFromAngle) % 360) / 5; //5 is the nuber of frames we want it to rotate
            // Angles under 180 spin back by decreasing z, others by increasing it.
            this.rotationDirection = this.target.eulerAngles.z % 360 < 180 ? 1 : -1;
        }

        public void StopDry()
        {
            animator.SetTrigger(this.endDryTrigger);
        }

        private void Start()
        {
            this.animator = GetComponentInParent<Animator>();
            // One slot per child; a child without a CombController leaves its slot null.
            this.combControllers = new CombController[this.transform.childCount];
            for (int i = 0; i < this.transform.childCount; i++)
            {
                combControllers[i] = this.transform.GetChild(i).GetComponent<CombController>();
            }

            //Set the rotation target, normally it will be the parent of the parent of this object
            this.target = this.transform.parent.name.Contains("Parent") ? this.transform.parent : this.transform;

            //Save its sibling index to reset to when combing if needed
            this.siblingIndex = this.target.GetSiblingIndex();
        }

        private void OnTriggerEnter2D(Collider2D collider)
        {
            ParticleSystem particleSystem = collider.GetComponent<ParticleSystem>();
            // Only a colliding object with a playing ParticleSystem makes the part wet; a stopped
            // or absent system is ignored.
            if (particleSystem && particleSystem.isPlaying)
            {
                //Wash please
                this.animator.Play("Wet", this.animationLayer);
            }
        }

        void Update()
        {
            if (this.IdleAnimationApplicable())
            {
                //Add to the idle count and do the idle anim when necessary
                this.idleCount += Time.deltaTime;
                if (this.idleCount >= this.timeBeforIdle)
                {
                    this.animator.Play("Idle");
                    this.idleCount = 0;
                }
            }

            if (this.isRotatingBackAfterComb)
            {
                // Steps while the remaining angle exceeds one step; the last partial step is
                // replaced by Reset snapping rotation to zero.
                if (target.eulerAngles.z % 360 > this.rotationPerFrame)
                {
                    this.target.eulerAngles -= new Vector3(0, 0, this.rotationPerFrame * this.rotationDirection);
                }
                else
                {
                    Reset();
                }
            }
        }

        /// <summary>
        /// Restores the same state as ResetAfterDry and also ends any post-comb spin.
        /// </summary>
        private void Reset()
        {
            this.target.eulerAngles = Vector3.zero;
            this.target.localScale = Vector3.one;
            this.target.SetSiblingIndex(this.siblingIndex);
            this.isRotatingBackAfterComb = false;
        }

        private bool IdleAnimationApplicable()
        {
            // Idle runs only when timeBeforIdle is nonzero, the scroll snap is not on panel 3, and
            // this layer sits in Default.
            return this.timeBeforIdle != 0 && DecorationScrollSnap.Instance.CurrentPanel != 3 && //Not on dress up panel
                   this.animator.GetCurrentAnimatorStateInfo(this.animationLayer).IsName("Default");
        }
    }
}
