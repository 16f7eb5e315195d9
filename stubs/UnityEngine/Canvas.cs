/*
 * Stand-in for the Unity engine's Canvas, CanvasGroup, CanvasRenderer and RectTransformUtility.
 * A root canvas sizes itself to the screen (through its CanvasScaler); an overlay canvas maps
 * one world unit to one screen pixel, a camera canvas sits in front of its camera.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public sealed class Canvas : Behaviour
    {
        [NonSerialized] internal static readonly List<Action> s_LayoutPasses = new List<Action>();

        public RenderMode renderMode = RenderMode.ScreenSpaceOverlay;
        public Camera worldCamera;
        public int sortingOrder;
        public bool overrideSorting;
        public float planeDistance = 100f;
        public string sortingLayerName = "Default";
        public bool pixelPerfect;
        public float referencePixelsPerUnit = 100f;
        [NonSerialized] private float m_ScaleFactor = 1f;

        public float scaleFactor
        {
            get { return isRootCanvas ? m_ScaleFactor : rootCanvas.scaleFactor; }
            set { m_ScaleFactor = value; Fit(); }
        }

        public bool isRootCanvas
        {
            get
            {
                for (Transform t = transform.parent; t != null; t = t.parent)
                {
                    if (t.GetComponent<Canvas>() != null) return false;
                }
                return true;
            }
        }

        public Canvas rootCanvas
        {
            get
            {
                Canvas root = this;
                for (Transform t = transform.parent; t != null; t = t.parent)
                {
                    Canvas c = t.GetComponent<Canvas>();
                    if (c != null) root = c;
                }
                return root;
            }
        }

        /// <summary>Runs the layout passes (layout groups, fitters) now.</summary>
        public static void ForceUpdateCanvases()
        {
            foreach (Action pass in s_LayoutPasses.ToArray()) pass();
        }

        internal override void OnEnableInternal() { Fit(); }

        /// <summary>Places and sizes a root canvas over the screen.</summary>
        internal void Fit()
        {
            if (!isRootCanvas || renderMode == RenderMode.WorldSpace || !(transform is RectTransform rt)) return;
            var scaler = GetComponent<UI.CanvasScaler>();
            if (scaler != null) m_ScaleFactor = scaler.ComputeScale();
            rt.anchorMin = rt.anchorMax = Vector2.zero;
            rt.pivot = new Vector2(0.5f, 0.5f);
            rt.sizeDelta = new Vector2(Screen.width, Screen.height) / m_ScaleFactor;
            if (renderMode == RenderMode.ScreenSpaceCamera && worldCamera != null)
            {
                float unitsPerPixel = 2f * worldCamera.orthographicSize / Screen.height;
                rt.localScale = Vector3.one * (m_ScaleFactor * unitsPerPixel);
                rt.position = worldCamera.transform.position + Vector3.forward * planeDistance;
            }
            else
            {
                rt.localScale = Vector3.one * m_ScaleFactor;
                rt.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
            }
        }

        /// <summary>The camera that maps this canvas to the screen (null for overlay).</summary>
        internal Camera EventCamera { get { Canvas r = rootCanvas; return r.renderMode == RenderMode.ScreenSpaceOverlay ? null : r.worldCamera; } }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
        public bool ignoreParentGroups;
    }

    public sealed class CanvasRenderer : Component
    {
        [NonSerialized] private float from = 1f, to = 1f, start, duration;
        public bool cull { get; set; }

        public float GetAlpha()
        {
            if (duration <= 0f) return to;
            return Mathf.Lerp(from, to, (Time.time - start) / duration);
        }

        public void SetAlpha(float alpha)
        {
            from = to = alpha;
            duration = 0f;
        }

        internal void FadeTo(float alpha, float seconds)
        {
            from = GetAlpha();
            to = alpha;
            start = Time.time;
            duration = seconds;
        }

        /// <summary>
        /// The color is ignored in this stub and GetColor is always white, whereas Unity stores the
        /// color and returns it.
        /// </summary>
        public void SetColor(Color color) { }
        public Color GetColor() { return Color.white; }
    }

    public static class RectTransformUtility
    {
        public static Vector3 ScreenToWorld(Vector2 screenPoint, Camera cam)
        {
            return cam == null ? (Vector3)screenPoint : cam.ScreenToWorldPoint(screenPoint);
        }

        /// <summary>
        /// Always true in this stub, whereas Unity returns false when the ray from the screen point
        /// does not hit the rectangle's plane.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = rect.InverseTransformPoint(ScreenToWorld(screenPoint, cam));
            return true;
        }

        /// <summary>
        /// Always true in this stub, and the point only takes the rectangle's z, whereas Unity
        /// projects onto the rectangle's plane and returns false when that plane is missed.
        /// </summary>
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = ScreenToWorld(screenPoint, cam);
            worldPoint.z = rect.position.z;
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam = null)
        {
            ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out Vector2 local);
            return rect.rect.Contains(local);
        }

        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            return cam == null ? (Vector2)worldPoint : (Vector2)cam.WorldToScreenPoint(worldPoint);
        }
    }
}
