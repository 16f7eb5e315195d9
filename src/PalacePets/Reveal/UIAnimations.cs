using UnityEngine;

namespace PalacePets.Reveal
{
	//Class that moves the button for the amount of views up
	public class UIAnimations : MonoBehaviour
	{
		//Serialized gallery button
		[SerializeField]
		Transform galleryButton;
		//Vector3 movement
		Vector3 velocityTest;
		//Movement positions array
		Vector3[] movementPositions = new Vector3[2];
		//Time to travel
		[SerializeField]
		float movementTime = 1;
		//Positions
		bool stoppedAnimation, allowAnimation;

		//Start
		void Start ()
		{
			//Set to position
			movementPositions [0] = galleryButton.position + Vector3.up * 100;
			//Movement positions
			movementPositions [1] = galleryButton.position;
			//Set position to top
			galleryButton.position = movementPositions [0];
		}

		//Script execution order
		void LateUpdate ()
		{
			//Checks
			if (allowAnimation == false)
				return;
			// Exact equality on y; SmoothDamp may take many frames to land exactly, and only the y
			// axis ends the movement.
			if (Mathf.Abs (galleryButton.position.y - movementPositions [1].y) != 0 && stoppedAnimation == false) {
				//Do the interpolation
				galleryButton.position = Vector3.SmoothDamp (galleryButton.position, movementPositions [1], ref velocityTest, movementTime);
			}
			else {
				// Once stopped, later curtain events set allowAnimation but the button never moves
				// again.
				stoppedAnimation = true;
				allowAnimation = false;
			}
		}

		//Event: Allow	
		void AllowAnimation ()
		{
			//Allow the animation
			allowAnimation = true;
		}

		//Events
		void OnEnable ()
		{
			//Handle event that needs to be altered
			RevealCurtainAnimations.CurtainAnimationEnded += AllowAnimation;
		}

		/// <summary>
		/// Unsubscribes from the static event so a disabled or destroyed object is not called.
		/// </summary>
		void OnDisable ()
		{
			//Handle event that needs to be altered
			RevealCurtainAnimations.CurtainAnimationEnded -= AllowAnimation;
		}

	}
}
