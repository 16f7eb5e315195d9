/*
 * Base for UI graphics whose alpha follows a ScrollRectSnap. Each frame, Update calls the
 * overridable CalculateTransparency, which subclasses fill in; it passes a 0 to 1 value to
 * SetTransparency. The base hook does nothing.
 */
using UnityEngine;
using RenmeVia.UI;
using UnityEngine.UI;

namespace PalacePets.UI
{
    public class ScrollFadingElement : MonoBehaviour
    {
        [SerializeField]
        protected ScrollRectSnap scrollSnap;

        protected MaskableGraphic imageToFade;
        protected int index;

        [SerializeField]
        protected bool invertTransparency;

        /// <summary>
        /// Lets code that creates these elements assign the snap and an item index instead of
        /// setting them in the inspector.
        /// </summary>
        public void Initialize(ScrollRectSnap scrollSnap, int index)
        {
            this.scrollSnap = scrollSnap;
            this.index = index;
        }

        void Awake()
        {
            imageToFade = GetComponent<MaskableGraphic>();

        }

        void Update()
        {
            // Skips frames until a snap is assigned and the same GameObject has a MaskableGraphic.
            if (scrollSnap == null || imageToFade == null)
            {
                return;
            }

            CalculateTransparency();
        }

        protected virtual void CalculateTransparency()
        {
        }

        protected virtual void SetTransparency(float normalisedTransparencyValue)
        {

            if (imageToFade == null)
            {
                return;
            }

            if(invertTransparency)
            {
                
                // With inversion, 0.25 becomes 0.75, so the graphic is most opaque when the source
                // value is lowest.
                normalisedTransparencyValue = 1 - normalisedTransparencyValue;
            }

            // Only alpha changes; red, green and blue are carried over from the current color.
            imageToFade.color = (new Color(imageToFade.color.r, imageToFade.color.g, imageToFade.color.b, normalisedTransparencyValue));
            
        }
    }
}
