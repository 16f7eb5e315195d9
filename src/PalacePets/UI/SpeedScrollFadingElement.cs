/*
 * Fades its graphic by the snap's normalizedInterItemScrollProgress while IsDragging is true.
 * Otherwise it sets alpha 0, or fully opaque when invertTransparency is set.
 */
using UnityEngine;

namespace PalacePets.UI
{
    public class SpeedScrollFadingElement : ScrollFadingElement
    {
        [SerializeField]
        protected float topSpeed = 0.1f;
        
        protected override void CalculateTransparency()
        {
            if(scrollSnap.IsDragging)
            {
                SetTransparency(scrollSnap.normalizedInterItemScrollProgress);
            }
            else
            {
                SetTransparency(0.0f);
            }

        }
    }
}
