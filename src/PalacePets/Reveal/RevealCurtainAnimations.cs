/*
 * Slides the left and right reveal curtains from stored start positions to stored end positions
 * and signals once when they arrive. Start snaps both curtains to their start positions. Update
 * then damps them toward the end positions each frame until either one is within one unit, raises
 * CurtainAnimationEnded and stops moving them. Curtain colors can be set by callers or taken from
 * the pet model named by this object, and inspector buttons record and apply the positions in the
 * editor.
 */
using System;
using PalacePets.Pets;
using RenmeVia.Helpers;
using UnityEngine;
using UnityEngine.UI;

namespace PalacePets.Reveal
{
    public class RevealCurtainAnimations : MonoBehaviour
    {
        #region  Private Fields

        [Header ("Curtain Transforms")]
        [SerializeField] private Transform leftCurtain;
        [SerializeField] private Transform rightCurtain;
        /// <summary>
        /// The smooth time passed to SmoothDamp is Time.deltaTime times this; at 60 frames per
        /// second and 10 it is about 0.17 seconds.
        /// </summary>
        [SerializeField] private float timeMultiplier = 10f;
        /// <summary>
        /// All four positions are world positions, since they are read from and written to
        /// Transform.position.
        /// </summary>
        [SerializeField] private Vector3 rightInitialPostion;
        [SerializeField] private Vector3 rightFinalPosition;
        [SerializeField] private Vector3 leftInitialPosition;
        [SerializeField] private Vector3 leftFinalPosition;

        /// <summary>
        /// Velocity that SmoothDamp carries between frames, one per curtain.
        /// </summary>
        private Vector3 rightSpeedTest;
        private Vector3 leftSpeedTest;

        [SerializeField, InspectorButton("SetInitialPosition")] private bool setInitialPositon;
        [SerializeField, InspectorButton("SetFinalPosition")] private bool setFinalPosition;
        [SerializeField, Space (20), InspectorButton("GetCurtains")] private bool getCurtains;
        [SerializeField, InspectorButton("GetInitialPosition")] private bool getInitialPositon;
        [SerializeField, InspectorButton("GetFinalPosition")] private bool getFinalPositon;
        [SerializeField, InspectorButton("GetCurtainColor")] private bool getCurtainColor;
        
        /// <summary>
        /// Nothing here clears this flag, so the slide and the event happen once per component
        /// lifetime.
        /// </summary>
        private bool animationEnded;

        #endregion

        #region Public Fields

        /// <summary>
        /// Static event: handlers are shared across all instances.
        /// </summary>
        public static event CurtainAnimationEvent CurtainAnimationEnded;
        #endregion

        #region Public Methods

        public void SetCurtainColor(Color color)
        {
            // Both curtain transforms need an Image component.
            rightCurtain.GetComponent<Image>().color = color;
            leftCurtain.GetComponent<Image>().color = color;
        }

        /// <summary>
        /// Expects this object's name to be a pet identifier followed by "_reveal". A name with no
        /// matching pet leaves model null and the next line throws. Unlike RevealBuilder, this
        /// keeps the gallery color's own alpha.
        /// </summary>
        public void GetCurtainColor()
        {
            // Try to grab the backend color.
            string petName = name.Replace("_reveal", string.Empty);
            PetModel model = Singleton<PetSuite>.Instance.GetPetByIdentifier(petName);
            Color curtainColor = model.GalleryColor;


            rightCurtain.GetComponent<Image>().color = curtainColor;
            leftCurtain.GetComponent<Image>().color = curtainColor;
        }

        #endregion

        #region MonoBehaviour Methods

        private void Start()
        {
            // Snaps both curtains to their start positions before Update begins damping them.
            SetInitialPosition();
        }

        private void Update()
        {
            if (!animationEnded)
            {
                rightCurtain.position = Vector3.SmoothDamp(rightCurtain.position, rightFinalPosition, ref rightSpeedTest, Time.deltaTime * timeMultiplier);
                leftCurtain.position = Vector3.SmoothDamp(leftCurtain.position, leftFinalPosition, ref leftSpeedTest, Time.deltaTime * timeMultiplier);

                float rightDistance = (rightCurtain.position - rightFinalPosition).magnitude;
                float leftDistance = (leftCurtain.position - leftFinalPosition).magnitude;

                // Either curtain arriving ends the animation, so the other stays wherever it has
                // reached, possibly short of its target.
                if (rightDistance < 1 || leftDistance < 1)
                {
                    // Set once, so the event fires once and the damping stops.
                    animationEnded = true;
                    if (CurtainAnimationEnded != null)
                    {
                        CurtainAnimationEnded();
                    }

                }
            }
        }
        #endregion

        #region Inspector Buttons
        private void GetCurtains()
        {
            // Expects the curtains under this object's third child, right curtain first and left
            // second, and activates that child.
            Transform curtainTransform = this.transform.GetChild(2);
            curtainTransform.gameObject.SetActive(true);
            rightCurtain = curtainTransform.GetChild(0);
            leftCurtain = curtainTransform.GetChild(1);
        }

        /// <summary>
        /// Records the curtains' current world positions as the start positions after they are
        /// placed by hand.
        /// </summary>
        private void GetInitialPosition()
        {
            rightInitialPostion = rightCurtain.transform.position;
            leftInitialPosition = leftCurtain.transform.position;
        }

        /// <summary>
        /// Public so it can be called at Start as well as from the inspector button.
        /// </summary>
        public void SetInitialPosition()
        {
            rightCurtain.position = rightInitialPostion;
            leftCurtain.position = leftInitialPosition;
        }

        /// <summary>
        /// Records the curtains' current world positions as the end positions that Update damps
        /// toward.
        /// </summary>
        private void GetFinalPosition()
        {
            rightFinalPosition = rightCurtain.transform.position;
            leftFinalPosition = leftCurtain.transform.position;
        }

        private void SetFinalPosition()
        {
            rightCurtain.position = rightFinalPosition;
            leftCurtain.position = leftFinalPosition;
        }
        #endregion
    }
}
