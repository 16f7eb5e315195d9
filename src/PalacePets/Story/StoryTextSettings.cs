/*
 * Font sizes and screen rectangles for story text and its drop cap.
 */
using UnityEngine;
	
namespace PalacePets.Story
{
	public struct StoryTextSettings
	{
		public int StoryFontSize;
		public Rect StoryTextPosition;
		public int DropCapFontSize;
		public Rect DropCapPosition;
	}
}
