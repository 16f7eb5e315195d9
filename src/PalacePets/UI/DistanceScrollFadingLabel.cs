/*
 * Fades a label and its child Text by the snap scroller's state. The label fades in over lerpTime
 * when a drag ends, or when the selection changes while not dragging, provided this label's index
 * is the target. Otherwise it follows 1 minus normalizedInterItemScrollProgress, or 0 when it is
 * not the selected target.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PalacePets.UI
{

    public class DistanceScrollFadingLabel : ScrollFadingElement
    {
        [SerializeField]
        protected float lerpTime = 0.5f;

        private float timeToStartLerp = 0;

        private bool previousIsDragging = false;

        private bool enableLerp = false;

        private Text textToFade;

        private void Start()
        {
            textToFade = transform.GetComponentInChildren<Text>();
            // Selection changes arm or cancel the fade-in through ScrollChanged.
            scrollSnap.SelectedItemChanged += ScrollChanged;
        }

        protected override void CalculateTransparency()
        {
            // On release, the fade-in starts only if this label is both the target and the
            // selected item.
            if(previousIsDragging && !scrollSnap.IsDragging)
            {
                if(index == scrollSnap.targetIndex && index==scrollSnap.selectedIndex)
                {
                    enableLerp = true;
                    timeToStartLerp = Time.timeSinceLevelLoad;
                }
            }

            // A new drag stops the fade-in and switches back to following scroll progress.
            if(!scrollSnap.IsDragging && enableLerp)
            {
                SetTransparency(Mathf.Lerp(0, 1, ((Time.timeSinceLevelLoad - timeToStartLerp) / lerpTime)));
            }
            else
            {
                if (scrollSnap.targetIndex == index && scrollSnap.selectedIndex==index)
                {
                    SetTransparency(1 - scrollSnap.normalizedInterItemScrollProgress);
                }
                else
                {
                    SetTransparency(0);
                }
            }
            
            previousIsDragging = scrollSnap.IsDragging;
        }

        protected override void SetTransparency(float normalisedTransparencyValue)
        {
            base.SetTransparency(normalisedTransparencyValue);

            // The base transparency is always applied; the child Text is only updated if one was
            // found in Start.
            if(textToFade==null)
            {
                return;
            }

            if (invertTransparency)
            {
                // With inversion, for example, a value of 0.3 gives an alpha of 0.7.
                normalisedTransparencyValue = 1-normalisedTransparencyValue;
            }

            textToFade.color = new Color(textToFade.color.r, textToFade.color.g, textToFade.color.b, normalisedTransparencyValue);
        }

        private void ScrollChanged(int scrollIndex)
        {
            // A selection change clears the fade-in unless this label is the target and no drag is
            // active.
            if(index==scrollSnap.targetIndex && !scrollSnap.IsDragging)
            {
                enableLerp = true;
                timeToStartLerp = Time.timeSinceLevelLoad;
            }
            else
            {
                enableLerp = false;
            }
        }
    }
}
