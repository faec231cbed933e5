// Stand-in for Unity's 2D physics queries: point and ray tests against box colliders through their transforms; no bodies, no trigger messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // 3D collider: held in fields; bounds is the world box around its shape.
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                Vector3[] corners = new Vector3[8];
                for (int i = 0; i < 8; i++)
                {
                    corners[i] = transform.TransformPoint(center + Vector3.Scale(size, new Vector3((i & 1) - 0.5f, (i >> 1 & 1) - 0.5f, (i >> 2) - 0.5f)));
                }
                return Bounds.FromPoints(corners);
            }
        }
    }

    public class Collider2D : Behaviour
    {
        static readonly List<Collider2D> s_enabled = new List<Collider2D>();

        public bool isTrigger;
        public Vector2 offset;

        // The collider's shape in local space; a box for every stand-in collider.
        internal virtual Rect StandInLocalRect { get { return new Rect(offset, Vector2.zero); } }

        public bool OverlapPoint(Vector2 point)
        {
            // A collider scaled to nothing has no area.
            Vector3 scale = transform.lossyScale;
            if (!isActiveAndEnabled || scale.x == 0f || scale.y == 0f)
            {
                return false;
            }
            Vector3 local = transform.InverseTransformPoint(new Vector3(point.x, point.y, transform.position.z));
            Rect r = StandInLocalRect;
            return local.x >= r.xMin && local.x <= r.xMax && local.y >= r.yMin && local.y <= r.yMax;
        }

        // Where a segment from a to b first meets the box, as a fraction of the segment; -1 when it misses.
        internal float StandInSegmentFraction(Vector2 a, Vector2 b)
        {
            float z = transform.position.z;
            Vector3 la = transform.InverseTransformPoint(new Vector3(a.x, a.y, z));
            Vector3 lb = transform.InverseTransformPoint(new Vector3(b.x, b.y, z));
            Rect r = StandInLocalRect;
            float t0 = 0f, t1 = 1f;
            float[] start = { la.x, la.y }, dir = { lb.x - la.x, lb.y - la.y }, lo = { r.xMin, r.yMin }, hi = { r.xMax, r.yMax };
            for (int i = 0; i < 2; i++)
            {
                if (Math.Abs(dir[i]) < 1e-9f)
                {
                    if (start[i] < lo[i] || start[i] > hi[i])
                    {
                        return -1f;
                    }
                    continue;
                }
                float ta = (lo[i] - start[i]) / dir[i], tb = (hi[i] - start[i]) / dir[i];
                t0 = Math.Max(t0, Math.Min(ta, tb));
                t1 = Math.Min(t1, Math.Max(ta, tb));
                if (t0 > t1)
                {
                    return -1f;
                }
            }
            return t0;
        }

        protected virtual void OnEnable()
        {
            s_enabled.Add(this);
        }

        protected virtual void OnDisable()
        {
            s_enabled.Remove(this);
        }

        internal static List<Collider2D> StandInEnabled(int layerMask)
        {
            s_enabled.RemoveAll(c => c == null);
            return s_enabled.FindAll(c => c.isActiveAndEnabled && (layerMask & (1 << c.gameObject.layer)) != 0);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override Rect StandInLocalRect { get { return new Rect(offset - size * 0.5f, size); } }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }

        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        // Sorted by increasing z, as Unity's.
        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = DefaultRaycastLayers)
        {
            List<Collider2D> hits = StandInHits(point, layerMask).ConvertAll(h => h.collider);
            return hits.ToArray();
        }

        // A zero direction or distance tests the origin alone. Sorted by distance, then z.
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            if (direction.sqrMagnitude < 1e-12f || distance <= 0)
            {
                return StandInHits(origin, layerMask).ToArray();
            }
            // An infinite distance becomes a million-unit segment, so colliders farther along the
            // ray are missed, unlike Unity, whose default cast has no length limit.
            float length = float.IsInfinity(distance) ? 1e6f : distance;
            Vector2 end = origin + direction.normalized * length;
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            foreach (Collider2D c in StandInEnabled(layerMask))
            {
                float f = c.StandInSegmentFraction(origin, end);
                if (f >= 0)
                {
                    hits.Add(new RaycastHit2D { collider = c, distance = f * length, point = Vector2.Lerp(origin, end, f) });
                }
            }
            SortByDistanceThenZ(hits);
            return hits.ToArray();
        }

        static List<Collider2D> StandInEnabled(int layerMask)
        {
            return Collider2D.StandInEnabled(layerMask);
        }

        static List<RaycastHit2D> StandInHits(Vector2 point, int layerMask)
        {
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            foreach (Collider2D c in StandInEnabled(layerMask))
            {
                if (c.OverlapPoint(point))
                {
                    hits.Add(new RaycastHit2D { collider = c, point = point });
                }
            }
            SortByDistanceThenZ(hits);
            return hits;
        }

        static void SortByDistanceThenZ(List<RaycastHit2D> hits)
        {
            // Stable: ties keep the order the colliders were enabled in.
            List<RaycastHit2D> copy = new List<RaycastHit2D>(hits);
            hits.Sort((a, b) =>
            {
                int c = a.distance.CompareTo(b.distance);
                if (c == 0)
                {
                    c = a.collider.transform.position.z.CompareTo(b.collider.transform.position.z);
                }
                return c != 0 ? c : copy.IndexOf(a).CompareTo(copy.IndexOf(b));
            });
        }
    }
}
