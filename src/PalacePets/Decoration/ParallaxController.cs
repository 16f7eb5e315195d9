#region

using UnityEngine;

#endregion

/// <summary>
/// Moves an object based on the scroll position - if the canvas is change in size we need to adjust
/// </summary>
namespace PalacePets.Decoration
{
    /// <summary>
    /// Shifts a rect horizontally in proportion to scroll to create parallax.
    /// </summary>
    public class ParallaxController : MonoBehaviour
    {
        [SerializeField] private float offset;

        [HideInInspector]
        public float startXPosition;

        [HideInInspector]
        public float finalXPosition;

        private RectTransform rectTransform;

        public void OnScroll(Vector2 value)
        {
            //Start at the startXPosition and move right towards finalXPosition based on how much they have scrolled
            float positionX = this.startXPosition - this.finalXPosition * value.x;
            this.rectTransform.anchoredPosition = new Vector2(positionX, this.rectTransform.anchoredPosition.y);
        }

        void Start()
        {
            this.rectTransform = GetComponent<RectTransform>();

            //Keep track of how far we have to move the objects based on the scroll
            this.startXPosition = this.rectTransform.anchoredPosition.x;

            //Because the pet scale is changing based on aspect
            this.finalXPosition = this.rectTransform.sizeDelta.x - 1136 * Camera.main.aspect + this.offset;
        }
    }
}
