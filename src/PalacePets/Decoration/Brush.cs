/*
 * Lets a drag across a pet part play a comb animation in the drag's direction, with brush sounds.
 * The first touched object with an AnimationController becomes the target, and the drag start
 * point is recorded. While the button is held, Update measures the world-space distance from that
 * point and combs once it passes the threshold. Releasing the touch combs if still due, resets the
 * drag state, plays release sounds and clears the target.
 */
using UnityEngine;
using RenmeVia.Helpers;
using PalacePets.Audio;

namespace PalacePets.Decoration
{
    public class Brush : Tool
    {
        [SerializeField]
        private float mintouchDistance = 100f;

        private AnimationController animationController;

        private bool combed = false;

        private float distance = 0f;

        /// <summary>
        /// (-1, -1) marks "no drag start"; touch up resets the value to this.
        /// </summary>
        private Vector2 initialTouchPosition = new Vector2(-1, -1);

        protected override void OnNewObjectTouched(GameObject touchedObject)
        {
            if (touchedObject == null)
                return;

            AnimationController newAnimationController = touchedObject.GetComponent<AnimationController>();

            if (newAnimationController == null)
                return;

            // A target already held keeps the drag on that part, so other parts passed over are
            // ignored until touch up.
            if (animationController != null)
                return;

            animationController = newAnimationController;

            // This is the drag origin that both Update and PlayCombAnim measure from.
            initialTouchPosition = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);
        }

        protected override void Update()
        {
            base.Update();

            if(animationController != null)
            {
                if(Input.GetMouseButton(0))
                {
                    distance = Vector2.Distance((Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition), initialTouchPosition);

                    // combed limits this to one comb per drag; the sound plays once the comb has
                    // started, not while the part's previous comb still runs.
                    if (distance > mintouchDistance && !combed)
                    {
                        PlayCombAnim();
                        if (combed)
                            (AudioManager.Instance as DecorationAudioManager).PlayBrush();
                    }
                }
            }
        }

        protected override void OnTouchUp()
        {
            // A release that crossed the threshold but never combed, for example because the part
            // was still combing, gets one last try here.
            if (animationController && !combed && distance > mintouchDistance)
                PlayCombAnim();
            initialTouchPosition = new Vector2(-1, -1);
            combed = false;
            distance = 0f;
            (AudioManager.Instance as DecorationAudioManager).PlayBrushUp();

            // Clearing the controller and the last touched part ends the drag lock, so the next
            // touch can pick a part again, the same one too.
            animationController = null;
            lastTouchedObject = null;
            (AudioManager.Instance as DecorationAudioManager).PlayRandomBrushReaction();
        }

        protected override GameObject ViableTouchObject(Vector2 touchPosition)
        {
            // Only colliders on the Pet layer count, and the first one with an AnimationController
            // wins. Parts without one are skipped rather than ending the search.
            Collider2D[] colliders = Physics2D.OverlapPointAll(touchPosition, 1 << LayerMask.NameToLayer("Pet"));
            
            if (colliders.Length == 0)
                return null;
            
            foreach(var collider in colliders)
            {
                if (collider.GetComponent<AnimationController>())
                    return collider.gameObject;
            }

            return null;
        }

        private void PlayCombAnim()
        {
            // Returning here leaves combed false, so Update keeps retrying on later frames until
            // the current comb ends.
            if (animationController.IsCombing())
                return;

            Vector2 direction = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition) - initialTouchPosition;

            // Vector2.Angle only gives 0 to 180, so a downward drag is mirrored to get a full 0 to
            // 360 angle. For example, a drag straight down gives 90, which becomes 270.
            float angle = Vector2.Angle(direction.normalized, new Vector2(1, 0));

            if (direction.y < 0)
                angle = 360 - angle;

            animationController.PlayComb(angle);

            combed = true;
        }
    }
}
