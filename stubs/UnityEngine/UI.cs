/*
 * Stand-in for the Unity engine's UnityEngine.UI: graphics (Image, RawImage, Text with a simple
 * TextGenerator), selectables (Button, Toggle, Slider), ScrollRect, CanvasScaler and the layout
 * components. Nothing is drawn; state is kept and events fire as in the engine.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Keeps the state of UI components and fires their events without drawing anything: a Text
    /// lays itself out with its own TextGenerator, selectables react to pointer events, ScrollRect
    /// moves its content in LateUpdate, and the layout groups add themselves to
    /// Canvas.s_LayoutPasses while enabled. Graphic's dirty and rebuild methods are empty in this
    /// stub, whereas Unity queues the graphic for a canvas rebuild.
    /// </summary>
    public class Graphic : UIBehaviour
    {
        [SerializeField] protected Color m_Color = Color.white;
        [SerializeField] protected Material m_Material;
        public bool raycastTarget = true;
        [NonSerialized] private CanvasRenderer m_Renderer;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public virtual Material material { get { return m_Material != null ? m_Material : defaultMaterial; } set { m_Material = value; } }
        public virtual Material materialForRendering { get { return material; } }
        public static Material defaultGraphicMaterial { get; } = new Material(Shader.Find("UI/Default")) { name = "Default UI Material" };
        public virtual Material defaultMaterial { get { return defaultGraphicMaterial; } }
        public virtual Texture mainTexture { get { return null; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }
        public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }

        public CanvasRenderer canvasRenderer
        {
            get
            {
                if (m_Renderer == null) m_Renderer = GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>();
                return m_Renderer;
            }
        }

        /// <summary>
        /// ignoreTimeScale is ignored in this stub; Unity honours it for the tween.
        /// </summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { canvasRenderer.FadeTo(alpha, duration); }
        /// <summary>
        /// Only alpha fades in this stub and the colour itself never changes, whereas Unity tweens
        /// the renderer's colour toward targetColor.
        /// </summary>
        public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha) { canvasRenderer.FadeTo(useAlpha ? targetColor.a : canvasRenderer.GetAlpha(), duration); }
        public virtual void SetAllDirty() { }
        public virtual void SetVerticesDirty() { }
        public virtual void SetMaterialDirty() { }
        public virtual void SetLayoutDirty() { }
        public virtual void SetNativeSize() { }
        public virtual void Rebuild(CanvasUpdate update) { }
    }

    public enum CanvasUpdate { Prelayout, Layout, PostLayout, PreRender, LatePreRender }

    public class MaskableGraphic : Graphic
    {
        public bool maskable { get; set; } = true;
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }

        [SerializeField] private Sprite m_Sprite;
        [NonSerialized] private Sprite m_OverrideSprite;
        public Type type;
        public FillMethod fillMethod = FillMethod.Radial360;
        /// <summary>
        /// A plain field in this stub, so values outside 0 to 1 are kept; Unity's fillAmount clamps
        /// to that range.
        /// </summary>
        public float fillAmount = 1f;
        public bool fillClockwise = true;
        public int fillOrigin;
        public bool preserveAspect;
        public bool fillCenter = true;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Sprite overrideSprite { get { return m_OverrideSprite != null ? m_OverrideSprite : m_Sprite; } set { m_OverrideSprite = value; } }
        public override Texture mainTexture { get { return overrideSprite != null ? overrideSprite.texture : null; } }

        public override void SetNativeSize()
        {
            if (overrideSprite == null || rectTransform == null) return;
            rectTransform.anchorMax = rectTransform.anchorMin;
            rectTransform.sizeDelta = overrideSprite.rect.size;
        }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] private Texture m_Texture;
        public Rect uvRect = new Rect(0, 0, 1, 1);

        public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
        public override Texture mainTexture { get { return m_Texture; } }

        public override void SetNativeSize()
        {
            if (m_Texture == null || rectTransform == null) return;
            rectTransform.anchorMax = rectTransform.anchorMin;
            rectTransform.sizeDelta = new Vector2(m_Texture.width * uvRect.width, m_Texture.height * uvRect.height);
        }
    }

    public enum HorizontalWrapMode { Wrap, Overflow }
    public enum VerticalWrapMode { Truncate, Overflow }

    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
        public Vector2 uv0;
    }

    public struct UILineInfo
    {
        public int startCharIdx;
        public int height;
        public float topY;
    }

    public struct UICharInfo
    {
        public Vector2 cursorPos;
        public float charWidth;
    }

    /// <summary>Lays text out with fixed advances (half the size for Latin letters, the full
    /// size for CJK), wrapping at spaces; four vertices a character. With rich text, tags take
    /// no room (zero-width vertices) and &lt;size=N&gt; sets the size of what it encloses;
    /// a line is as tall as its largest glyph.</summary>
    public class TextGenerator
    {
        public IList<UIVertex> verts { get; private set; } = new List<UIVertex>();
        public IList<UILineInfo> lines { get; private set; } = new List<UILineInfo>();
        public IList<UICharInfo> characters { get; private set; } = new List<UICharInfo>();
        public int characterCount { get; private set; }
        public int characterCountVisible { get { return Math.Max(0, characterCount - 1); } }
        public int lineCount { get { return lines.Count; } }
        public int fontSizeUsedForBestFit { get; private set; }
        public Rect rectExtents { get; private set; }

        internal static float Advance(char c, int size)
        {
            if (c == '\n') return 0f;
            if (c >= 0x2E80) return size;
            return size * 0.5f;
        }

        internal static float LineHeight(int size, float spacing) { return size * 1.15f * spacing; }

        private static readonly System.Text.RegularExpressions.Regex Tag = new System.Text.RegularExpressions.Regex(@"\G<(/?[bi]|size=\d+|/size|color=#?\w+|/color)>");

        /// <summary>Each character's size and advance; rich-text tags get none.</summary>
        internal static float[] Measure(string text, int size, bool rich, out int[] sizes)
        {
            var adv = new float[text.Length];
            sizes = new int[text.Length];
            var open = new Stack<int>();
            int current = size;
            for (int i = 0; i < text.Length; i++)
            {
                System.Text.RegularExpressions.Match m = rich && text[i] == '<' ? Tag.Match(text, i) : null;
                if (m != null && m.Success)
                {
                    string tag = m.Groups[1].Value;
                    if (tag.StartsWith("size=")) { open.Push(current); current = int.Parse(tag.Substring(5)); }
                    else if (tag == "/size" && open.Count > 0) current = open.Pop();
                    for (int j = i; j < i + m.Length; j++) sizes[j] = current;
                    i += m.Length - 1;
                    continue;
                }
                sizes[i] = current;
                adv[i] = Advance(text[i], current);
            }
            return adv;
        }

        internal static List<int> Break(string text, int size, float width, bool wrap)
        {
            return Break(text, Measure(text, size, false, out int[] sizes), width, wrap);
        }

        /// <summary>Breaks text into lines no wider than width (when wrap); returns the start
        /// index of each line.</summary>
        internal static List<int> Break(string text, float[] advances, float width, bool wrap)
        {
            var starts = new List<int> { 0 };
            float x = 0f;
            int lastSpace = -1;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '\n')
                {
                    starts.Add(i + 1);
                    x = 0f;
                    lastSpace = -1;
                    continue;
                }
                float adv = advances[i];
                if (wrap && x + adv > width && x > 0f && c != ' ')
                {
                    int start = starts[starts.Count - 1];
                    int breakAt = lastSpace >= start ? lastSpace + 1 : i;
                    starts.Add(breakAt);
                    x = 0f;
                    for (int j = breakAt; j < i; j++) x += advances[j];
                    lastSpace = -1;
                }
                if (c == ' ') lastSpace = i;
                x += adv;
            }
            return starts;
        }

        /// <summary>The height of each line: its largest size, at least the text's own.</summary>
        private static List<float> Heights(List<int> starts, int[] sizes, int size, float spacing)
        {
            var heights = new List<float>();
            for (int li = 0; li < starts.Count; li++)
            {
                int end = li + 1 < starts.Count ? starts[li + 1] : sizes.Length;
                int largest = size;
                for (int i = starts[li]; i < end; i++) largest = Math.Max(largest, sizes[i]);
                heights.Add(LineHeight(largest, spacing));
            }
            return heights;
        }

        internal void Populate(Text t)
        {
            string text = t.text ?? "";
            Rect r = t.rectTransform != null ? t.rectTransform.rect : new Rect(0, 0, 100, 100);
            bool wrap = t.horizontalOverflow == HorizontalWrapMode.Wrap;
            int size = t.fontSize;
            int[] sizes;
            if (t.resizeTextForBestFit)
            {
                size = t.resizeTextMaxSize;
                while (size > t.resizeTextMinSize && Heights(Break(text, Measure(text, size, t.supportRichText, out sizes), r.width, wrap), sizes, size, t.lineSpacing).Sum() > r.height) size--;
            }
            fontSizeUsedForBestFit = size;
            float scale = t.canvas != null ? t.canvas.scaleFactor : 1f;
            float[] advances = Measure(text, size, t.supportRichText, out sizes);
            List<int> starts = Break(text, advances, r.width, wrap);
            List<float> heights = Heights(starts, sizes, size, t.lineSpacing);
            float blockHeight = heights.Sum();
            int anchor = (int)t.alignment;
            float top = anchor / 3 == 0 ? r.yMax : anchor / 3 == 1 ? r.center.y + blockHeight / 2f : r.yMin + blockHeight;
            var v = new List<UIVertex>();
            var l = new List<UILineInfo>();
            var ch = new List<UICharInfo>();
            float y = top;
            for (int li = 0; li < starts.Count; li++)
            {
                int end = li + 1 < starts.Count ? starts[li + 1] : text.Length;
                float lineWidth = 0f;
                for (int i = starts[li]; i < end; i++) lineWidth += advances[i];
                float x = anchor % 3 == 0 ? r.xMin : anchor % 3 == 1 ? r.center.x - lineWidth / 2f : r.xMax - lineWidth;
                float baseline = y - heights[li] / (1.15f * t.lineSpacing);
                l.Add(new UILineInfo { startCharIdx = starts[li], height = (int)heights[li], topY = y * scale });
                for (int i = starts[li]; i < end; i++)
                {
                    float adv = advances[i];
                    ch.Add(new UICharInfo { cursorPos = new Vector2(x, y) * scale, charWidth = adv * scale });
                    v.Add(new UIVertex { position = new Vector3(x, baseline, 0f) * scale });
                    v.Add(new UIVertex { position = new Vector3(x, baseline + sizes[i], 0f) * scale });
                    v.Add(new UIVertex { position = new Vector3(x + adv, baseline + sizes[i], 0f) * scale });
                    v.Add(new UIVertex { position = new Vector3(x + adv, baseline, 0f) * scale });
                    x += adv;
                }
                y -= heights[li];
            }
            verts = v;
            lines = l;
            characters = ch;
            characterCount = text.Length + 1;
            rectExtents = r;
        }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] protected string m_Text = "";
        public Font font;
        public int fontSize = 14;
        public FontStyle fontStyle;
        public TextAnchor alignment = TextAnchor.UpperLeft;
        public float lineSpacing = 1f;
        public bool supportRichText = true;
        public bool resizeTextForBestFit;
        public int resizeTextMinSize = 10;
        public int resizeTextMaxSize = 40;
        public HorizontalWrapMode horizontalOverflow;
        public VerticalWrapMode verticalOverflow;
        public bool alignByGeometry;
        [NonSerialized] private TextGenerator m_Generator;

        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }

        /// <summary>
        /// Lays the text out again on every read in this stub; Unity returns the generator as
        /// populated at the last rebuild.
        /// </summary>
        public TextGenerator cachedTextGenerator
        {
            get
            {
                if (m_Generator == null) m_Generator = new TextGenerator();
                m_Generator.Populate(this);
                return m_Generator;
            }
        }

        public TextGenerator cachedTextGeneratorForLayout { get { return cachedTextGenerator; } }

        public float preferredWidth
        {
            get { return TextGenerator.Break(m_Text, fontSize, float.MaxValue, false).Select((s, i) => Width(i)).DefaultIfEmpty(0f).Max(); }
        }

        private float Width(int line)
        {
            List<int> starts = TextGenerator.Break(m_Text, fontSize, float.MaxValue, false);
            int end = line + 1 < starts.Count ? starts[line + 1] : m_Text.Length;
            float w = 0f;
            for (int i = starts[line]; i < end; i++) w += TextGenerator.Advance(m_Text[i], fontSize);
            return w;
        }

        public float preferredHeight
        {
            get
            {
                float width = rectTransform != null ? rectTransform.rect.width : float.MaxValue;
                return TextGenerator.Break(m_Text, fontSize, width, horizontalOverflow == HorizontalWrapMode.Wrap).Count * TextGenerator.LineHeight(fontSize, lineSpacing);
            }
        }

        public float pixelsPerUnit { get { return canvas != null ? canvas.scaleFactor : 1f; } }
    }

    [Serializable]
    public struct SpriteState
    {
        public Sprite highlightedSprite { get; set; }
        public Sprite pressedSprite { get; set; }
        public Sprite disabledSprite { get; set; }
    }

    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor, highlightedColor, pressedColor, disabledColor;
        public float colorMultiplier, fadeDuration;

        public static ColorBlock defaultColorBlock
        {
            get
            {
                return new ColorBlock { normalColor = Color.white, highlightedColor = Color.white, pressedColor = new Color(0.78f, 0.78f, 0.78f), disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f), colorMultiplier = 1f, fadeDuration = 0.1f };
            }
        }
    }

    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        public enum Transition { None, ColorTint, SpriteSwap, Animation }

        [SerializeField] private bool m_Interactable = true;
        public Transition transition = Transition.ColorTint;
        public Graphic targetGraphic;
        public SpriteState spriteState;
        public ColorBlock colors = ColorBlock.defaultColorBlock;
        [NonSerialized] protected bool m_Pressed;

        /// <summary>
        /// Only the sprite swap is refreshed in this stub; Unity also updates the transition state
        /// and clears the selection when the object becomes non-interactable.
        /// </summary>
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; SwapSprite(); } }
        public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }

        public virtual bool IsInteractable()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup g = t.GetComponent<CanvasGroup>();
                if (g != null && g.enabled && !g.interactable) return false;
                if (g != null && g.ignoreParentGroups) break;
            }
            return m_Interactable;
        }

        private void SwapSprite()
        {
            // Only SpriteSwap has any effect in this stub: ColorTint and Animation change nothing,
            // and highlightedSprite is never used because enter and exit do nothing. Unity tints
            // targetGraphic with colors under ColorTint.
            if (transition != Transition.SpriteSwap || image == null) return;
            image.overrideSprite = !m_Interactable ? spriteState.disabledSprite : m_Pressed ? spriteState.pressedSprite : null;
        }

        public virtual void OnPointerDown(PointerEventData eventData) { m_Pressed = IsInteractable(); SwapSprite(); }
        public virtual void OnPointerUp(PointerEventData eventData) { m_Pressed = false; SwapSprite(); }
        public virtual void OnPointerEnter(PointerEventData eventData) { }
        public virtual void OnPointerExit(PointerEventData eventData) { }
        public virtual void Select() { if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject); }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        /// <summary>
        /// eventData is ignored in this stub, so any pointer button clicks; Unity's Button responds
        /// only to the left button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable()) m_OnClick.Invoke();
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;
        [NonSerialized] internal readonly List<Toggle> m_Toggles = new List<Toggle>();
        public bool AnyTogglesOn() { return m_Toggles.Any(t => t.isOn); }
        public IEnumerable<Toggle> ActiveToggles() { return m_Toggles.Where(t => t.isOn); }
        public void SetAllTogglesOff() { foreach (Toggle t in m_Toggles) t.isOn = false; }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] private bool m_IsOn;
        /// <summary>
        /// A group set through serialization is never added to that group's list in this stub,
        /// because only the group setter registers a toggle; Unity registers the toggle with its
        /// group when it is enabled.
        /// </summary>
        [SerializeField] private ToggleGroup m_Group;
        public Graphic graphic;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                m_Group?.m_Toggles.Remove(this);
                m_Group = value;
                m_Group?.m_Toggles.Add(this);
            }
        }

        public bool isOn
        {
            get { return m_IsOn; }
            // allowSwitchOff is ignored in this stub, so the last toggle of a group can be
            // switched off; Unity keeps one toggle on when switching off is not allowed.
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                if (value && m_Group != null)
                {
                    foreach (Toggle other in m_Group.m_Toggles.ToArray())
                    {
                        if (other != this) other.isOn = false;
                    }
                }
                if (graphic != null) graphic.canvasRenderer.SetAlpha(value ? 1f : 0f);
                onValueChanged.Invoke(value);
            }
        }

        /// <summary>
        /// eventData is ignored in this stub, so any button toggles; Unity's Toggle responds only
        /// to the left button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable()) isOn = !isOn;
        }
    }

    public class Slider : Selectable
    {
        public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        [SerializeField] private float m_Value;
        public float minValue;
        public float maxValue = 1f;
        public bool wholeNumbers;
        public Direction direction;
        public RectTransform fillRect;
        public RectTransform handleRect;
        public SliderEvent onValueChanged = new SliderEvent();

        /// <summary>
        /// fillRect and handleRect are never moved in this stub; Unity repositions them whenever
        /// the value changes.
        /// </summary>
        public float value
        {
            get { return wholeNumbers ? Mathf.Round(m_Value) : m_Value; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (wholeNumbers) v = Mathf.Round(v);
                if (m_Value == v) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }

        public float normalizedValue
        {
            get { return Mathf.Approximately(minValue, maxValue) ? 0f : Mathf.InverseLerp(minValue, maxValue, value); }
            set { this.value = Mathf.Lerp(minValue, maxValue, value); }
        }
    }

    public class Scrollbar : Selectable
    {
        [Serializable] public class ScrollEvent : UnityEvent<float> { }
        /// <summary>
        /// A plain field in this stub: values are not clamped and onValueChanged never fires,
        /// whereas Unity clamps the value to 0 to 1 and invokes the event when it changes.
        /// </summary>
        public float value;
        public float size;
        public ScrollEvent onValueChanged = new ScrollEvent();
    }

    /// <summary>Drags its content inside the viewport, with inertia and elastic or clamped edges.</summary>
    public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

        public RectTransform content;
        public RectTransform viewport;
        public bool horizontal = true;
        public bool vertical = true;
        public MovementType movementType = MovementType.Elastic;
        public float elasticity = 0.1f;
        public bool inertia = true;
        public float decelerationRate = 0.135f;
        /// <summary>
        /// Unused in this stub, which has no scroll-wheel handler and never drives the scrollbars;
        /// Unity's ScrollRect handles scroll events and keeps both scrollbars in step with the
        /// content.
        /// </summary>
        public float scrollSensitivity = 1f;
        public Scrollbar horizontalScrollbar;
        public Scrollbar verticalScrollbar;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
        [NonSerialized] private Vector2 m_Velocity;
        [NonSerialized] private bool m_Dragging;
        [NonSerialized] private Vector2 m_PointerStart;
        [NonSerialized] private Vector2 m_ContentStart;
        [NonSerialized] private Vector2 m_PrevPosition;
        [NonSerialized] private Vector2 m_LastNormalized = new Vector2(float.NaN, float.NaN);

        public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }

        private RectTransform ViewRect { get { return viewport != null ? viewport : (RectTransform)transform; } }

        /// <summary>The content's rectangle and the view's, in the view's space.</summary>
        private void GetBounds(out Rect contentRect, out Rect viewRect)
        {
            viewRect = ViewRect.rect;
            var corners = new Vector3[4];
            content.GetWorldCorners(corners);
            Vector3 min = ViewRect.InverseTransformPoint(corners[0]);
            Vector3 max = ViewRect.InverseTransformPoint(corners[2]);
            contentRect = Rect.MinMaxRect(Mathf.Min(min.x, max.x), Mathf.Min(min.y, max.y), Mathf.Max(min.x, max.x), Mathf.Max(min.y, max.y));
        }

        /// <summary>How far the content lies outside what the view allows.</summary>
        private Vector2 Offset(Vector2 delta)
        {
            GetBounds(out Rect c, out Rect v);
            c.x += delta.x;
            c.y += delta.y;
            var offset = Vector2.zero;
            if (horizontal)
            {
                if (c.width < v.width) offset.x = v.xMin - c.xMin + (v.width - c.width) * (content.pivot.x);
                else if (c.xMin > v.xMin) offset.x = v.xMin - c.xMin;
                else if (c.xMax < v.xMax) offset.x = v.xMax - c.xMax;
            }
            if (vertical)
            {
                if (c.height < v.height) offset.y = v.yMin - c.yMin + (v.height - c.height) * (content.pivot.y);
                else if (c.yMin > v.yMin) offset.y = v.yMin - c.yMin;
                else if (c.yMax < v.yMax) offset.y = v.yMax - c.yMax;
            }
            return offset;
        }

        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set
            {
                horizontalNormalizedPosition = value.x;
                verticalNormalizedPosition = value.y;
            }
        }

        public float horizontalNormalizedPosition
        {
            get { return Normalized(0); }
            set { SetNormalized(value, 0); }
        }

        public float verticalNormalizedPosition
        {
            get { return Normalized(1); }
            set { SetNormalized(value, 1); }
        }

        private float Normalized(int axis)
        {
            if (content == null) return 0f;
            GetBounds(out Rect c, out Rect v);
            float cMin = axis == 0 ? c.xMin : c.yMin, vMin = axis == 0 ? v.xMin : v.yMin;
            float cSize = axis == 0 ? c.width : c.height, vSize = axis == 0 ? v.width : v.height;
            if (cSize <= vSize) return vMin > cMin ? 1f : 0f;
            return (vMin - cMin) / (cSize - vSize);
        }

        private void SetNormalized(float value, int axis)
        {
            if (content == null) return;
            GetBounds(out Rect c, out Rect v);
            float cMin = axis == 0 ? c.xMin : c.yMin, vMin = axis == 0 ? v.xMin : v.yMin;
            float cSize = axis == 0 ? c.width : c.height, vSize = axis == 0 ? v.width : v.height;
            float wantedMin = vMin - value * (cSize - vSize);
            Vector2 p = content.anchoredPosition;
            float scale = axis == 0 ? content.localScale.x : content.localScale.y;
            p[axis] += (wantedMin - cMin) / (scale == 0f ? 1f : scale);
            content.anchoredPosition = p;
            Notify();
        }

        private void Notify()
        {
            Vector2 n = normalizedPosition;
            if (n == m_LastNormalized) return;
            m_LastNormalized = n;
            onValueChanged.Invoke(n);
        }

        private Vector2 LocalPointer(PointerEventData e)
        {
            Canvas c = GetComponentInParent<Canvas>();
            RectTransformUtility.ScreenPointToLocalPointInRectangle(ViewRect, e.position, c != null ? c.EventCamera : null, out Vector2 local);
            return local;
        }

        public virtual void OnInitializePotentialDrag(PointerEventData eventData) { m_Velocity = Vector2.zero; }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (!IsActive() || content == null) return;
            m_PointerStart = LocalPointer(eventData);
            m_ContentStart = content.anchoredPosition;
            m_Dragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || !IsActive()) return;
            Vector2 delta = LocalPointer(eventData) - m_PointerStart;
            Vector2 position = m_ContentStart + delta;
            if (!horizontal) position.x = content.anchoredPosition.x;
            if (!vertical) position.y = content.anchoredPosition.y;
            Vector2 offset = Offset(position - content.anchoredPosition);
            if (movementType == MovementType.Clamped) position += offset;
            else if (movementType == MovementType.Elastic)
            {
                if (offset.x != 0f) position.x -= offset.x - offset.x / (1f + Mathf.Abs(offset.x) / Mathf.Max(1f, ViewRect.rect.width));
                if (offset.y != 0f) position.y -= offset.y - offset.y / (1f + Mathf.Abs(offset.y) / Mathf.Max(1f, ViewRect.rect.height));
            }
            content.anchoredPosition = position;
            Notify();
        }

        public virtual void OnEndDrag(PointerEventData eventData) { m_Dragging = false; }

        public virtual void StopMovement() { m_Velocity = Vector2.zero; }

        private void LateUpdate()
        {
            if (content == null) return;
            float dt = Time.unscaledDeltaTime;
            Vector2 offset = Offset(Vector2.zero);
            Vector2 position = content.anchoredPosition;
            if (!m_Dragging && (offset != Vector2.zero || m_Velocity != Vector2.zero))
            {
                for (int axis = 0; axis < 2; axis++)
                {
                    if (movementType == MovementType.Elastic && offset[axis] != 0f)
                    {
                        float speed = m_Velocity[axis];
                        position[axis] = Mathf.SmoothDamp(position[axis], position[axis] + offset[axis], ref speed, elasticity, Mathf.Infinity, dt);
                        if (Mathf.Abs(speed) < 1f) speed = 0f;
                        m_Velocity[axis] = speed;
                    }
                    else if (inertia)
                    {
                        Vector2 v = m_Velocity;
                        v[axis] *= Mathf.Pow(decelerationRate, dt);
                        if (Mathf.Abs(v[axis]) < 1f) v[axis] = 0f;
                        m_Velocity = v;
                        position[axis] += m_Velocity[axis] * dt;
                    }
                    else
                    {
                        m_Velocity[axis] = 0f;
                    }
                }
                if (movementType == MovementType.Clamped) position += Offset(position - content.anchoredPosition);
                content.anchoredPosition = position;
            }
            if (m_Dragging && inertia && dt > 0f) m_Velocity = Vector2.Lerp(m_Velocity, (content.anchoredPosition - m_PrevPosition) / dt, dt * 10f);
            m_PrevPosition = content.anchoredPosition;
            Notify();
        }
    }

    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
        public enum ScreenMatchMode { MatchWidthOrHeight, Expand, Shrink }

        public ScaleMode uiScaleMode;
        public Vector2 referenceResolution = new Vector2(800, 600);
        public ScreenMatchMode screenMatchMode;
        public float matchWidthOrHeight;
        public float scaleFactor = 1f;
        public float referencePixelsPerUnit = 100f;

        internal float ComputeScale()
        {
            // ConstantPhysicalSize returns scaleFactor in this stub; Unity derives the scale from
            // the screen's DPI.
            if (uiScaleMode != ScaleMode.ScaleWithScreenSize) return scaleFactor;
            float w = Screen.width / referenceResolution.x, h = Screen.height / referenceResolution.y;
            switch (screenMatchMode)
            {
                case ScreenMatchMode.Expand: return Mathf.Min(w, h);
                case ScreenMatchMode.Shrink: return Mathf.Max(w, h);
                default: return Mathf.Pow(2f, Mathf.Lerp(Mathf.Log(w) / Mathf.Log(2f), Mathf.Log(h) / Mathf.Log(2f), matchWidthOrHeight));
            }
        }
    }

    public class GraphicRaycaster : BaseRaycaster { }
    public class Mask : UIBehaviour { public bool showMaskGraphic = true; }
    public class RectMask2D : UIBehaviour { }

    public class LayoutElement : UIBehaviour
    {
        public bool ignoreLayout;
        public float minWidth = -1, minHeight = -1, preferredWidth = -1, preferredHeight = -1, flexibleWidth = -1, flexibleHeight = -1;
    }

    [Serializable]
    public class RectOffset
    {
        public int left, right, top, bottom;
        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
        public int horizontal { get { return left + right; } }
        public int vertical { get { return top + bottom; } }
    }

    /// <summary>Places its children one after another along an axis in each layout pass.</summary>
    public abstract class HorizontalOrVerticalLayoutGroup : UIBehaviour
    {
        public float spacing;
        public RectOffset padding = new RectOffset();
        public TextAnchor childAlignment;
        /// <summary>
        /// childForceExpandWidth, childForceExpandHeight, childControlWidth, childControlHeight and
        /// childAlignment are ignored by Layout in this stub, which only positions the children and
        /// never resizes them; Unity applies all of these settings.
        /// </summary>
        public bool childForceExpandWidth = true;
        public bool childForceExpandHeight = true;
        public bool childControlWidth;
        public bool childControlHeight;
        [NonSerialized] private Action pass;

        protected abstract int Axis { get; }

        internal override void OnEnableInternal()
        {
            pass = Layout;
            Canvas.s_LayoutPasses.Add(pass);
            Layout();
        }

        internal override void OnDisableInternal() { Canvas.s_LayoutPasses.Remove(pass); }

        private static float Size(RectTransform child, int axis)
        {
            LayoutElement le = child.GetComponent<LayoutElement>();
            if (le != null && (axis == 0 ? le.preferredWidth : le.preferredHeight) >= 0) return axis == 0 ? le.preferredWidth : le.preferredHeight;
            return child.rect.size[axis];
        }

        public void Layout()
        {
            if (this == null || !(transform is RectTransform self)) return;
            int axis = Axis;
            float pos = axis == 0 ? padding.left : padding.top;
            foreach (Transform t in transform)
            {
                if (!(t is RectTransform child) || !child.gameObject.activeSelf) continue;
                LayoutElement le = child.GetComponent<LayoutElement>();
                if (le != null && le.ignoreLayout) continue;
                float size = Size(child, axis);
                child.anchorMin = child.anchorMax = axis == 0 ? new Vector2(0f, 0.5f) : new Vector2(0.5f, 1f);
                Vector2 p = child.anchoredPosition;
                if (axis == 0) p.x = pos + size * child.pivot.x;
                else p.y = -(pos + size * (1f - child.pivot.y));
                p[1 - axis] = 0f;
                child.anchoredPosition = p;
                pos += size + spacing;
            }
        }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { protected override int Axis { get { return 0; } } }
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { protected override int Axis { get { return 1; } } }

    /// <summary>
    /// Does nothing in this stub; Unity resizes the rect to its min or preferred size.
    /// </summary>
    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode { Unconstrained, MinSize, PreferredSize }
        public FitMode horizontalFit;
        public FitMode verticalFit;
    }

    public class AspectRatioFitter : UIBehaviour
    {
        public enum AspectMode { None, WidthControlsHeight, HeightControlsWidth, FitInParent, EnvelopeParent }

        [SerializeField] private AspectMode m_AspectMode;
        [SerializeField] private float m_AspectRatio = 1f;

        /// <summary>
        /// Apply runs only from these setters in this stub; Unity also updates the rect on enable
        /// and when its dimensions change.
        /// </summary>
        public AspectMode aspectMode { get { return m_AspectMode; } set { m_AspectMode = value; Apply(); } }
        public float aspectRatio { get { return m_AspectRatio; } set { m_AspectRatio = value; Apply(); } }

        private void Apply()
        {
            if (!(transform is RectTransform rt) || m_AspectRatio <= 0f) return;
            Vector2 parent = rt.parent is RectTransform p ? p.rect.size : rt.rect.size;
            switch (m_AspectMode)
            {
                case AspectMode.WidthControlsHeight:
                    rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, rt.rect.width / m_AspectRatio);
                    break;
                case AspectMode.HeightControlsWidth:
                    rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, rt.rect.height * m_AspectRatio);
                    break;
                case AspectMode.FitInParent:
                case AspectMode.EnvelopeParent:
                    bool byWidth = (parent.x / parent.y > m_AspectRatio) == (m_AspectMode == AspectMode.EnvelopeParent);
                    Vector2 size = byWidth ? new Vector2(parent.x, parent.x / m_AspectRatio) : new Vector2(parent.y * m_AspectRatio, parent.y);
                    rt.anchorMin = Vector2.zero;
                    rt.anchorMax = Vector2.one;
                    rt.anchoredPosition = Vector2.zero;
                    rt.sizeDelta = size - parent;
                    break;
            }
        }
    }
}

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
}
