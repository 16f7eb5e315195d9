/*
 * Sets a CanvasGroup's alpha to 1 or 0 every frame, depending on whether this RectTransform still
 * reaches a world x of 0 or more.
 */
using UnityEngine;

namespace PalacePets.Decoration
{
    public class CheckOnScreen : MonoBehaviour
    {
        [SerializeField] private CanvasGroup canvasGroupToHide;
        private RectTransform rectTransform;
    
        void Start()
        {
            this.rectTransform = GetComponent<RectTransform>();
        }

        void Update()
        {
            float transparency = OnScreen() ? 1 : 0;
            this.canvasGroupToHide.alpha = transparency;
        }

        bool OnScreen()
        {
            Vector3[] corners = new Vector3[4];
            this.rectTransform.GetWorldCorners(corners);
            float rightMostXCoordinate = Mathf.Max(corners[0].x, corners[1].x, corners[2].x, corners[3].x);
            // Only the right-most corner matters: the rect counts as off screen only when it lies
            // wholly left of world x 0.
            bool isOfScreen = rightMostXCoordinate < 0;
            return !isOfScreen;
        }
    }
}
