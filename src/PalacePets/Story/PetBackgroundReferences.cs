/*
 * Inspector data for a pet's story background. ScaleCastleWithPrincess reads the zoomed castle
 * rectangle, which holds an anchored position and a size, and the zoomed scale.
 */
using UnityEngine;

namespace PalacePets.Story
{
	public class PetBackgroundReferences : MonoBehaviour
	{
		public Sprite Background;
		public Texture Castle;
		public Rect CastlePosition;
		public Rect CastleZoomedPosition;
		public Vector3 CastleZoomedScale;
		public float CastleParallax = -1;
	}
}
