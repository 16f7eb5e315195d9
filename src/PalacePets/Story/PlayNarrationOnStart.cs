/*
 * Waits DelayBeforePlaying seconds, counted from the first Update, then plays the page narration
 * if enabled. Either way it removes this component, so the check runs only until it fires once.
 */
using UnityEngine;
using PalacePets.Audio;

namespace PalacePets.Story
{
	[RequireComponent(typeof(StoryAudioManager))]
	public class PlayNarrationOnStart : MonoBehaviour
	{
		public float DelayBeforePlaying;
		public bool WillNarrationPlayOnStart = true;

		private float timer = 0.0f;
		// Update is called once per frame
		void Update()
		{
			timer += Time.deltaTime;
			if( timer > DelayBeforePlaying )
			{
				if( WillNarrationPlayOnStart == true )
				{
					GetComponent<StoryAudioManager>().PlayPageNarration( 0.0f );
				}
				Destroy( this );
			}
		}
	}
}
