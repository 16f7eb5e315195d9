/*
 * Sits beside a horizontal ScrollRect whose content holds one page per item. Dragging scrolls
 * the content; on release it snaps to the nearest item, or to the next one in the swipe's
 * direction when the swipe was long or fast enough, and SelectedItemChanged is raised when the
 * selected item changes (and for the first item scrolled to). IsDragging holds until the snap has
 * settled, so a tap on an item still sliding by is not taken. The scroll position between two
 * items is read as prevIndex, nextIndex and the progress from one to the other.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace RenmeVia.UI
{
    [RequireComponent(typeof(ScrollRect))]
    public class ScrollRectSnap : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        /// <summary>
        /// Fraction of the distance between two items a drag must cover to move to the next one.
        /// </summary>
        [SerializeField]
        private float swipeDistanceThreshold = 0.15f;

        /// <summary>
        /// Screen pixels per second above which a release counts as a flick to the next item.
        /// </summary>
        [SerializeField]
        private float swipeVelocityThreshold = 800f;

        [SerializeField]
        private float snapTime = 0.1f;

        private ScrollRect scrollRect;
        private bool isDragging;
        private bool snapping;
        private bool announced;
        private float snapVelocity;
        private Vector2 dragStartPosition;
        private float dragStartTime;

        public int selectedIndex { get; private set; }

        public int targetIndex { get; private set; }

        public event Action<int> SelectedItemChanged;

        public bool IsDragging
        {
            get { return isDragging || snapping; }
        }

        /// <summary>
        /// The scroll position in items: 1.25 is a quarter of the way from item 1 to item 2.
        /// </summary>
        public float ScrollPosition
        {
            get
            {
                List<float> centres = ItemCentres();
                if (centres.Count < 2)
                {
                    return 0f;
                }
                float view = ViewCentre();
                if (view <= centres[0])
                {
                    return 0f;
                }
                for (int i = 0; i < centres.Count - 1; i++)
                {
                    if (view <= centres[i + 1])
                    {
                        return i + (view - centres[i]) / (centres[i + 1] - centres[i]);
                    }
                }
                return centres.Count - 1;
            }
        }

        public int prevIndex
        {
            get { return Mathf.FloorToInt(ScrollPosition); }
        }

        public int nextIndex
        {
            get { return Mathf.Min(Mathf.CeilToInt(ScrollPosition), Mathf.Max(0, ItemCount - 1)); }
        }

        /// <summary>
        /// Progress from prevIndex to nextIndex, 0 to 1.
        /// </summary>
        public float interItemScrollProgress
        {
            get { return ScrollPosition - prevIndex; }
        }

        /// <summary>
        /// How far the scroll has moved away from the selected item, 0 on it and 1 a whole item
        /// away.
        /// </summary>
        public float normalizedInterItemScrollProgress
        {
            get { return Mathf.Clamp01(Mathf.Abs(ScrollPosition - selectedIndex)); }
        }

        private ScrollRect Scroll
        {
            get
            {
                if (scrollRect == null)
                {
                    scrollRect = GetComponent<ScrollRect>();
                }
                return scrollRect;
            }
        }

        private RectTransform Content
        {
            get { return Scroll.content; }
        }

        private RectTransform View
        {
            get { return Scroll.viewport != null ? Scroll.viewport : (RectTransform)transform; }
        }

        private int ItemCount
        {
            get { return ItemCentres().Count; }
        }

        /// <summary>
        /// The x centre of each active item, in the content's space.
        /// </summary>
        private List<float> ItemCentres()
        {
            var centres = new List<float>();
            if (Content == null)
            {
                return centres;
            }
            foreach (Transform child in Content)
            {
                RectTransform item = child as RectTransform;
                if (item == null || !item.gameObject.activeSelf)
                {
                    continue;
                }
                centres.Add(item.localPosition.x + item.rect.center.x);
            }
            return centres;
        }

        /// <summary>
        /// The x centre of the view, in the content's space.
        /// </summary>
        private float ViewCentre()
        {
            Vector3 world = View.TransformPoint(View.rect.center);
            return Content.InverseTransformPoint(world).x;
        }

        /// <summary>
        /// Moves the content so that the given content-space x lies at the view's centre.
        /// </summary>
        private void CentreOn(float contentX)
        {
            Vector2 position = Content.anchoredPosition;
            position.x -= (contentX - ViewCentre()) * Content.localScale.x;
            Content.anchoredPosition = position;
        }

        public void ClearSelectedItemChanged()
        {
            SelectedItemChanged = null;
        }

        public void ScrollToIndex(int index, bool instant)
        {
            // Items added this frame are laid out first, so their centres are where they will be.
            Canvas.ForceUpdateCanvases();
            List<float> centres = ItemCentres();
            if (centres.Count == 0)
            {
                return;
            }
            index = Mathf.Clamp(index, 0, centres.Count - 1);
            Scroll.StopMovement();
            if (instant)
            {
                CentreOn(centres[index]);
            }
            // Snapping goes on after an instant move too, so that items laid out later in the
            // frame (a list filled just now) still end up centred.
            snapping = true;
            snapVelocity = 0f;
            Select(index);
        }

        private void Select(int index)
        {
            targetIndex = index;
            if (selectedIndex == index && announced)
            {
                return;
            }
            announced = true;
            selectedIndex = index;
            if (SelectedItemChanged != null)
            {
                SelectedItemChanged(index);
            }
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            isDragging = true;
            snapping = false;
            dragStartPosition = eventData.position;
            dragStartTime = Time.unscaledTime;
        }

        public void OnDrag(PointerEventData eventData)
        {
            targetIndex = Mathf.Clamp(Mathf.RoundToInt(ScrollPosition), 0, Mathf.Max(0, ItemCount - 1));
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            isDragging = false;
            float position = ScrollPosition;
            float moved = position - selectedIndex;
            float seconds = Mathf.Max(Time.unscaledTime - dragStartTime, 0.0001f);
            float speed = Mathf.Abs(eventData.position.x - dragStartPosition.x) / seconds;
            int index = Mathf.RoundToInt(position);
            if (index == selectedIndex && (Mathf.Abs(moved) > swipeDistanceThreshold || speed > swipeVelocityThreshold) && moved != 0f)
            {
                index = selectedIndex + (moved > 0f ? 1 : -1);
            }
            ScrollToIndex(index, false);
        }

        private void Update()
        {
            if (!snapping || isDragging)
            {
                return;
            }
            List<float> centres = ItemCentres();
            if (targetIndex >= centres.Count)
            {
                snapping = false;
                return;
            }
            Scroll.StopMovement();
            float view = ViewCentre();
            float target = centres[targetIndex];
            float next = Mathf.SmoothDamp(view, target, ref snapVelocity, snapTime, Mathf.Infinity, Time.unscaledDeltaTime);
            if (Mathf.Abs(next - target) < 0.5f)
            {
                next = target;
                snapping = false;
            }
            CentreOn(next);
        }
    }
}
