/*
 * Tweens a UI element's anchored position and size, and optionally its uniform scale, toward a
 * per-page target when the story page changes. Start snaps to the index-1 entry and subscribes
 * OnPageEnter to StoryController.OnPageChanged. OnPageEnter picks new targets and resets or
 * finishes the timer. Update then blends the RectTransform toward those targets each frame.
 * PageRects, and PageScales when SetScaleAsWell is on, need an entry for every page index reached.
 */
using UnityEngine;
using RenmeVia.Helpers;
using PalacePets.Data;

namespace PalacePets
{
    namespace Story
    {

        public class ScaleOnPageEnter : MonoBehaviour
        {
            private RectTransform rectTransform;
            /// <summary>
            /// Zero-based index into PageRects and PageScales, that is, the page number minus one.
            /// It stays 0 until the first page change.
            /// </summary>
            private int currentStoryPage;
            private Vector2 targetAnchoredPosition;
            private Vector2 targetSizeDelta;
            private float targetScale;
            private float timer;

            /// <summary>
            /// Length of the tween in seconds. It divides the timer, so it must be above zero.
            /// </summary>
            public float ZoomTweenTime = 6f;
            public AnimationCurve TweenCurve = AnimationCurve.Linear(0, 0, 1, 1);
            /// <summary>
            /// Per-page targets indexed by page minus one: x and y become the anchored position,
            /// and width and height the size delta. An entry with x of 0 or less makes Update leave
            /// the element alone on that page.
            /// </summary>
            public Rect[] PageRects;

            public bool SetScaleAsWell = false;
            public float[] PageScales;

            private void Start()
            {
                rectTransform = GetComponent<RectTransform>();
                SetRect(PageRects[1]);
                if(SetScaleAsWell)
                {
                    SetScale(PageScales[1]);
                }
                SetIntoDefaultPagePosition();
                Singleton<StoryController>.Instance.OnPageChanged += OnPageEnter;
            }

            /// <summary>
            /// Will set the page back to the reference position
            /// </summary>
            private void SetIntoDefaultPagePosition()
            {
                rectTransform.anchoredPosition = new Vector2(PageRects[1].x, PageRects[1].y);
                if (SetScaleAsWell)
                {
                    rectTransform.localScale = Vector3.one * PageScales[1];
                }
            }

            /// <summary>
            /// Will tween the pet into rect
            /// </summary>
            private void Update()
            {
                //Only adjust the pet when we are moving to a new positions
                if(PageRects[currentStoryPage].x > 0)
                {
                    // The timer counts seconds up to ZoomTweenTime, so timer / ZoomTweenTime goes
                    // from 0 to 1 over ZoomTweenTime seconds.
                    timer = Mathf.Clamp(timer + Time.deltaTime, 0, ZoomTweenTime);
                    if (SetScaleAsWell)
                    {
                        // Each frame blends from the current value rather than a fixed start, so
                        // the element eases in faster than the curve alone suggests. With the
                        // linear curve and 6 seconds, at timer 3 a frame covers half the remaining
                        // distance, and at timer 6 it lands on the target.
                        rectTransform.localScale = Vector3.Lerp(rectTransform.localScale, Vector3.one * targetScale, TweenCurve.Evaluate(timer / ZoomTweenTime));
                    }
                    rectTransform.anchoredPosition = Vector2.Lerp(rectTransform.anchoredPosition, targetAnchoredPosition, TweenCurve.Evaluate(timer / ZoomTweenTime));
                    rectTransform.sizeDelta = Vector2.Lerp(rectTransform.sizeDelta, targetSizeDelta, TweenCurve.Evaluate(timer / ZoomTweenTime));
                }
            }

            public float GetTweenTimerValue()
            {
                return timer;
            }

            /// <summary>
            /// Change the rect we move to
            /// </summary>
            /// <param name="currentPage"></param>
            /// <param name="isNext"></param>
            public void OnPageEnter(int currentPage, bool isNext)
            {
                if (isNext)
                {
                    // Moving forward restarts the tween from the current values.
                    timer = 0;
                }
                else
                {
                    // Moving back puts the timer at its end, so the curve is read at 1 and the
                    // element jumps to the new target on the next Update.
                    timer = ZoomTweenTime;
                }

                if(SetScaleAsWell)
                {
                    SetScale(PageScales[currentPage - 1]);
                }
                SetRect(PageRects[currentPage - 1]);
                currentStoryPage = currentPage - 1;
                if (currentPage == 2)
                {
                    // Entering page two also snaps the position, and the scale when enabled,
                    // straight to the index-1 entry. The size delta still tweens.
                    SetIntoDefaultPagePosition();
                }
            }

            private void SetRect(Rect newRect)
            {
                targetAnchoredPosition = new Vector2(newRect.x, newRect.y);
                targetSizeDelta = new Vector2(newRect.width, newRect.height);
            }

            private void SetScale(float newScale)
            {
                targetScale = newScale;
            }

        }
    }
}
