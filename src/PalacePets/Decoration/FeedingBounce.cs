using UnityEngine;
using PalacePets.Audio;

namespace PalacePets.Decoration
{
	/// <summary>
	/// Simple Script to bounce the rawhide when it hits the mouth.
	/// Will either destroy or return the rawhide to its original position
	/// </summary>
	public class FeedingBounce : MonoBehaviour
	{
		/// <summary>
		/// Seconds a treat takes to travel from its start to this transform.
		/// </summary>
		[SerializeField]
		private float duration = 1;
		[SerializeField]
		private bool randomizeY = true; //Should the treat bounce to different y pos as well
		[SerializeField]
		private AnimationCurve animationCurveY;
		[SerializeField]
		private AnimationCurve animationCurveX;
		[SerializeField] 
		private Vector2 yMoveRange; //Y origin is set to this on start - player vary to new ys for each bark

	    private Transform target;
		private Vector2 start; //Start position of the rawhide
		private float timer;
		private float diffX; //The distance between our mouth and the treat 
		private float diffY;
		private System.Action onComplete; //On complete functionality
		private bool destroyOnComplete;
		private int rotation = 1;
		private Vector3 endScale;
		private Vector3 startScale;

		public float Duration
		{
			set { duration = value; }
		}

		/// <summary>
		/// Moves TreatButton.CurrentTreat from where it is now to this object, which must exist at
		/// call time.
		/// </summary>
		public void StartBounce(int rotationDirection, Vector3 endScale, bool destroyOnComplete = false, System.Action onComplete = null)
		{
		    this.target = TreatButton.CurrentTreat.transform;
			this.onComplete = onComplete;
			start = this.target.position;
			timer = 0;
			diffX = this.transform.position.x - start.x;
			// Absolute value, so the y curve always moves the treat upward from its start.
			diffY = Mathf.Abs(this.transform.position.y - start.y);
			this.destroyOnComplete = destroyOnComplete;
			this.rotation = rotationDirection; //Pass in direction - just do it here

		    this.endScale = endScale;
		    this.startScale = this.target.transform.localScale;
            
            if (randomizeY)
			{
				// Moved after the distances are taken, so this bounce still heads to the old y and
				// the new y applies to the next one.
				GetComponent<RectTransform>().anchoredPosition = new Vector2(GetComponent<RectTransform>().anchoredPosition.x, Random.Range(yMoveRange.x, yMoveRange.y));
			}
		}


		void Update()
		{
			if (target != null)
			{
				if (timer < duration)
				{
					Vector2 newPosition = start;
					float angleT = (timer / duration);
					newPosition.x += animationCurveX.Evaluate(angleT) * diffX; //Need to be relative to the difference otherwise it will always be in the middle of the screen
					newPosition.y += animationCurveY.Evaluate(angleT) * diffY;

					// The angle added grows each frame, so the spin speeds up through the bounce.
					this.target.eulerAngles += new Vector3(0, 0, (angleT * this.rotation));
				    this.target.localScale = Vector3.Lerp(this.startScale, this.endScale, timer / duration);
					this.target.position = newPosition;
					// Time advances after the move, so the final frame is just short of the curve
					// end and the treat is not snapped to its exact end.
					timer += Time.deltaTime;
				}
				else
				{
					if (onComplete != null)
					{
						// The treat bounce sound plays only when a callback is given.
						onComplete();
						((DecorationAudioManager)AudioManager.Instance).PlayRandomTreatBounce();
					}
					//Done
					if (destroyOnComplete)
					{
						// The treat object is destroyed as well as cleared, as in ResetTreat.
						Destroy(TreatButton.CurrentTreat.gameObject);
						TreatButton.CurrentTreat = null;
						((DecorationAudioManager)AudioManager.Instance).PlayTreatEnd();
					}
					
					// Clearing the target stops further updates until StartBounce is called again.
					target = null;
				}
			}
		}
	}
}
