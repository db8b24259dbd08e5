// Stand-in for Unity's Collider family (3D and 2D): plain shape geometry from the values set on them and their transforms.
using System;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public PhysicMaterial sharedMaterial;
        /// <summary>
        /// The getter hands back the shared material itself, so changes reach every collider using
        /// it; Unity's material getter instead creates an instance of the shared material, assigns
        /// it and returns that.
        /// </summary>
        public PhysicMaterial material { get => sharedMaterial; set => sharedMaterial = value; }

        // The world point on the surface nearest p, the outward normal there, and whether p is inside.
        internal abstract Vector3 closestSurface(Vector3 p, out Vector3 normal, out bool inside);

        // The world-space box around the collider.
        public abstract Bounds bounds { get; }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) => cast(ray.origin, ray.direction, 0f, maxDistance, out hitInfo);

        internal bool cast(Vector3 origin, Vector3 direction, float radius, float maxDistance, out RaycastHit hitInfo)
        {
            hitInfo = default(RaycastHit);
            if (!Physics.trace(closestSurface, bounds, origin, direction, radius, maxDistance, false, out Vector3 p, out Vector3 n, out float t)) return false;
            hitInfo = new RaycastHit { collider = this, point = p, normal = n, distance = t };
            return true;
        }

        // Shared geometry of an oriented box given in the transform's local space.
        internal static Vector3 boxClosest(Transform tr, Vector3 center, Vector3 size, Vector3 p, out Vector3 normal, out bool inside)
        {
            Vector3 d = tr.InverseTransformPoint(p) - center;
            float[] dv = { d.x, d.y, d.z }, h = { size.x * 0.5f, size.y * 0.5f, size.z * 0.5f };
            Vector3 s = tr.lossyScale;
            float[] sc = { Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z) };
            int iOut = 0, iAxis = 0;
            for (int a = 0; a < 3; a++)
            {
                if (Math.Abs(dv[a]) > h[a]) { iOut++; iAxis = a; }
            }
            inside = iOut == 0;
            if (inside)
            {
                // Push out through the nearest face.
                float best = float.MaxValue;
                for (int a = 0; a < 3; a++)
                {
                    float f = (h[a] - Math.Abs(dv[a])) * sc[a];
                    if (f < best) { best = f; iAxis = a; }
                }
                dv[iAxis] = dv[iAxis] < 0f ? -h[iAxis] : h[iAxis];
            }
            else
            {
                for (int a = 0; a < 3; a++) dv[a] = Math.Clamp(dv[a], -h[a], h[a]);
            }
            Vector3 local = center + new Vector3(dv[0], dv[1], dv[2]);
            Vector3 world = tr.TransformPoint(local);
            if (iOut > 1)
            {
                normal = (p - world).normalized;
            }
            else
            {
                Vector3 axis = iAxis == 0 ? Vector3.right : iAxis == 1 ? Vector3.up : Vector3.forward;
                normal = (tr.TransformPoint(local + axis * (dv[iAxis] < 0f ? -1f : 1f)) - world).normalized;
            }
            return world;
        }

        internal static Bounds boxBounds(Transform tr, Vector3 center, Vector3 size)
        {
            Vector3 c = tr.TransformPoint(center);
            Vector3 ax = tr.TransformPoint(center + new Vector3(size.x * 0.5f, 0f, 0f)) - c;
            Vector3 ay = tr.TransformPoint(center + new Vector3(0f, size.y * 0.5f, 0f)) - c;
            Vector3 az = tr.TransformPoint(center + new Vector3(0f, 0f, size.z * 0.5f)) - c;
            Vector3 e = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x), Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y), Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
            return new Bounds(c, e * 2f);
        }

        // A sphere or capsule: the points within radius of the segment a-b.
        internal static Vector3 segmentClosest(Vector3 a, Vector3 b, float radius, Vector3 p, out Vector3 normal, out bool inside)
        {
            Vector3 ab = b - a;
            float len2 = Vector3.Dot(ab, ab);
            float t = len2 > 0f ? Math.Clamp(Vector3.Dot(p - a, ab) / len2, 0f, 1f) : 0f;
            Vector3 q = a + ab * t, v = p - q;
            float len = v.magnitude;
            normal = len > 1e-6f ? v / len : Vector3.up;
            inside = len < radius;
            return q + normal * radius;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override Vector3 closestSurface(Vector3 p, out Vector3 normal, out bool inside) => boxClosest(transform, center, size, p, out normal, out inside);
        /// <summary>
        /// Bounds are computed even when the collider or its GameObject is disabled; Unity reports
        /// empty bounds in that case, and the same holds for the other colliders here.
        /// </summary>
        public override Bounds bounds => boxBounds(transform, center, size);
    }

    // Stands in for the mesh by its bounds box (sharedMesh.bounds).
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
        public bool convex;

        /// <summary>
        /// With no mesh this is a zero-size box at the local origin, so the collider still has a
        /// point shape, while Unity's MeshCollider without a mesh collides with nothing.
        /// </summary>
        Bounds local => sharedMesh != null ? sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.zero);
        internal override Vector3 closestSurface(Vector3 p, out Vector3 normal, out bool inside) => boxClosest(transform, local.center, local.size, p, out normal, out inside);
        public override Bounds bounds => boxBounds(transform, local.center, local.size);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        float worldRadius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }

        internal override Vector3 closestSurface(Vector3 p, out Vector3 normal, out bool inside)
        {
            Vector3 c = transform.TransformPoint(center);
            return segmentClosest(c, c, worldRadius, p, out normal, out inside);
        }

        public override Bounds bounds { get { float r = worldRadius; return new Bounds(transform.TransformPoint(center), new Vector3(r, r, r) * 2f); } }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1;   // 0 X, 1 Y, 2 Z

        void segment(out Vector3 a, out Vector3 b, out float r)
        {
            Vector3 s = transform.lossyScale;
            float[] sc = { Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z) };
            r = radius * Math.Max(sc[(direction + 1) % 3], sc[(direction + 2) % 3]);
            float half = Math.Max(height * 0.5f * sc[direction] - r, 0f);
            Vector3 axis = direction == 0 ? Vector3.right : direction == 1 ? Vector3.up : Vector3.forward;
            Vector3 c = transform.TransformPoint(center);
            Vector3 w = (transform.TransformPoint(center + axis) - c).normalized;
            a = c - w * half;
            b = c + w * half;
        }

        internal override Vector3 closestSurface(Vector3 p, out Vector3 normal, out bool inside)
        {
            segment(out Vector3 a, out Vector3 b, out float r);
            return segmentClosest(a, b, r, p, out normal, out inside);
        }

        public override Bounds bounds
        {
            get
            {
                segment(out Vector3 a, out Vector3 b, out float r);
                Vector3 min = new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z)), max = new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z));
                return new Bounds((min + max) * 0.5f, max - min + new Vector3(r, r, r) * 2f);
            }
        }
    }

    // 2D colliders lie in the XY plane of their transform; offset is local.
    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        internal abstract Vector3 closestSurface(Vector3 p, out Vector3 normal, out bool inside);
        internal abstract Bounds boundsXY { get; }

        protected Vector3 planar(Vector3 v) => new Vector3(v.x, v.y, 0f);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        float worldRadius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }

        internal override Vector3 closestSurface(Vector3 p, out Vector3 normal, out bool inside)
        {
            Vector3 c = planar(transform.TransformPoint(offset));
            return Collider.segmentClosest(c, c, worldRadius, planar(p), out normal, out inside);
        }

        internal override Bounds boundsXY { get { float r = worldRadius; return new Bounds(planar(transform.TransformPoint(offset)), new Vector3(r, r, 0f) * 2f); } }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override Vector3 closestSurface(Vector3 p, out Vector3 normal, out bool inside)
        {
            // The box is made deep along z so only its XY outline counts.
            Vector3 q = new Vector3(p.x, p.y, transform.position.z);
            Vector3 w = Collider.boxClosest(transform, offset, new Vector3(size.x, size.y, 1e6f), q, out normal, out inside);
            normal = planar(normal).normalized;
            return planar(w);
        }

        internal override Bounds boundsXY
        {
            get
            {
                Bounds b = Collider.boxBounds(transform, offset, new Vector3(size.x, size.y, 0f));
                return new Bounds(planar(b.center), planar(b.size));
            }
        }
    }
}
