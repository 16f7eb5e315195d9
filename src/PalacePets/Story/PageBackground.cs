/*
 * Holds per-page rectangles and sprites; FadePageText calls ChangeBackground when the page content
 * is swapped.
 */
using UnityEngine;

namespace PalacePets.Story
{
	public class PageBackground : MonoBehaviour
	{
		public Rect[] PageRects;
		public Sprite[] PageSprites;

		public void ChangeBackground()
		{
			
		}
	}
}
