using UnityEngine;
using RenmeVia.Helpers;

namespace PalacePets
{
    namespace Story
    {
        /// <summary>
        /// The scroll position for a page is ScrollPositions[page - 1], so the array needs one
        /// entry per page.
        /// </summary>
        [RequireComponent(typeof(HorizontalScrollController))]
        public class ScrollOnPageEnter : MonoBehaviour
        {
            private HorizontalScrollController scrollController;
            public float[] ScrollPositions;

            private void Awake()
            {
                scrollController = GetComponent<HorizontalScrollController>();
            }

            private void Start()
            {
                Singleton<StoryController>.Instance.OnPageChanged += OnPageEnter;
            }

            /// <summary>
            /// Sets the horizontal scroll to the correct position when a new page is entered
            /// </summary>
            /// <param name="currentPage">The current page number</param>
            /// <param name="isNext">Is it a page forward or backwards</param>
            private void OnPageEnter(int currentPage, bool isNext)
            {
                // When turning back, the scroll is only reset on reaching page 1; turning back to
                // any other page leaves the scroll where it is.
                if (isNext)
                {
                    scrollController.ScrollTo(ScrollPositions[currentPage - 1]);
                }
                else
                {
                    if (currentPage == 1)
                    {
                        scrollController.ResetScroll();
                    }
                }
            }
        }
    }
}
