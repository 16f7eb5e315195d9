/*
 * Carousel snap that, unlike its base, lets the ScrollRect's own inertia carry it across several
 * items after a release, and settles only once the content slows. A release just marks the scroll
 * as Scrolling. Each frame, HandleScrolling picks the item nearest in the direction of travel and
 * fires a midpoint event whenever a new item is passed. Below thresholdVelocity it fixes one
 * target, damps toward it and, on arrival, stops, updates ScrollInfo and fires the change events.
 * The base CheckPosition snap is switched off, so this path alone settles the scroll.
 */
using UnityEngine;

namespace PalacePets.UI
{
    public class MultipleItemScrollSnap : ScrollSnap
    {
        private Vector2 childPosition;
        private float childX = 0.0f;
        /// <summary>
        /// Index of the last item a midpoint event was fired for, used to detect when travel has
        /// passed a new item.
        /// </summary>
        private int lastMidpointIndexFired = 0;
        /// <summary>
        /// Set when the settle target is picked and cleared on release, so the target stays fixed
        /// while damping.
        /// </summary>
        private bool hasSetChild = false;

        public override void SetCurrentChild(int currentChild, bool snapToPosition = true)
        {
            base.SetCurrentChild(currentChild, snapToPosition);
        }

        protected override void ClickEndNavigation(float velocity, float displacement)
        {
            // Velocity and displacement are ignored; the ScrollRect's inertia alone decides how
            // far the content travels before settling.
            hasSetChild = false;

            scrollState = ScrollState.Scrolling;
        }

        public override void CheckPosition(Vector2 position)
        {
            // Not needed as we aren't relying on the scroll stopping/snapping to know where position is.
        }

        protected override void HandleScrolling()
        {
            if (!mouseDown && scrollState == ScrollState.Scrolling)
            {
                int closetIndex = GetIndexFromNormalisedPositionVectorBasedOnMovementDirection(scrollRect.normalizedPosition, scrollRect.velocity.x);
                bool direction = MaintainedMidpointDirection(scrollRect.velocity.x, closetIndex);

                if (direction)
                {
                    // Clearing the flag lets FireMidpointEvents fire again for every newly passed
                    // item, not just once per release.
                    hasFiredHalfWayEvent = false;
                    FireMidpointEvents(closetIndex);
                    lastMidpointIndexFired = closetIndex;
                }

                if (Mathf.Abs(scrollRect.velocity.x) < thresholdVelocity)
                {
                    if (!hasSetChild)
                    {
                        // when scrolling right and paging down, currentChild doesn't get updated in the click events, so do that here.
                        currentChild = closetIndex;

                        // With 5 children and closetIndex 3, childX is 3 / 4 = 0.75; a single child
                        // sits at 0.
                        childX = childCount > 1 ? (float)currentChild / (float)(childCount - 1) : 0.0f;
                        childPosition = new Vector2(childX, scrollRect.normalizedPosition.y);

                        hasSetChild = true;
                    }

                    scrollRect.normalizedPosition = Vector2.SmoothDamp(scrollRect.normalizedPosition, childPosition, ref velocityTest, Time.deltaTime * snapTimeMultiplier);

                    // on reaching a normalised position of the transform, then stop
                    if (Mathf.Abs(scrollRect.horizontalNormalizedPosition - childX) < thresholdSnapDistance)
                    {
                        scrollRect.normalizedPosition = childPosition;
                        scrollRect.StopMovement();
                        scrollState = ScrollState.Idle;
                        UpdateScrollInfo();
                        FireCompleteEvents();
                    }
                }
            }
        }

        protected int GetIndexFromNormalisedPositionVector(Vector2 position)
        {
            return Mathf.RoundToInt(position.x * (childCount - 1));
        }

        protected int GetIndexFromNormalisedPositionVectorBasedOnMovementDirection(Vector2 position, float velocityX)
        {
            // NOTE: Scroll speeds are wildly different when moving in different directions. We receive a positive value from button control and a negative one from drag movement
            // This means that when moving right and clicking the button, the current child isn't updated enough to pick up the new items. This fixes that issue.
            if (velocityX > 0.0f)
            {

                // With 5 children at x 0.6 the raw index is 2.4: positive velocity gives 2, zero
                // or negative velocity gives 3.
                // Clamped, as elastic overscroll carries x past 0 or 1.
                int flooredIndex = Mathf.FloorToInt(position.x * (childCount - 1));
                return Mathf.Clamp(flooredIndex, 0, childCount - 1);
            }
            else
            {
                int ceiledIndex = Mathf.CeilToInt(position.x * (childCount - 1));
                return Mathf.Clamp(ceiledIndex, 0, childCount - 1);
            }
        }

        protected bool MaintainedMidpointDirection(float velocityX, int index)
        {
            if (Mathf.Abs(velocityX) < thresholdVelocity)
            {
                return false;
            }
            else
            {
                if (velocityX > 0.0f)
                {
                    // Example: last fired 3, velocity.x 120 and index 2 give true, so a new
                    // midpoint event fires and 2 is recorded.
                    return index < lastMidpointIndexFired;
                }
                else
                {
                    return index > lastMidpointIndexFired;
                }
            }
        }
    }
}
