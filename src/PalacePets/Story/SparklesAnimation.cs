/*
 * Cycles through the CanvasGroups under this object, one at a time. Each group's alpha follows the
 * curve from its value at 1 down to its value at 0 over FadeTime seconds, then the next group
 * takes over, wrapping back to the first.
 */
using UnityEngine;

namespace PalacePets.Story
{
    public class SparklesAnimation : MonoBehaviour
    { 
        private CanvasGroup[] sparkleGroups;

        public float FadeTime = 1;
        public AnimationCurve FadeCurve = AnimationCurve.Linear(0, 0, 1, 1);

        private int currentGroupIndex;
        private float timer;

        private void Start() {
            sparkleGroups = GetComponentsInChildren<CanvasGroup>();
            // With fewer than two groups there is nothing to animate, so Update is turned off.
            if (sparkleGroups.Length < 2) {
                Debug.LogError("Not enough layers for sparkling effect",this);
                enabled = false;
                return;
            }

            for (int i = 0; i < sparkleGroups.Length; i++)
            {
                sparkleGroups[i].alpha = 0;
            }

        }

        // Update is called once per frame
        void Update () {
            // The timer is normalised to 0..1. With FadeTime 2 and a 0.5-second frame it rises by
            // 0.25, and the current group gets alpha FadeCurve(0.75).
            timer = timer + Time.deltaTime / FadeTime;
            if(timer >= 1)
            {
                timer = 0;
                currentGroupIndex = (currentGroupIndex + 1) % sparkleGroups.Length;
            }
            sparkleGroups[currentGroupIndex].alpha = FadeCurve.Evaluate(1 - timer);
        }
    }
}
