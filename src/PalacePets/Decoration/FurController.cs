using UnityEngine;

namespace PalacePets.Decoration
{
	public class FurController : MonoBehaviour
	{
		void Awake()
		{
			//Set the color - set random colors
			GetComponent<Animator>().SetInteger("fur", Random.Range(0, 2));

			//Angle it 
			this.transform.eulerAngles = new Vector3(0, 0, Random.Range(0, 360));
		}

		/// <summary>
		/// Meant to be called by an animation event at the end of the fur clip.
		/// </summary>
		public void DestroyAfterAnimation()
		{
			Destroy(this.gameObject);
		}
	}
}
