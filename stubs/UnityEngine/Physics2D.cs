// Stand-in for the Unity engine's 2D physics queries: Collider2D, BoxCollider2D, Physics2D, RaycastHit2D and LayerMask (plain replacement written for this project; not Unity's code).
// Only queries: a box collider is a rotated rectangle placed by its transform; casts test it with separating axes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        int m_Mask;
        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int mask) => new LayerMask { m_Mask = mask };
    }

    public class Collider2D : Behaviour
    {
        Vector2 m_Offset;
        public Vector2 offset { get => m_Offset; set => m_Offset = value; }

        /// <summary>World centre, half extents and unit axes of the collider's box.</summary>
        internal virtual (Vector2 c, Vector2 h, Vector2 u, Vector2 v) Box() => (transform.TransformPoint(m_Offset), Vector2.zero, Vector2.right, Vector2.up);
    }

    public class BoxCollider2D : Collider2D
    {
        Vector2 m_Size = Vector2.one;
        public Vector2 size { get => m_Size; set => m_Size = value; }

        internal override (Vector2 c, Vector2 h, Vector2 u, Vector2 v) Box()
        {
            Vector3 s = transform.lossyScale;
            Vector2 h = new Vector2(Math.Abs(m_Size.x * s.x) / 2, Math.Abs(m_Size.y * s.y) / 2);
            return (transform.TransformPoint(offset), h, transform.right, transform.up);
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        const int DefaultRaycastLayers = ~(1 << 2);

        /// <summary>The nearest collider on the segment. A collider the ray starts inside is not reported
        /// (as with "Queries Start In Colliders" off).</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            foreach (RaycastHit2D hit in Cast(origin, Vector2.zero, 0, direction, distance, layerMask))
                if (hit.distance > 0) return hit;
            return default;
        }

        /// <summary>Every collider the box touches while it moves distance along direction (an overlap test when the
        /// distance is 0), nearest first.</summary>
        public static RaycastHit2D[] BoxCastAll(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            Cast(origin, size, angle, direction, distance, layerMask).ToArray();

        static IEnumerable<RaycastHit2D> Cast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask)
        {
            double a = angle * Math.PI / 180.0;
            Vector2 u = new Vector2((float)Math.Cos(a), (float)Math.Sin(a)), v = new Vector2(-u.y, u.x);
            Vector2 h = new Vector2(Math.Abs(size.x) / 2, Math.Abs(size.y) / 2);
            Vector2 d = direction.normalized;
            if (d == Vector2.zero) distance = 0;
            var hits = new List<RaycastHit2D>();
            foreach (GameObject g in Engine.SceneObjects)
            {
                if (!g.activeInHierarchy || (layerMask & (1 << g.layer)) == 0) continue;
                foreach (Collider2D col in g.GetComponents<Collider2D>())
                {
                    var box = col.Box();
                    if (!Sweep(origin, h, u, v, d, distance, box, out float t)) continue;
                    Vector2 at = origin + d * t;
                    hits.Add(new RaycastHit2D { collider = col, distance = t, point = ClosestPoint(at, box) });
                }
            }
            return hits.OrderBy(x => x.distance);
        }

        /// <summary>First time in [0, distance] at which the moving box overlaps the other box (separating axes).</summary>
        static bool Sweep(Vector2 c1, Vector2 h1, Vector2 u1, Vector2 v1, Vector2 d, float distance,
            (Vector2 c, Vector2 h, Vector2 u, Vector2 v) b, out float enter)
        {
            double lo = 0, hi = distance;
            foreach (Vector2 n in new[] { u1, v1, b.u, b.v })
            {
                double r = Radius(h1, u1, v1, n) + Radius(b.h, b.u, b.v, n) + 1e-4;
                double gap = Vector2.Dot(b.c - c1, n), speed = Vector2.Dot(d, n);
                if (Math.Abs(speed) < 1e-9)
                {
                    if (Math.Abs(gap) > r) { enter = 0; return false; }
                    continue;
                }
                double t0 = (gap - r) / speed, t1 = (gap + r) / speed;
                if (t0 > t1) (t0, t1) = (t1, t0);
                lo = Math.Max(lo, t0); hi = Math.Min(hi, t1);
                if (lo > hi) { enter = 0; return false; }
            }
            enter = (float)lo;
            return true;
        }

        static double Radius(Vector2 h, Vector2 u, Vector2 v, Vector2 n) => Math.Abs(h.x * Vector2.Dot(u, n)) + Math.Abs(h.y * Vector2.Dot(v, n));

        static Vector2 ClosestPoint(Vector2 p, (Vector2 c, Vector2 h, Vector2 u, Vector2 v) b)
        {
            Vector2 rel = p - b.c;
            float x = Mathf.Clamp(Vector2.Dot(rel, b.u), -b.h.x, b.h.x), y = Mathf.Clamp(Vector2.Dot(rel, b.v), -b.h.y, b.h.y);
            return b.c + b.u * x + b.v * y;
        }
    }
}
