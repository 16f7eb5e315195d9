using UnityEngine;

#region Documentation

/*
 *  This is to reset all animation states that are chilren
 *  from other movement animations. The purpose of this is
 *  to avoid a pet's sporadic movement after it is dressed up.
 */

#endregion

namespace PalacePets.Reveal
{
    public class AnimationStateController : MonoBehaviour
    {
        #region Private Fields

        /// <summary>
        /// Filled in Start, so ResetAnimations before Start throws a NullReferenceException.
        /// </summary>
        private Animator[] childrenAnimators;

        #endregion

        #region Public Methods

        public void ResetAnimations()
        {
            for (int i = 0; i < childrenAnimators.Length; i++)
            {
                int currentStateHash = childrenAnimators[i].GetCurrentAnimatorStateInfo(0).shortNameHash;
                // Restarts the current state from time 0 on layer 0, then the animator is disabled
                // so the pose stays frozen.
                childrenAnimators[i].Play(currentStateHash, 0, 0f);
                childrenAnimators[i].enabled = false;
            }
        }

        #endregion

        #region MonoBehaviour Methods

        private void Start()
        {
            // Get all the animtor components of the children.
            this.childrenAnimators = GetComponentsInChildren<Animator>();
        }

        #endregion
    }
}
