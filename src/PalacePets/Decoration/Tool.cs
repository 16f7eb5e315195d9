/*
 * Base class for touch tools, where at most one tool is active at a time, tracked in the shared
 * static currentActive. Clicking a tool's button makes that tool active and disables its button.
 * DeactivateTool stops the looping sound and makes the button clickable again. While a tool is
 * active and the mouse is held, Update hit-tests the pointer against the Pet layer each frame and
 * drives subclasses through OnTouch, OnNewObjectTouched and OnTouchUp.
 */
using UnityEngine;
using UnityEngine.UI;
using RenmeVia.Helpers;
using PalacePets.Audio;

namespace PalacePets.Decoration
{
    public abstract class Tool : MonoBehaviour
    {
        [SerializeField] private Button button;
        [SerializeField] private SwipePanel parentPanel;
        [SerializeField] private SlideUpPanel parentSlideUpPanel;

        /// <summary>
        /// Shared by every Tool subclass, so activating any tool replaces whichever tool was active
        /// before.
        /// </summary>
        protected static Tool currentActive = null;
        protected GameObject lastTouchedObject;

        private bool wasTouchLastFrame;

        public static void DeactivateTool()
        {
            if (currentActive != null)
            {
                currentActive.KillSFX();
                currentActive.button.interactable = true;
                currentActive = null;
            }
        }

        public virtual void SetAsActiveTool()
        {
            if (currentActive != null)
            {
                // Selecting the tool that is already active returns early, so its button stays
                // disabled and its sound keeps playing.
                if (currentActive == this)
                {
                    return;
                }

                DeactivateTool();
            }

            button.interactable = false;
            currentActive = this;

            // Either panel may be unassigned; each panel that is assigned is told which tool is
            // now active.
            if (parentPanel != null)
            {
                parentPanel.ActiveTool = this;
            }

            if (parentSlideUpPanel != null)
            {
                parentSlideUpPanel.ActiveTool = this;
            }
        }

        public virtual void DeactivateToolUI()
        {
            DeactivateTool();
        }

        public virtual void OnTouch(GameObject touchedObject) { }

        protected virtual void Awake()
        {
            button.onClick.AddListener(() =>
            {
                SetAsActiveTool();
            });
        }

        protected virtual void OnNewObjectTouched(GameObject touchedObject)
        {
            OnTouchUp();
        }

        protected virtual void KillSFX()
        {
            AudioManager.Instance.GeneralSFXLoopStop(false);
        }

        protected virtual void Update()
        {
            if (currentActive == this && Input.GetMouseButton(0))
            {
                Vector2 touchPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);

                GameObject touchedObject = ViableTouchObject(touchPosition);

                if (touchedObject != null)
                {
                    OnTouch(touchedObject);
                    wasTouchLastFrame = true;
                }

                // Fires whenever the hit object changes, including to or from null as the pointer
                // leaves or enters a pet. By default this ends the touch through OnTouchUp.
                if (touchedObject != lastTouchedObject)
                {
                    OnNewObjectTouched(touchedObject);
                }

                lastTouchedObject = touchedObject;
            }
            else if (currentActive == this && Input.GetMouseButtonUp(0))
            {
                // Reached on the release frame, because GetMouseButton is false on that frame
                // while GetMouseButtonUp is true.
                OnTouchUp();
            }
        }

        protected virtual void OnTouchUp()
        {
        } 

        protected virtual GameObject ViableTouchObject(Vector2 touchPosition)
        {
            // The mask has one bit per layer, so a Pet layer of 8 gives 256. Only colliders on
            // that layer are found.
            var viableObject = Physics2D.OverlapPoint(
                    touchPosition,
                    1 << LayerMask.NameToLayer("Pet"));

            return viableObject == null ? null : viableObject.gameObject;
        }
    }
}
