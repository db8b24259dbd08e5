// Stand-in for Unity's UnityEngine.Rect, Bounds and Ray: rectangles, axis-aligned boxes and rays.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Unity's Rect also offers center, position, min, max, MinMaxRect and a Contains overload that
    /// allows inverted rectangles, none of which exist in this stub.
    /// </summary>
    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

        // Setting one edge keeps the opposite edge in place, as in Unity.
        public float xMin { get => x; set { float oldXMax = xMax; x = value; width = oldXMax - x; } }
        public float yMin { get => y; set { float oldYMax = yMax; y = value; height = oldYMax - y; } }
        public float xMax { get => x + width; set => width = value - x; }
        public float yMax { get => y + height; set => height = value - y; }
        public Vector2 size { get => new Vector2(width, height); set { width = value.x; height = value.y; } }

        public bool Contains(Vector2 p) => p.x >= xMin && p.x < xMax && p.y >= yMin && p.y < yMax;

        public bool Overlaps(Rect o) => o.xMax > xMin && o.xMin < xMax && o.yMax > yMin && o.yMin < yMax;

        public override string ToString() => $"(x:{x:F2}, y:{y:F2}, width:{width:F2}, height:{height:F2})";
    }

    /// <summary>
    /// Unity's Bounds also offers Encapsulate(Vector3), Intersects, SqrDistance and an IntersectRay
    /// overload that gives the hit distance, all absent here.
    /// </summary>
    public struct Bounds
    {
        public Vector3 center;
        public Vector3 extents;

        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }

        public Vector3 size { get => extents * 2f; set => extents = value * 0.5f; }
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;

        public void Expand(float amount) { extents += new Vector3(amount, amount, amount) * 0.5f; }

        public void Encapsulate(Bounds b)
        {
            Vector3 mn = min, mx = max, bmn = b.min, bmx = b.max;
            mn = new Vector3(Math.Min(mn.x, bmn.x), Math.Min(mn.y, bmn.y), Math.Min(mn.z, bmn.z));
            mx = new Vector3(Math.Max(mx.x, bmx.x), Math.Max(mx.y, bmx.y), Math.Max(mx.z, bmx.z));
            extents = (mx - mn) * 0.5f;
            center = mn + extents;
        }

        public bool Contains(Vector3 p)
        {
            Vector3 mn = min, mx = max;
            return p.x >= mn.x && p.x <= mx.x && p.y >= mn.y && p.y <= mx.y && p.z >= mn.z && p.z <= mx.z;
        }

        public Vector3 ClosestPoint(Vector3 p)
        {
            Vector3 mn = min, mx = max;
            return new Vector3(Mathf.Clamp(p.x, mn.x, mx.x), Mathf.Clamp(p.y, mn.y, mx.y), Mathf.Clamp(p.z, mn.z, mx.z));
        }

        // Slab test: true when the ray (not behind its origin) passes through the box.
        public bool IntersectRay(Ray ray)
        {
            Vector3 o = ray.origin, d = ray.direction, mn = min, mx = max;
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float oi = i == 0 ? o.x : i == 1 ? o.y : o.z;
                float di = i == 0 ? d.x : i == 1 ? d.y : d.z;
                float lo = i == 0 ? mn.x : i == 1 ? mn.y : mn.z;
                float hi = i == 0 ? mx.x : i == 1 ? mx.y : mx.z;
                if (Math.Abs(di) < 1e-8f)
                {
                    if (oi < lo || oi > hi) return false;
                    continue;
                }
                float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
                if (t1 > t2) (t1, t2) = (t2, t1);
                tMin = Math.Max(tMin, t1);
                tMax = Math.Min(tMax, t2);
                if (tMin > tMax) return false;
            }
            return tMax >= 0f;
        }

        public override string ToString() => $"Center: {center}, Extents: {extents}";
    }

    /// <summary>
    /// Unity's Ray also has GetPoint(distance), which this stub lacks; it only stores an origin and
    /// a normalized direction.
    /// </summary>
    public struct Ray
    {
        private Vector3 m_origin;
        private Vector3 m_direction;

        public Ray(Vector3 origin, Vector3 direction) { m_origin = origin; m_direction = direction.normalized; }

        public Vector3 origin { get => m_origin; set => m_origin = value; }
        public Vector3 direction { get => m_direction; set => m_direction = value.normalized; }

        public override string ToString() => $"Origin: {m_origin}, Dir: {m_direction}";
    }
}
