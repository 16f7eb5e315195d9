using UnityEngine;
using UnityEngine.UI;

//The flash image gets it's sparkling effect
namespace PalacePets.Reveal
{
	public class SparkleController : MonoBehaviour
	{
		//Serialized
		[SerializeField]
		Image sparkle;
		//Offset
		[Range(0, 1), SerializeField]
		float offset;
		//Time Multiplier
		float currentTime;
		[SerializeField]
		float fadeTimeMutliplier = 1;
		Color fadeOut = new Color(1, 1, 1, 0);
		Color fadeIn = Color.white;
		bool isFadingOut = true;

		//Update method
		void Update ()
		{
			//Increment the time
			currentTime += Time.deltaTime * fadeTimeMutliplier;
			// PingPong over period 1 fades from white to transparent and back; offset shifts the
			// phase so sparkles do not blink in unison.
			sparkle.color = Color.Lerp (fadeIn, fadeOut, Mathf.PingPong (currentTime + offset, 1));
		}
	}
}
