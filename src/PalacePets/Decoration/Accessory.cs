#region

using PalacePets.Audio;
using RenmeVia.Helpers;
using UnityEngine;
using UnityEngine.EventSystems;

#endregion

namespace PalacePets.Decoration
{
    /// <summary>
    /// Accessory Class : sticks up on head and body
    /// </summary>
    public class Accessory : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        /// <summary>
        /// Release speed, compared against the pointer delta magnitude of the last drag event; a
        /// faster flick than this swipes the accessory away instead of placing it.
        /// </summary>
        [SerializeField] private float speedForSwipeAway = 65;
        /// <summary>
        /// Scales the release speed into the per-frame fly-away distance, e.g. a delta of 100 with
        /// 0.5 moves it 50 units every frame.
        /// </summary>
        [SerializeField] private float swipeAwayModifier = 0.5f; //Made public so we can balance it to feel better

        private Vector3 touchOffset;
        private bool isSwipedAway; //Whether or not it was swiped away
        private Vector3 swipeDirection;
        private Vector3 lastPosition;
        private float swipeAwaySpeedMultiplier = 1; //The speed multiplier at which the accessory is swiped away

        /// <summary>
        /// Stores the grab offset so the accessory keeps its position relative to the finger
        /// instead of snapping its pivot under it.
        /// </summary>
        public void OnBeginDrag(PointerEventData eventData)
        {
            //Save the offset at which we touched the object and use it when dragging
            this.touchOffset = this.transform.position -
                               Camera.main.ScreenToWorldPoint(Input.mousePosition);
        }

        public void OnDrag(PointerEventData eventData)
        {
            //Change its position to the mouse position
            Vector3 newPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition) + this.touchOffset;
            this.transform.position = newPosition;
        }

        /// <summary>
        /// A fast swipe wins over placement: the accessory flies off and is destroyed after one
        /// second; otherwise it is removed at once if CancelAccessory says so, or kept where
        /// dropped.
        /// </summary>
        public void OnEndDrag(PointerEventData eventData)
        {
            //Dropped below the cancel line? then remove the accessory
            bool isCancelled = Singleton<SlideUpPanelManager>.Instance.CancelAccessory(this.transform);

            //Calculate the world position touched
            Vector3 worldPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition) +
                                         this.touchOffset;

            // Only the delta of the final drag event is tested, so a slow drag ending in a quick
            // flick still counts as a swipe.
            if (eventData.delta.magnitude > speedForSwipeAway)
            {
                //Check if our delta is over this amount then remove it (end drag pos - begin drag pos)
                Singleton<DecorationGameManager>.Instance.DestroyAccessory(this.gameObject, 1f);
                this.isSwipedAway = true;
                // Direction from the current position toward the last pointer point; if both
                // coincide the normalized vector is zero and the accessory stays put until
                // destroyed.
                this.swipeDirection = worldPosition - this.transform.position;
                this.swipeAwaySpeedMultiplier = eventData.delta.magnitude *
                                                this
                                                    .swipeAwayModifier; //Set the speed multiplier to be higher the faster they swiped it away
                ((DecorationAudioManager)Singleton<AudioManager>.Instance).PlayRemoveAccessory();
            }
            else if (isCancelled)
            {
                // Removed from the accessory list immediately, so it is never saved for the reveal
                // scene.
                Singleton<DecorationGameManager>.Instance.DestroyAccessory(this.gameObject, 0f);
                ((DecorationAudioManager)Singleton<AudioManager>.Instance).PlayRemoveAccessory();
            }
            else
            {
                ((DecorationAudioManager)Singleton<AudioManager>.Instance).PlayRandomAccessoryReaction();
                ((DecorationAudioManager)Singleton<AudioManager>.Instance).PlayPlaceAccessory();
            }
        }

        private void Update()
        {
            if (this.isSwipedAway)
            {
                // Moves a fixed distance per frame, not per second, so fly-away speed depends on
                // frame rate.
                this.transform.position += this.swipeDirection.normalized * this.swipeAwaySpeedMultiplier;
            }
        }
    }
}
