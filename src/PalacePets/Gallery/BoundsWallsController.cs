/*
 * Keeps two wall transforms at the left and right edges of a scroll view's content. Each call to
 * UpdatePosition moves both walls by the same amount the content has moved since the previous
 * call.
 */
using UnityEngine;

namespace PalacePets.Gallery
{
    public class BoundsWallsController : MonoBehaviour
    {
        [SerializeField] private GalleryBuilder builder;
        [SerializeField] private Transform rightWall;
        [SerializeField] private Transform leftWall;
        [SerializeField] private RectTransform scrollRectContent;

        private Vector3 scrollRectsLastPosition;

        public void UpdatePosition()
        {
			Vector3 diffPosition = scrollRectContent.transform.position - scrollRectsLastPosition;
            rightWall.position += diffPosition;
            leftWall.position += diffPosition;

            scrollRectsLastPosition = scrollRectContent.transform.position;
        }

        private void Start()
        {
			// Each wall sits half the content width from the content's x, shifted by the builder's
			// PanelOffset. A width of 1000 puts the walls at ±500 plus the offset.
			rightWall.localPosition = new Vector3(builder.PanelOffset + scrollRectContent.localPosition.x + scrollRectContent.rect.width / 2, 0);
			leftWall.localPosition = new Vector3(builder.PanelOffset + scrollRectContent.localPosition.x - scrollRectContent.rect.width / 2, 0);

            scrollRectsLastPosition = scrollRectContent.transform.position;
        }
    }

}
