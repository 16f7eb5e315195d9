/*
 * Defines comb poses that AnimationController picks by Angle. Each controller names the animation
 * state to play, says whether OnCombComplete resets at once, and reshapes the pet part's target
 * transform in Brush. The variants bring the target to the front, set its scale, set its z
 * rotation, or run a list of other controllers in order.
 */
#region

using UnityEngine;

#endregion

namespace PalacePets.Decoration
{
    public class BringToFrontCombController : CombController
    {
        public override void Brush(AnimationController animationController)
        {
            this.GetTargetTransform(animationController).SetAsLastSibling();
        }
    }

    public abstract class CombController : MonoBehaviour
    {
        [SerializeField] protected float angle;
        [SerializeField] private bool instantResetOnComplete;
        [SerializeField] private string animationString = "Comb";

        public float Angle
        {
            get { return this.angle; }
            set { this.angle = value; }
        }

        public string AnimationString
        {
            get { return this.animationString; }
        }

        public bool InstantResetOnComplete
        {
            get { return this.instantResetOnComplete; }
        }

        public abstract void Brush(AnimationController animationController);

        protected Transform GetTargetTransform(AnimationController animationController)
        {
            // Same parent-or-self rule as AnimationController's target, so poses land on the
            // transform that its resets restore.
            return animationController.transform.parent.name.Contains("Parent")
                ? animationController.transform.parent
                : animationController.transform;
        }
    }

    public class CompoundCombController : CombController
    {
        [SerializeField] private CombController[] combControllers;

        public override void Brush(AnimationController animationController)
        {
            for (int i = 0; i < this.combControllers.Length; i++)
            {
                // Nested Brush calls run in array order, so later ones override earlier changes to
                // the same property.
                combControllers[i].Brush(animationController);
            }
        }
    }

    public class FlipCombController : CombController
    {
        [SerializeField] private Vector2 axis = new Vector2(1, 1);

        public override void Brush(AnimationController animationController)
        {
            // An axis of (1, -1) flips the target vertically, which OnCombComplete detects through
            // scale y.
            this.GetTargetTransform(animationController).localScale = axis;
        }
    }

    public class RotationCombController : CombController
    {
        [Range(-180, 180)]
        [SerializeField]
        private float offset;

        public override void Brush(AnimationController animationController)
        {
            // Example: angle 45 with offset -15 sets z to 30 degrees.
            this.GetTargetTransform(animationController).eulerAngles = new Vector3(0, 0, this.angle + this.offset);
        }
    }
}
