/*
 * Inspector-assigned sound effects for the decoration tools, plus arrays of alternate takes. The
 * Get methods pick one take at random, so repeated brush strokes or treat bounces vary.
 */
using UnityEngine;

namespace PalacePets.Audio
{
    public class DecorationAudioBank : MonoBehaviour
    {
        public AudioClip BubblesBig;
        public AudioClip BubblesSmall;
        public AudioClip DryerBig;
        public AudioClip DryerSmall;
        public AudioClip Shower;
        public AudioClip Mist;
        public AudioClip Scissor;
        public AudioClip TreatStart;
        public AudioClip TreatEnd;
        public AudioClip TreatBounce;
        public AudioClip AccessoryPlace;
        public AudioClip AccessoryRemove;
        public AudioClip AccessorySelect;

        //BOUNCE
        public AudioClip[] BounceVariations;

        //BRUSH START
        public AudioClip[] BrushStart;

        //BRUSH END
        public AudioClip[] BrushEnd;

        /// <summary>
        /// Random.Range with int arguments excludes the maximum, so with 3 variations the index is
        /// 0, 1 or 2. The pick also overwrites TreatBounce. An empty array makes Range return 0,
        /// and the index then throws.
        /// </summary>
        public AudioClip GetTreatBounceVar()
        {
            TreatBounce = BounceVariations[Random.Range(0, BounceVariations.Length)];
            return TreatBounce;
        }

        /// <summary>
        /// Uses the same uniform pick over BrushStart and BrushEnd; each array must be non-empty.
        /// </summary>
        public AudioClip GetBrushStartVariation()
        {
            return (BrushStart[Random.Range(0, BrushStart.Length)]);

        }

        public AudioClip GetBrushEndVariation()
        {
            return (BrushEnd[Random.Range(0, BrushEnd.Length)]);
            
        }

    }
}
