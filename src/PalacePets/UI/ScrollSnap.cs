/*
 * Base carousel for a horizontal ScrollRect whose direct content children are equally spaced
 * items, with item i at normalized x i / (childCount - 1). Each frame, Update measures scroll
 * speed, reads the mouse button, runs ClickStart and ClickEnd, then calls HandleScrolling, which
 * eases the content toward the current item after release. ClickEnd turns a gesture into a move of
 * at most one item. CheckPosition settles the scroll near its target and fires the change events,
 * and HandleMidpoint fires midpoint events while items are passed. The events are static, so
 * subscribers hear every instance.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PalacePets.UI
{
    // Base Class for ScrollSnaps
    public class ScrollSnap : MonoBehaviour
    {
        // Whether to listen for clicks anywhere on screen, rather than on the ScrollRect
        [SerializeField]
        protected bool trackClicksAnyWhere = false;




        protected ScrollRect scrollRect;
        protected RectTransform content;
        protected int childCount;
        protected int currentChild;
        protected int newCurrentChild;
        /// <summary>
        /// Index the scroll last settled on, or was leaving when a step began; no midpoint event is
        /// fired for it.
        /// </summary>
        protected int previousChild;
        protected float startX;
        protected float startTime;
        protected bool mouseDown = false;
        /// <summary>
        /// Allows one midpoint event until it is cleared, which ClickEnd does on every release.
        /// </summary>
        protected bool hasFiredHalfWayEvent = false;
        /// <summary>
        /// Set by HandleMidpoint when the nearest item differs from currentChild, so that even a
        /// slow release steps to that item.
        /// </summary>
        protected bool snapHalfWay = false;

        /// <summary>
        /// SmoothDamp's running velocity; it must persist between frames for the easing to stay
        /// smooth.
        /// </summary>
        protected Vector2 velocityTest;
        protected RectTransform[] contentItems;
        protected ScrollState scrollState;
        protected ScrollData scrollInfo;
        protected float lastScrollXPosition;

        protected float speed;
        /// <summary>
        /// Measured in normalized scroll units per second, not pixels.
        /// </summary>
        protected float velocity;

        /// <summary>
        /// Stops one release being handled twice before the next ClickStart, or at all before the
        /// first one.
        /// </summary>
        protected bool hasFiredClickedExit = true;


        /* Events */
        public delegate void ScrollEvent(Transform trans);

        public static event ScrollEvent ScrollItemChanged;

        public delegate void ScrollEventData(ScrollData scrollData);

        public static event ScrollEventData ScrollItemChangedData;

        public static event ScrollEvent ScrollItemMidpoint;

        public static event ScrollEventData ScrollItemMidpointData;

        /************************************************************/

        [SerializeField]
        protected bool setupOnAwake = true;

        [SerializeField]
        protected float snapTimeMultiplier = 10;

        /// <summary>
        /// Compared with pointer pixels per second in ClickEndNavigation, not with the normalized
        /// Velocity property.
        /// </summary>
        [SerializeField]
        protected float thresholdVelocity = 50.0f;

        /// <summary>
        /// A distance in normalized units: with 5 items (spacing 0.25), the default 0.05 is a fifth
        /// of the gap.
        /// </summary>
        [SerializeField]
        protected float thresholdSnapDistance = 0.05f;

        /*
	 *  Properties
	 */

        public ScrollData ScrollInfo
        {
            get
            {
                return scrollInfo;
            }
        }

        public int CurrentChild
        {
            get
            {
                return currentChild;
            }
        }

        public bool IsMoving
        {
            get
            {
                if (scrollRect == null)
                {
                    return false;
                }
                else
                {
                    return (scrollState == ScrollState.Scrolling || scrollRect.velocity.sqrMagnitude > 0.0f);
                }
            }
        }

        public float Speed
        {
            get
            {
                return speed;
            }
        }

        public float Velocity
        {
            get
            {
                return velocity;
            }
        }

        public bool MouseDown
        {
            get
            {
                return mouseDown;
            }
        }

        public float NormalizedDistanceFromCurrentChild
        {
            get
            {
                if (scrollRect == null)
                {
                    return 0.0f;
                }
                else
                {
                    // With 5 items and currentChild 2, the target is 0.5, so a position of 0.6
                    // gives 0.1.
                    return Mathf.Abs(scrollRect.horizontalNormalizedPosition - (float)currentChild / (float)(childCount - 1));
                }
            }
        }

        /********************************************************/
        
        // What the scroll is set to on start
        public virtual void SetCurrentChild(int currentChild, bool snapToPosition = true)
        {
            // Checked against contentItems, so SetupScrollContent must have run first.
            if (currentChild < 0 || currentChild >= contentItems.Length)
            {
                Debug.Log(string.Format("{0} is out of range of content items of length {1}. Current child NOT set!", currentChild, childCount));
                return;
            }

            this.currentChild = currentChild;
            // ScrollInfo changes here even though no change event is fired.
            UpdateScrollInfo();

            if (snapToPosition)
            {
                scrollRect.normalizedPosition = new Vector2((float)currentChild / (float)(childCount - 1), scrollRect.normalizedPosition.y);
                // Resetting the stored position stops the next Update from reading the jump as a
                // burst of velocity.
                lastScrollXPosition = scrollRect.horizontalNormalizedPosition;
            }
            else
            {
                // Without a snap, HandleScrolling eases to the new item over the following frames.
                scrollState = ScrollState.Scrolling;
            }
        }
        // Called by scrollRect automatically
        public virtual void CheckPosition(Vector2 position)
        {
            // While a finger is down the scroll is never settled here, only tracked for midpoints.
            if (!mouseDown)
            {
                float normalisedPos = (float)currentChild / (float)(childCount - 1);
                if (Mathf.Abs(position.x - normalisedPos) < thresholdSnapDistance)
                {
                    // Forces the exact item position (with y reset to 0) and halts inertia, so the
                    // content does not drift after settling.
                    scrollRect.normalizedPosition = (new Vector2(normalisedPos, 0.0f));
                    scrollRect.StopMovement();
                    scrollState = ScrollState.Idle;
                    previousChild = currentChild;

                    FireCompleteEvents();

                    // Returning skips HandleMidpoint, so a settling frame fires no midpoint event.
                    return;
                }
            }
            HandleMidpoint(position);
        }

        protected void HandleMidpoint(Vector2 position)
        {
            // Rounds to the nearest item: with 5 items, x 0.4 gives 1.6 and so item 2. Elastic
            // overscroll past either end counts as the end item.
            int currentChild = Mathf.Clamp(Mathf.RoundToInt(position.x * (childCount - 1)), 0, childCount - 1);

            if (currentChild != this.currentChild)
            {
                snapHalfWay = true;
            }
            else
            {
                snapHalfWay = false;
            }

            // Fires when the nearest item is not the last settled one; hasFiredHalfWayEvent limits
            // it to one event until ClickEnd clears the flag.
            if (currentChild != previousChild)
            {
                FireMidpointEvents(currentChild);
            }

        }

        public int GetLowerItemIndex()
        {
            return Mathf.FloorToInt(scrollRect.normalizedPosition.x * (childCount - 1));
        }

        public int GetUpperItemIndex()
        {
            return Mathf.CeilToInt(scrollRect.normalizedPosition.x * (childCount - 1));
        }

        public float GetNormalisedPositionRelativeToLowerIndex()
        {
            // Gives the fractional part of the item position: at x 0.4 with 5 items, 1.6 - 1 = 0.6
            // of the way from item 1 to item 2.
            return ((scrollRect.normalizedPosition.x * (childCount - 1)) - (Mathf.Floor(scrollRect.normalizedPosition.x * (childCount - 1))));
        }

        protected void UpdateScrollInfo()
        {
            float normalisedPos = GetItemNormalizedPosition(currentChild);

            // The position is derived from the index, so it matches where HandleScrolling and
            // CheckPosition aim.
            scrollInfo = new ScrollData(GetItem(currentChild), normalisedPos, currentChild);
        }

        public RectTransform GetItem(int i)
        {
            // An index out of range, including any call before setup, returns null.
            if (i >= 0 && i < childCount)
            {
                return contentItems[i];
            }


            return null;
        }

        // Called in case you don't want to use the Awake lifecycle event in this class.
        public void SetupScrollContent()
        {
            scrollRect = GetComponent<ScrollRect>();
            content = scrollRect.content;
            // Only direct children of content count, as they stand at this call; items added later
            // need another call.
            childCount = content.transform.childCount;

            contentItems = new RectTransform[childCount];
            for (int i = 0; i < childCount; i++)
            {
                contentItems[i] = content.transform.GetChild(i).GetComponent<RectTransform>();
            }

            // Clears ScrollInfo so that it holds no transform until an item is chosen.
            scrollInfo = new ScrollData();
        }

        protected virtual void Awake()
        {
            if (setupOnAwake)
            {
                SetupScrollContent();
            }
        }

        protected virtual void OnDestroy()
        {
        }

        public void ClickStart()
        {
            // Records where and when the gesture began, for ClickEnd's displacement and velocity.
            startX = Input.mousePosition.x;
            startTime = Time.timeSinceLevelLoad;

            hasFiredClickedExit = false;

        }

        public void ClickEnd()
        {
            if(hasFiredClickedExit)
            {
                return;
            }

            hasFiredClickedExit = true;

            // displacement: units we've moved in a certain period of time
            float displacement = startX - Input.mousePosition.x;

            // velocity: units per second, used to measure flick style inputs
            float velocity = displacement / (Time.timeSinceLevelLoad - startTime);

            hasFiredHalfWayEvent = false;

            ClickEndNavigation(velocity, displacement);

        }

        protected virtual void ClickEndNavigation(float velocity, float displacement)
        {
            velocity = Mathf.Abs(velocity);

            // snap to next photo
            if (snapHalfWay || velocity > thresholdVelocity)
            {
                previousChild = currentChild;
                // Mathf.Sign returns 1 for zero, so a zero displacement counts as a step forward.
                newCurrentChild = currentChild + (int)Mathf.Sign(displacement);
                // From item 4 of 5, a forward step clamps back to 4, and then nothing below runs.
                newCurrentChild = Mathf.Clamp(newCurrentChild, 0, childCount - 1);
                if (currentChild != newCurrentChild)
                {
                    currentChild = newCurrentChild;

                    scrollState = ScrollState.Scrolling;
                    UpdateScrollInfo();
                }
            }
            else // stick on current
            {
                // A short, slow release still eases back to the current item.
                scrollState = ScrollState.Scrolling;
                UpdateScrollInfo();
            }
        }


        protected void Update()
        {
            if (!HasSetup())
            {
                return;
            }

            // Example: 0.50 to 0.48 in 0.02 s gives 1.0 per second, positive when moving toward
            // lower x.
            velocity = ((lastScrollXPosition - scrollRect.horizontalNormalizedPosition) / Time.deltaTime);
            speed = Mathf.Abs(velocity);

            lastScrollXPosition = scrollRect.horizontalNormalizedPosition;

            // Read before the click handlers and HandleScrolling, so both see this frame's button
            // state.
            mouseDown = Input.GetMouseButton(0);

            if (trackClicksAnyWhere)
            {
                // Without trackClicksAnyWhere, this class never calls ClickStart itself.
                if(Input.GetMouseButtonDown(0))
                {
                    ClickStart();
                }
            }

            if (Input.GetMouseButtonUp(0))
            {
                ClickEnd();
            }

            HandleScrolling();
        }

        protected virtual void HandleScrolling()
        {
            // scroll position lock
            if (!mouseDown && scrollState == ScrollState.Scrolling)
            {
                float snapPosition = (float)currentChild / (float)(childCount - 1);
                Vector2 photoPosition = new Vector2(snapPosition, scrollRect.normalizedPosition.y);

                // Smooth time is deltaTime × snapTimeMultiplier, for example 0.016 × 10 = 0.16 s
                // at 60 fps; stopping is left to CheckPosition.
                scrollRect.normalizedPosition = Vector2.SmoothDamp(scrollRect.normalizedPosition, photoPosition, ref velocityTest, Time.deltaTime * snapTimeMultiplier);
            }
        }

        protected void FireCompleteEvents()
        {
            if (ScrollItemChanged != null)
            {
                ScrollItemChanged(GetItem(currentChild).transform);
            }
            if (ScrollItemChangedData != null)
            {
                ScrollItemChangedData(scrollInfo);
            }
        }

        protected void FireMidpointEvents(int index)
        {
            if (hasFiredHalfWayEvent)
            {
                return;
            }

            if (ScrollItemMidpoint != null)
            {
                ScrollItemMidpoint(GetItem(index).transform);
            }

            if (ScrollItemMidpointData != null)
            {
                ScrollData midpointInfo = new ScrollData(GetItem(index), GetItemNormalizedPosition(index), index);
                ScrollItemMidpointData(midpointInfo);
            }

            hasFiredHalfWayEvent = true;
        }

        protected float GetItemNormalizedPosition(int index)
        {
            return (float)index / (float)(childCount - 1);
        }

        protected bool HasSetup()
        {
            // More than one child is needed because positions divide by childCount - 1.
            return (contentItems != null && childCount > 1);
        }

        /// <summary>
        /// Idle once settled; Scrolling while released and easing toward an item.
        /// </summary>
        protected enum ScrollState
        {
            Idle,
            Scrolling
        }

    }
}
