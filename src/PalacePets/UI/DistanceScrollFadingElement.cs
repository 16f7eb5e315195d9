/*
 * Fades a scroll element according to the snap scroller's drag state. While dragging, the element
 * is visible only when its index is both the target and the selected index, fading out as
 * normalizedInterItemScrollProgress grows. After a release, it fades in from 0 to 1 over lerpTime
 * seconds.
 */
using UnityEngine;

namespace PalacePets.UI
{

    public class DistanceScrollFadingElement : ScrollFadingElement
    {
        [SerializeField]
        protected float lerpTime = 0.5f;

        protected bool calculateTransparency = true;

        private float timeToStartLerp = 0;

        protected bool previousIsDragging = false;

        protected bool hasSetupIndex = false;

        protected override void CalculateTransparency()
        {
            // On the first call the element takes the scroller's current selection as its index.
            if(!hasSetupIndex)
            {
                index = scrollSnap.selectedIndex;
                hasSetupIndex = true;
            }
            
            // Drag start and drag end are detected by comparing IsDragging with the value saved at
            // the end of the last call.
            if (scrollSnap.IsDragging && !previousIsDragging)
            {
                index = scrollSnap.selectedIndex;
                calculateTransparency = true;
            }

            if (!scrollSnap.IsDragging && previousIsDragging)
            {
                index = scrollSnap.selectedIndex;
                calculateTransparency = false;
                // Records the release time as the starting point of the fade-in.
                timeToStartLerp = Time.timeSinceLevelLoad;
            }

            if(calculateTransparency)
            {
                if(scrollSnap.targetIndex == index && scrollSnap.selectedIndex==index)
                {
                    // For example, a progress of 0.25 between items gives transparency 0.75.
                    SetTransparency(1 - scrollSnap.normalizedInterItemScrollProgress);
                }
                else
                {
                    SetTransparency(0);
                }
            }
            else
            {
                // Mathf.Lerp clamps its factor, so with lerpTime 0.5 the value is 0.5 at 0.25 s
                // after release and stays at 1 from 0.5 s on.
                SetTransparency(Mathf.Lerp(0, 1, ((Time.timeSinceLevelLoad - timeToStartLerp) / lerpTime)));
            }

            previousIsDragging = scrollSnap.IsDragging;
        }
    }
}
