/*
 * Dries every pet part within a circle around the pointer while this tool is active and the button
 * is held. Each frame it collects the AnimationControllers in the circle, passes each to
 * DryObject, stops drying on parts that left the circle, and pushes soap away from the pointer.
 * The first hit starts the subclass sound once. Release stops all drying and the sound loop, then
 * plays a reaction.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using RenmeVia.Helpers;
using PalacePets.Audio;

namespace PalacePets.Decoration
{
    public class Dry : Tool
    {
        [SerializeField]
        private float circleRadius = 100f;

        protected AnimationController animationController;
        protected List<AnimationController> animationControllers = new List<AnimationController>();

        private bool isPlayAudio;

        protected override void OnTouchUp()
        {
            // Nothing happens unless this is the current tool, so an inactive dryer neither stops
            // sounds nor plays a reaction.
            if (currentActive != this)
                return;

            if (animationControllers.Count > 0)
            {
                foreach (var controller in animationControllers)
                {
                    controller.StopDry();
                }
                animationControllers = new List<AnimationController>();
            }

            AudioManager.Instance.GeneralSFXLoopStop(false);
            isPlayAudio = false;

            (AudioManager.Instance as DecorationAudioManager).PlayRandomDryReaction();
        }

        /// <summary>
        /// base.Update is not called here, so this method alone drives drying and release for this
        /// tool.
        /// </summary>
        protected override void Update()
        {
            if(currentActive == this && Input.GetMouseButton(0))
            {
                // Drying is skipped on frames where the EventSystem has a selected object.
                if(EventSystem.current.currentSelectedGameObject == null)
                {
                    Collider2D[] colliders = Physics2D.OverlapCircleAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), circleRadius, 1 << LayerMask.NameToLayer("Pet"));

                    List<AnimationController> newController = new List<AnimationController>();

                    foreach (Collider2D collider in colliders)
                    {
                        AnimationController animationController = collider.GetComponent<AnimationController>();
                        if (animationController != null)
                        {
                            newController.Add(animationController);

                            // DryObject appends to the old list. Those entries are also in
                            // newController, so CompareNewList does not stop them.
                            DryObject(animationController);

                            OnAnyTouch();
                        }
                    }

                    CompareNewList(newController);

                    // This runs on every held frame, even when no pet part is in the circle.
                    Singleton<ToolManager>.Instance.BlowAwaySoap(Camera.main.ScreenToWorldPoint(Input.mousePosition));
                }
            }
            else if (currentActive == this && Input.GetMouseButtonUp(0))
                OnTouchUp();
        }

        protected virtual void DryObject(AnimationController animationController)
        {
            animationControllers.Add(animationController);
        }

        private void OnAnyTouch()
        {
            if(!isPlayAudio)
            {
                PlayAudio();
                isPlayAudio = true;
            }
        }

        protected virtual void PlayAudio()
        {
            
        }

        private void CompareNewList(List<AnimationController> newList)
        {
            foreach(AnimationController controller in animationControllers)
            {
                // A part in the old list but not the new one has left the circle, so its drying
                // stops.
                if (!newList.Contains(controller))
                    controller.StopDry();
            }

            animationControllers = newList;
        }
    }
}
