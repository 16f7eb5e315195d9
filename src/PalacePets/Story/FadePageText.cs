/*
 * Fades page UI out and back in when the story moves forward a page. The text and background are
 * swapped while the page is hidden, between the two halves. Start subscribes to StoryController's
 * page change event and caches the page texts. Going back a page swaps the content at once, with
 * no fade. Update drives a small state machine, fading out, then fading in, then idle, using one
 * shared timer.
 */
using UnityEngine;
using UnityEngine.UI;
using RenmeVia;

namespace PalacePets.Story
{
	public class FadePageText : MonoBehaviour
	{
		public delegate void OnFadeCompleted();

		public float FadeTime = 1.0f;

		public AnimationCurve FadeInCurve = AnimationCurve.Linear( 0, 0, 1, 1 );
		public AnimationCurve FadeOutCurve = AnimationCurve.Linear( 0, 0, 1, 1 );

		public CanvasGroup[] FadeGroups;
		public Text PageText;
		public PageBackground PageBackgroundObject;

		/// <summary>
		/// Invoked once per forward page turn, after the new text and background are set and before
		/// the fade-in begins.
		/// </summary>
		public OnFadeCompleted OnFadeComplete;

		enum EFadingState
		{
			FadingIn = 0,
			FadingOut,
			Idle
		}

		private EFadingState fadingState = EFadingState.Idle;
		private float timer;

		private string[] pageTexts;
		private string currentPageText;

		// Use this for initialization
		void Start()
		{
			StoryController.Instance.OnPageChanged += OnPageChanged;
			pageTexts = StoryController.Instance.GetPagesText();
		}

		// Update is called once per frame
		void Update()
		{
			if( fadingState == EFadingState.FadingIn || fadingState == EFadingState.FadingOut )
			{
				// The timer counts seconds, and the curves are evaluated at timer / FadeTime, which
				// runs from 0 to 1 over FadeTime seconds.
				timer += Time.deltaTime;

				if( fadingState == EFadingState.FadingIn )
				{
					for( int i = 0; i < FadeGroups.Length; ++i )
					{
						FadeGroups[ i ].alpha = FadeInCurve.Evaluate( timer / FadeTime );
					}
				}
				else
				{
					for( int i = 0; i < FadeGroups.Length; ++i )
					{
						FadeGroups[ i ].alpha = FadeOutCurve.Evaluate( timer / FadeTime );
					}
				}
			}

			// This check also runs while idle. It is harmless there because the timer only grows
			// during a fade and is reset here.
			if( timer >= FadeTime )
			{
				if( fadingState == EFadingState.FadingOut )
				{
					StoryController.Instance.SetPageText();
					PageBackgroundObject.ChangeBackground();
                    
					if( OnFadeComplete != null )
					{
						OnFadeComplete();
					}

					fadingState = EFadingState.FadingIn;
				}
				else if( fadingState == EFadingState.FadingIn )
				{
					fadingState = EFadingState.Idle;
				}
				timer = 0.0f;
			}

		}

		/// <summary>
		/// Starting a fade-out during a fade-in keeps the running timer, so the fade-out curve
		/// begins at the elapsed time rather than at 0.
		/// </summary>
		public void ChangeFadeText( string newText )
		{
			fadingState = EFadingState.FadingOut;
			currentPageText = newText;
		}

        public void OnPageChanged( int newPage, bool isNext )
        {
            if( isNext == true )
			{
				// Page numbers are 1-based, so page 1 reads index 0.
				ChangeFadeText( pageTexts[ newPage - 1 ] );
			}
			else
			{
                StoryController.Instance.SetPageText();
                PageBackgroundObject.ChangeBackground();
			}
        }
	}
}
