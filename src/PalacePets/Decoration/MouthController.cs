#region

using UnityEngine;
using UnityEngine.UI;

#endregion

namespace PalacePets.Decoration
{
    /// <summary>
    /// Tracks mouth state; base calls do nothing when the mouth is already in the requested state.
    /// </summary>
    [RequireComponent(typeof (Image))]
    public abstract class MouthController : MonoBehaviour
    {
        protected Image mouth;

        [HideInInspector]
        public bool IsClosed = true;

        /// <summary>
        /// Overrides call the base first and then act even if base returned early, because base
        /// cannot stop the caller.
        /// </summary>
        public virtual void OpenMouth()
        {
            if (!this.IsClosed)
            {
                return;
            }

            //You should always override this and then call the base class first. a bit like the start function
            //then add on whatever you need
            this.IsClosed = false;
        }

        public virtual void CloseMouth()
        {
            if (this.IsClosed)
            {
                return;
            }

            //You should always override this and then call the base class first. a bit like the start function
            //then add on whatever you need
            this.IsClosed = true;
        }
    }
}
