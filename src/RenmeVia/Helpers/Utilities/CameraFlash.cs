/*
 * Fades the attached Image's alpha from 0 up to 1 and back to 0 over flashTime seconds when
 * BeginFlash is called. Two one-shot timers, each advanced by the shared TimerManager, cover half
 * of the flash each, and Update copies the active timer's progress into the alpha. When the
 * fade-in timer fires, the fade-out timer starts and atFlashMidpoint is raised. When the fade-out
 * timer fires, alpha is forced to 0 and finishedFlash is raised. A TimerManager must exist before
 * Awake runs, or the timers are never registered and the flash never advances.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Camera flash.
/// </summary>
namespace RenmeVia.Helpers.Utilities
{
    /// <summary>
    /// Camera flash.
    /// </summary>
    [RequireComponent(typeof(Image))]
    public class CameraFlash : MonoBehaviour
    {
        private enum FadeState
        {
            None,
            FadeIn,
            FadeOut
        }

        [SerializeField]
        private float flashTime;
        [SerializeField]
        private UnityEvent atFlashMidpoint;
        [SerializeField]
        private UnityEvent finishedFlash;

        private Timer fadeIn;
        private Timer fadeOut;

        private FadeState state;

        private Image flashImage;

        /// <summary>
        /// Begins the flash.
        /// </summary>
        public void BeginFlash()
        {
            // start fading
            state = FadeState.FadeIn;
            // If a flash is already fading in, fadeIn.Start ignores the call and that flash
            // carries on.
            fadeIn.Start();
        }

        /// <summary>
        /// At the first frame.
        /// </summary>
        void Awake()
        {
            state = FadeState.None;

            // Each half gets flashTime / 2, so a flashTime of 1 gives 0.5 s up and 0.5 s down. A
            // flashTime of 0 gives halves of 0, which Timer raises to 0.1 s.
            fadeIn = new Timer("Camera Flash In", flashTime / 2f, FinishedFadeIn, false, TimerType.OneShot, false);
            fadeOut = new Timer("Camera Flash Out", flashTime / 2f, FinishedFadeOut, false, TimerType.OneShot, false);

            flashImage = GetComponent<Image>();
        }

        /// <summary>
        /// Update game logic.
        /// </summary>
        void Update()
        {
            HandleFlash();
        }

        /// <summary>
        /// Handles the camera flash
        /// </summary>
        private void HandleFlash()
        {
            if (state == FadeState.None)
                return;

            // The Image's RGB is kept and only alpha follows the active timer: it rises from 0 to
            // 1 in FadeIn and falls from 1 to 0 in FadeOut.
            if (state == FadeState.FadeIn)
                flashImage.color = new Color(flashImage.color.r, flashImage.color.g, flashImage.color.b, fadeIn.NormalizedProgress);
            else
                flashImage.color = new Color(flashImage.color.r, flashImage.color.g, flashImage.color.b, 1f - fadeOut.NormalizedProgress);
        }

        /// <summary>
        /// Finisheds the fade in.
        /// </summary>
        private void FinishedFadeIn()
        {
            // The one-shot fadeIn has just reset its progress to 0, and fadeOut starts at 0, so
            // the next frame reads 1 - 0 = full alpha with no dip at the midpoint.
            state = FadeState.FadeOut;
            fadeOut.Start();
            atFlashMidpoint.Invoke();
        }

        /// <summary>
        /// Finisheds the fade out.
        /// </summary>
        protected virtual void FinishedFadeOut()
        {
            // Leaving FadeOut is needed because fadeOut has reset its progress to 0, and
            // HandleFlash would otherwise set alpha back to 1. The explicit 0 clears whatever
            // alpha the last frame left.
            state = FadeState.None;

            flashImage.color = new Color(flashImage.color.r, flashImage.color.g, flashImage.color.b, 0f);
            finishedFlash.Invoke();
        }

        private void OnDestroy()
        {
            // Removes both timers from the manager so it no longer calls back into this destroyed
            // component.
            fadeIn.Dispose();
            fadeOut.Dispose();
        }
    }
}
