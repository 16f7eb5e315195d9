/*
 * Logs a fixed debug message each time its Clicked handler runs.
 */
using UnityEngine;

namespace PalacePets.Story
{
	public class AudioButton : MonoBehaviour
	{
		public void Clicked ()
		{
            Debug.Log("CLICKED AUDIO BUTTON");
		}
	}
}
