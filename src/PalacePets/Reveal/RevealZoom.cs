using UnityEngine;
using RenmeVia;

namespace PalacePets.Reveal
{
	/// <summary>
	/// Animates a princess and pet from their sampled start positions to their scene positions
	/// while zooming the camera to its final orthographic size.
	/// </summary>
	public class RevealZoom : MonoBehaviour
	{
		//Inspector Button
		[SerializeField]
		[InspectorButton("GetChildren")]
		bool getChildren;
		//Boolean to see if we can animate to position
		[SerializeField]
		bool canAnimate;
		//Princess
		[Header("Transform References"), SerializeField]
		RectTransform princess;
		[SerializeField]
		RectTransform pet;
		[SerializeField]
		float initialOrtographicsSize;
		[SerializeField]
		Camera mainCamera;
		[SerializeField]
		float princessTime = 3f;
		[Header("Princess"), SerializeField]
		Vector2 initialPrincessPosition;
		[SerializeField]
		Vector2 finalPrincessPosition;
		[SerializeField]
		float princessMultiplier = 10f;
		//Pet
		[SerializeField]
		float petTime = 3f;
		[Header("Pet"), SerializeField]
		Vector2 initialPetPosition;
		[SerializeField]
		Vector2 finalPetPosition;
		[SerializeField]
		float petMultiplier = 10f;
		//Camera
		[SerializeField]
		float finalOrthographicSize;
		//Magnitude Limits
		[SerializeField]
		float speedMagnitudeStop = 0.5f;
		/// <summary>
		/// SmoothDamp velocities carried between frames; they must persist across Update calls or
		/// the damping restarts each frame.
		/// </summary>
		Vector2 princessSpeedTest, petSpeedTest, curtainSpeedTest;
		float cameraSpeedTest;
		float timeAdjustment = 3f;

		//We need to get the children
		void GetChildren()
		{
			//Princess
			princess = transform.GetChild(0).GetComponent<RectTransform>();
			//Pet
			pet = transform.GetChild(1).GetComponent<RectTransform>();
		}

		//We need to get the data
		public void GetData()
		{
			//Camera
			mainCamera = Camera.main;
			//Princess position
			finalPrincessPosition = princess.position;
			//Pet position
			finalPetPosition = pet.position;
			//Camera
			finalOrthographicSize = mainCamera.orthographicSize;
		}

		/// <summary>
		/// Inspector button that sets it to final position
		/// </summary>
		[SerializeField]
		[InspectorButton("SetToFinalPosition")]
		bool setFinalPosition;
		//Set it to final position
		public void SetToFinalPosition()
		{
			//Set Princess
			princess.position = finalPrincessPosition;
			//Set the Pet
			pet.position = finalPetPosition;
			//Set camera
			mainCamera = Camera.main;
			// Camera.main is reassigned here because this runs from an inspector button, possibly
			// before Start has set mainCamera.
			mainCamera.orthographicSize = finalOrthographicSize;
		}

		[SerializeField]
		[InspectorButton("GetData")]
		bool getFinalPosition;
		[SerializeField]
		[InspectorButton("SamplePositionForInitial")]
		bool getInitialPosition;
		//Method to get the data to serizlize in editor inspector button
		void SamplePositionForInitial()
		{
			// Stores world positions, so the sampled values only match if the canvas and camera
			// are unchanged at runtime.
			initialPrincessPosition = princess.position;
			initialPetPosition = pet.position;
			initialOrtographicsSize = Camera.main.orthographicSize;
		}

		[SerializeField]
		[InspectorButton("SetToInitialPosition")]
		bool setInitialPosition;
		//Method to set the serialized initial data, used by the editor inspector button
		public void SetToInitialPosition()
		{
			//Set to initial princess position
			princess.position = initialPrincessPosition;
			//Set to initial pet position
			pet.position = initialPetPosition;
			//Set to initial size for screen ortographic size
			Camera.main.orthographicSize = initialOrtographicsSize;
		}

		/// <summary>
		/// Not serialized, so this button has no visible field and duplicates the GetData button
		/// above.
		/// </summary>
		[InspectorButton("GetData")]
		bool getFinal;

		//Start method
		void Start()
		{
			mainCamera = Camera.main;
			// Overrides any serialized or sampled initial size, so SamplePositionForInitial has no
			// effect on the camera at runtime.
			initialOrtographicsSize = 3.43f;
			// Pet smooth time is 1.3 times the princess's, so the pet lands later; with the
			// default 10 the pet uses 13.
			petMultiplier = princessMultiplier * 1.3f;
			mainCamera = Camera.main;

			if (canAnimate == true)
			{
				//Get the main camera
				mainCamera= Camera.main;

				//get princess for robustness
				if (princess == null)
				{
					// Falls back to child order: child 0 must be the princess and child 1 the pet.
					princess = transform.GetChild(0).GetComponent<RectTransform>();
				}

				//Assign the final position
				finalPrincessPosition = princess.position;
				//Set to start position and zoom in
				princess.position = initialPrincessPosition;

				//get the pet for robustness
				if (pet == null)
				{
					pet = transform.GetChild(1).GetComponent<RectTransform>();
				}

				//Assign the final position
				finalPetPosition = pet.position;
				//Set to start position and zoom in
				pet.position = initialPetPosition;

				//Set camera
				mainCamera.orthographicSize = initialOrtographicsSize;
			}
		}

		/// <summary>
		/// Update(): Move the princess and pet toward their final positions
		/// and zoom the camera to its final size
		/// </summary>
		void Update()
		{
			//Check if animation is necessary
			if (canAnimate == true)
			{
				//Set the position of the princess
				princess.position = Vector2.SmoothDamp(princess.position, //Start position
														finalPrincessPosition, //End position
														ref princessSpeedTest,//Current velocity
														Time.deltaTime * princessMultiplier //Smooth time
													);
				//Set the position of the pet
				pet.position = Vector2.SmoothDamp(pet.position, //Start position
													finalPetPosition, // End position
													ref petSpeedTest, // Current velocity
													Time.deltaTime * petMultiplier //Smooth time
												);
				//Set the orthographic size
				mainCamera.orthographicSize = Mathf.SmoothDamp(mainCamera.orthographicSize, //Start size
																finalOrthographicSize, //End size
																ref cameraSpeedTest, //Current velocity
																Time.deltaTime * princessMultiplier //Smooth time
															);

				//Condition to stop animating
				if ((Vector2)princess.position == finalPrincessPosition && (Vector2)pet.position == finalPetPosition)
				{
					// Requires both to reach the target exactly; the camera zoom is not checked,
					// so it stops damping once the characters arrive.
					canAnimate = false;
				}
			}
		}
	}
}
