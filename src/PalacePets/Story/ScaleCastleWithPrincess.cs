/*
 * Tweens the castle's anchored position, size and scale between its starting layout and the zoomed
 * layout stored on the pet background. The timing and easing are borrowed from the princess's
 * ScaleOnPageEnter. Start records the starting layout and finds the princess as the second child
 * of the StoryAnimationPlayer. Page changes choose the target, and Update eases toward it each
 * frame.
 */
using UnityEngine;
using UnityEngine.UI;
using PalacePets.Story;
using RenmeVia.Helpers;

namespace PalacePets.Story
{
	public class ScaleCastleWithPrincess : MonoBehaviour
	{
		private ScaleOnPageEnter princessPage2;

		/// <summary>
		/// Packs anchoredPosition into x and y and sizeDelta into width and height, the same layout
		/// the zoomed Rect uses.
		/// </summary>
		private Rect originalPosition;

		private Vector3 originalScale;
		private Rect zoomedPosition;
		private Vector3 zoomedScale;

		private Rect targetPosition;
		private Vector3 targetScale;
		private RectTransform rectTransform;
		private float timer;

		// Use this for initialization
		void Start()
		{
			Singleton<StoryController>.Instance.OnPageChanged += OnPageEnter;

			princessPage2 = FindObjectOfType<StoryAnimationPlayer>().transform.GetChild( 1 ).GetComponent<ScaleOnPageEnter>();
			rectTransform = GetComponent<RectTransform>();

			originalPosition = new Rect( rectTransform.anchoredPosition.x, rectTransform.anchoredPosition.y, rectTransform.sizeDelta.x, rectTransform.sizeDelta.y );
			originalScale = rectTransform.localScale;

			PetBackgroundReferences petBackgroundRef = princessPage2.transform.parent.GetComponent<PetBackgroundReferences>();

			zoomedPosition = petBackgroundRef.CastleZoomedPosition;
			zoomedScale = petBackgroundRef.CastleZoomedScale;

			targetPosition = originalPosition;
			targetScale = originalScale;
		}

		// Update is called once per frame
		void Update()
		{
			// The timer only advances from page 2 on, so on page 1 the lerps stay at their
			// starting weight. It runs from 0 to 1 over the princess's ZoomTweenTime.
			if( Singleton<StoryController>.Instance.CurrentPage >= 2 )
			{
				timer = Mathf.Clamp01( timer + Time.deltaTime / princessPage2.ZoomTweenTime );
			}

			Vector2 TargetAnchordPosition = new Vector2( targetPosition.x, targetPosition.y );
			Vector2 TargetSize = new Vector2( targetPosition.width, targetPosition.height );

			//  Scale
			rectTransform.localScale = Vector3.Lerp( rectTransform.localScale, targetScale, princessPage2.TweenCurve.Evaluate( timer ) );

			// Reposition
			rectTransform.anchoredPosition = Vector2.Lerp( rectTransform.anchoredPosition, TargetAnchordPosition, princessPage2.TweenCurve.Evaluate( timer ) );

			// Resize
			rectTransform.sizeDelta = Vector2.Lerp( rectTransform.sizeDelta, TargetSize, princessPage2.TweenCurve.Evaluate( timer ) );

		}

		void OnPageEnter( int pageNumber, bool isNext )
		{
			if( pageNumber == 3 )
			{
				timer = 0.0f;

				targetPosition = zoomedPosition;
				targetScale = zoomedScale;
			}
			else if( pageNumber == 2 && isNext == true )
			{
				timer = 0.0f;

				targetPosition = originalPosition;
				targetScale = originalScale;
			}
			else
			{
				// Any other page change restores the original layout at once, and a timer of 1
				// keeps the lerp pinned there.
				timer = 1.0f;

				targetPosition = originalPosition;
				targetScale = originalScale;

				rectTransform.anchoredPosition = new Vector2( originalPosition.x, originalPosition.y );
				rectTransform.sizeDelta = new Vector2( originalPosition.width, originalPosition.height );
				rectTransform.localScale = originalScale;
			}
		}
	}
}
