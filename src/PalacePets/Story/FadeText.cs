/*
 * Fades every Text under this object in or out over time along inspector curves. A fade-out ends
 * by deactivating the whole GameObject. The child Text list is gathered on first use and gathered
 * again whenever it is empty. Start methods only set flags and a start time; Update applies the
 * alpha each frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace PalacePets.Story
{
    [RequireComponent( typeof( Text ) )]
    public class FadeText : MonoBehaviour
    {
        private List<Text> textElements;

        [SerializeField]
        private AnimationCurve fadeInCurve;
        [SerializeField]
        private AnimationCurve fadeOutCurve;
        [SerializeField]
        private float fadeInTime = 2.0f;
        [SerializeField]
        private float fadeOutTime = 1.0f;

        /// <summary>
        /// Shared by both fades, so starting one resets the clock of any fade still running.
        /// </summary>
        private float startTime;

        private bool mustFadeIn;
        private bool mustFadeOut;

        public void StartFadeIn()
        {
            LazyLoadTextAndSetTransparency();
            mustFadeIn = true;
        }

        public void StartFadeOut()
        {
            mustFadeOut = true;
            startTime = Time.time;
        }

        /// <summary>
        /// SetTransparency only walks the cached list, so this changes nothing until an earlier
        /// fade has loaded that list.
        /// </summary>
        public void SetOpaque()
        {
            SetTransparency( 1.0f );
        }

        // Update is called once per frame
        void Update()
        {
            if( mustFadeIn == true )
            {
                LazyLoadText();
                // The curve is sampled at elapsed time over duration. Example: 1 second into a
                // 2-second fade-in, the curve is read at 0.5.
                SetTransparency( fadeInCurve.Evaluate( ( Time.time - startTime ) / fadeInTime ) );

                // The check comes after the alpha is set, so the last frame applies the curve at a
                // point just past 1.
                if( Time.time - startTime > fadeInTime )
                {
                    mustFadeIn = false;
                }
            }

            if( mustFadeOut == true )
            {
                LazyLoadText();
                SetTransparency( fadeOutCurve.Evaluate( ( Time.time - startTime ) / fadeOutTime ) );
                if( Time.time - startTime > fadeOutTime )
                {
                    mustFadeOut = false;
                    // Deactivation stops Update, and a later StartFadeIn resets the alpha to 0
                    // before fading.
                    gameObject.SetActive( false );
                }
            }
        }

        private void LazyLoadTextAndSetTransparency()
        {
            LazyLoadText();
            SetTransparency( 0.0f );

            startTime = Time.time;
        }

        private void LazyLoadText()
        {
            if( textElements == null || textElements.Count == 0 )
            {
                Text[] texts = GetComponentsInChildren<Text>();
                textElements = new List<Text> ();
                textElements.AddRange( texts );
            }
        }

        private void SetTransparency( float transparencyValue )
        {
            foreach( Text text in textElements )
            {
                Color color = text.color;
                color.a = transparencyValue;
                text.color = color;
            }
        }
    }
}
