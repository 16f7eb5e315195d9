/*
 * Plays the particle effect when page 3's narration ends, but only if at least one second has
 * passed since page 3 was entered.
 */
using UnityEngine;
using RenmeVia;

namespace PalacePets.Story
{
    [RequireComponent( typeof( ParticleSystem ) )]
	public class ParticleButton : MonoBehaviour
	{
		private ParticleSystem particles;
		private float timer;

		// Use this for initialization
		void Start()
		{
			particles = GetComponent<ParticleSystem>();
			StoryController.Instance.OnPageChanged += OnPageEnter;
		}

		void OnPageEnter( int pageNumber, bool isNext )
		{
			if( pageNumber == 3 )
			{
				timer = 0.0f;
			}
		}

		void Update()
		{
			// Clamped to 1, so the timer simply records whether one second has passed since the
			// last reset.
			timer = Mathf.Clamp01( timer + Time.deltaTime );
		}

		public void OnPageNarrationEnded()
		{
			if( StoryController.Instance.CurrentPage == 3 && timer >= 1.0f )
			{
				particles.Play();
			}
		}
	}
}
