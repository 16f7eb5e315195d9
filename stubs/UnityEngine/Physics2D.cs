/*
 * Stand-in for the Unity engine's 2D physics: box, circle and polygon colliders, point and
 * circle overlap queries by layer, and OnTriggerEnter2D/Stay2D/Exit2D between overlapping
 * colliders (one of them a trigger) each frame. No bodies move.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }
    public enum ForceMode2D { Force, Impulse }

    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f;
        public bool isKinematic;
        public RigidbodyType2D bodyType;
        public bool simulated = true;
        /// <summary>
        /// The force is added straight to velocity whatever the mode or the mass; Unity scales by
        /// mass, and for Force also by the physics time step.
        /// </summary>
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) { velocity += force; }
        /// <summary>
        /// This moves the transform at once; Unity moves the body during the next physics step.
        /// </summary>
        public void MovePosition(Vector2 position) { transform.position = position; }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        [NonSerialized] internal readonly HashSet<Collider2D> m_Touching = new HashSet<Collider2D>();

        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }

        /// <summary>The collider's shape as a circle or box in world space.</summary>
        internal Vector2 WorldCenter { get { return transform.TransformPoint(offset); } }
        internal Vector2 WorldScale { get { Vector3 s = transform.lossyScale; return new Vector2(Mathf.Abs(s.x), Mathf.Abs(s.y)); } }

        public abstract bool OverlapPoint(Vector2 point);

        /// <summary>Distance from point to the shape (0 inside).</summary>
        internal abstract float Distance(Vector2 point);

        public abstract Bounds bounds { get; }

        public bool IsTouching(Collider2D other) { return Physics2D.Overlaps(this, other); }

        internal override void OnEnableInternal() { Physics2D.s_Colliders.Add(this); }

        internal override void OnDisableInternal()
        {
            Physics2D.s_Colliders.Remove(this);
            m_Touching.Clear();
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        /// <summary>
        /// The box's size is scaled but not rotated, so a rotated box keeps unrotated bounds;
        /// Unity's bounds enclose the rotated shape.
        /// </summary>
        public override Bounds bounds { get { return new Bounds(WorldCenter, Vector2.Scale(size, WorldScale)); } }
        public override bool OverlapPoint(Vector2 point) { return Distance(point) <= 0f; }

        internal override float Distance(Vector2 point)
        {
            Vector2 local = transform.InverseTransformPoint(point);
            local -= offset;
            Vector2 s = WorldScale;
            float dx = Mathf.Max(0f, Mathf.Abs(local.x) - size.x / 2f) * s.x;
            float dy = Mathf.Max(0f, Mathf.Abs(local.y) - size.y / 2f) * s.y;
            return Mathf.Sqrt(dx * dx + dy * dy);
        }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        private float WorldRadius { get { Vector2 s = WorldScale; return radius * Mathf.Max(s.x, s.y); } }
        public override Bounds bounds { get { return new Bounds(WorldCenter, Vector2.one * WorldRadius * 2f); } }
        public override bool OverlapPoint(Vector2 point) { return Distance(point) <= 0f; }
        internal override float Distance(Vector2 point) { return Mathf.Max(0f, Vector2.Distance(point, WorldCenter) - WorldRadius); }
    }

    public sealed class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = new Vector2[0];

        private Vector2[] World { get { return points.Select(p => (Vector2)transform.TransformPoint(p + offset)).ToArray(); } }

        public override Bounds bounds
        {
            get
            {
                Vector2[] w = World;
                if (w.Length == 0) return new Bounds(transform.position, Vector3.zero);
                var b = new Bounds(w[0], Vector3.zero);
                foreach (Vector2 p in w) b.Encapsulate(p);
                return b;
            }
        }

        public override bool OverlapPoint(Vector2 point)
        {
            Vector2[] w = World;
            bool inside = false;
            for (int i = 0, j = w.Length - 1; i < w.Length; j = i++)
            {
                if ((w[i].y > point.y) != (w[j].y > point.y) && point.x < (w[j].x - w[i].x) * (point.y - w[i].y) / (w[j].y - w[i].y) + w[i].x) inside = !inside;
            }
            return inside;
        }

        internal override float Distance(Vector2 point)
        {
            if (OverlapPoint(point)) return 0f;
            Vector2[] w = World;
            float best = float.MaxValue;
            for (int i = 0, j = w.Length - 1; i < w.Length; j = i++)
            {
                Vector2 ab = w[i] - w[j];
                float t = ab.sqrMagnitude > 0f ? Mathf.Clamp01(Vector2.Dot(point - w[j], ab) / ab.sqrMagnitude) : 0f;
                best = Mathf.Min(best, Vector2.Distance(point, w[j] + ab * t));
            }
            return best;
        }
    }

    public static class Physics2D
    {
        internal static readonly List<Collider2D> s_Colliders = new List<Collider2D>();
        public const int AllLayers = -1;
        public const int DefaultRaycastLayers = -5;

        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);

        private static IEnumerable<Collider2D> Live(int layerMask)
        {
            return s_Colliders.ToArray().Where(c => c != null && c.isActiveAndEnabled && ((1 << c.gameObject.layer) & layerMask) != 0);
        }

        public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers) { return OverlapPointAll(point, layerMask).FirstOrDefault(); }

        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = DefaultRaycastLayers)
        {
            return Live(layerMask).Where(c => c.OverlapPoint(point)).OrderBy(c => c.transform.position.z).ToArray();
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = DefaultRaycastLayers) { return OverlapCircleAll(point, radius, layerMask).FirstOrDefault(); }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
        {
            return Live(layerMask).Where(c => c.Distance(point) <= radius).ToArray();
        }

        internal static bool Overlaps(Collider2D a, Collider2D b)
        {
            // Only a pair with a circle uses the real distance; other pairs are compared by
            // bounding boxes, so two boxes or polygons touch whenever their bounds overlap, unlike
            // Unity's exact shape test.
            if (a is CircleCollider2D ca) return b.Distance(ca.WorldCenter) <= ((Vector2)ca.bounds.extents).x;
            if (b is CircleCollider2D cb) return a.Distance(cb.WorldCenter) <= ((Vector2)cb.bounds.extents).x;
            Bounds ba = a.bounds, bb = b.bounds;
            return ba.min.x <= bb.max.x && ba.max.x >= bb.min.x && ba.min.y <= bb.max.y && ba.max.y >= bb.min.y;
        }

        /// <summary>Sends the trigger messages for this frame.</summary>
        internal static void Step()
        {
            Collider2D[] all = s_Colliders.ToArray().Where(c => c != null && c.isActiveAndEnabled).ToArray();
            foreach (Collider2D a in all)
            {
                foreach (Collider2D b in all)
                {
                    // No Rigidbody2D and no layer collision matrix are needed here, whereas Unity
                    // sends trigger messages only when at least one of the two has a Rigidbody2D.
                    if (a == b || (!a.isTrigger && !b.isTrigger) || a.gameObject == b.gameObject) continue;
                    bool touching = Overlaps(a, b);
                    bool was = a.m_Touching.Contains(b);
                    if (touching && !was)
                    {
                        a.m_Touching.Add(b);
                        a.gameObject.SendMessage("OnTriggerEnter2D", b, SendMessageOptions.DontRequireReceiver);
                    }
                    else if (touching)
                    {
                        a.gameObject.SendMessage("OnTriggerStay2D", b, SendMessageOptions.DontRequireReceiver);
                    }
                    else if (was)
                    {
                        a.m_Touching.Remove(b);
                        a.gameObject.SendMessage("OnTriggerExit2D", b, SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
        }
    }
}
