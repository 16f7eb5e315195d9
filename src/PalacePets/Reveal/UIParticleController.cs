using UnityEngine;

namespace PalacePets.Reveal
{
    /// <summary>
    /// UIParticleController
    /// 
    /// Turns on a particle system for a duration after a delay.
    /// </summary>
	public class UIParticleController : MonoBehaviour
	{
		//Renference to the Particle System
		[SerializeField]
		ParticleSystem particles;
		//Reference to the sparkle button position, to help conform particles to UI element
		[SerializeField]
		Transform sparkleButton;
		//Amount of time to be active
		[SerializeField]
		float timeActive = 5;
		//Delay
		[SerializeField]
		float delay = 10;
		//Helper variables
		float currentTime;
		/// <summary>
		/// Delay counts down from delay, then Activate counts down timeActive with particles
		/// playing, then End stops them once.
		/// </summary>
		UIParticleTimeState timeState;
		bool alreadyEnded, alreadyActivated;

		//Start
		void Start ()
		{
			//Set the currenttime					
			currentTime = delay;
			//Set the timestate
			timeState = UIParticleTimeState.Delay;
			//Set the particles
			particles.Stop ();
			//Position is the center of the button, half of the rect transform dimensions, Ie >>>
			// [=====]
			//    *       *
			// [=====]
			//We need to move the the top left corner
			Vector3 offset = sparkleButton.GetComponent<UnityEngine.UI.Image>().sprite.bounds.extents * 0.5f;

			//Set the position
			transform.position = sparkleButton.position - offset;
		}
	
		// Update is called once per frame
		void Update ()
		{
			//Switch statement
			switch (timeState)
			{
				case UIParticleTimeState.Delay:
				{
					//delat time
					currentTime -= Time.deltaTime;

					if(currentTime <= 0)
					{
						//Update the state
						timeState = UIParticleTimeState.Activate;
						// Leftover negative time from the delay is discarded, so the active period
						// is always a full timeActive.
						currentTime = timeActive;
					}
				}
				break;
				case UIParticleTimeState.Activate:
				{
					//Counting
					currentTime -= Time.deltaTime;

					//Activate the particles
					if(alreadyActivated == false)
					{
						particles.Play();
						alreadyActivated = true;
					}

					if(currentTime <= 0)
					{
						//Update the time state
						timeState = UIParticleTimeState.End;
					}
				}
				break;
				// End is terminal; the particles never restart without reloading the component.
				case UIParticleTimeState.End:
				{
					//Turn off the particles
					if(alreadyEnded == false)
					{
						particles.Stop();
						alreadyEnded = true;
					}
				}
				break;
			}
		}
	}
}
