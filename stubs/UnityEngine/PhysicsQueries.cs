// Stand-in for Unity's Physics, Physics2D, RaycastHit(2D), PhysicMaterial and LayerMask: queries answer from the colliders in the scene.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public Vector3 normal;
        public float distance;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public Vector2 normal;
        public float distance;
    }

    public class PhysicMaterial : Object
    {
        public float bounciness;
    }

    // The layer table is the project's: Unity's built-in layers, and any other name asked for gets the next free
    // user layer (8 to 31), so the game's layers exist without set-up.
    public struct LayerMask
    {
        static readonly string[] s_asNames = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
        static readonly List<string> s_asLayers = new List<string>(s_asNames);

        public static int NameToLayer(string layerName)
        {
            lock (s_asLayers)
            {
                if (string.IsNullOrEmpty(layerName)) return -1;
                int i = s_asLayers.IndexOf(layerName);
                if (i >= 0) return i;
                if (s_asLayers.Count >= 32) return -1;
                s_asLayers.Add(layerName);
                return s_asLayers.Count - 1;
            }
        }

        public static string LayerToName(int layer)
        {
            lock (s_asLayers) return layer >= 0 && layer < s_asLayers.Count ? s_asLayers[layer] : "";
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string s in layerNames)
            {
                int layer = NameToLayer(s);
                if (layer >= 0) mask |= 1 << layer;
            }
            return mask;
        }
    }

    public static class Physics
    {
        // The nearest collider on the layers in layerMask that a sphere moving from origin along direction
        // touches within maxDistance. Colliders the sphere already overlaps at the start are not hit, as in Unity.
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            bool bHit = false;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (c.cast(origin, direction, radius, maxDistance, out RaycastHit h) && (!bHit || h.distance < hitInfo.distance))
                {
                    hitInfo = h;
                    bHit = true;
                }
            }
            return bHit;
        }

        // Sphere tracing against one shape given by its closest surface point (point, outward normal, inside).
        // A start inside the shape (or within radius of it) hits at distance 0 when bHitAtStart, else not at all.
        internal delegate Vector3 ClosestSurface(Vector3 p, out Vector3 normal, out bool inside);

        internal static bool trace(ClosestSurface closest, Bounds bounds, Vector3 origin, Vector3 direction, float radius, float maxDistance,
            bool bHitAtStart, out Vector3 point, out Vector3 normal, out float distance)
        {
            distance = 0f;
            Vector3 dir = direction.normalized;
            point = closest(origin, out normal, out bool inside);
            float d = inside ? 0f : (origin - point).magnitude;
            if (d <= radius) return bHitAtStart;
            if (dir == Vector3.zero || !rayHitsBox(bounds, radius, origin, dir, maxDistance)) return false;

            float t = 0f;
            for (int i = 0; i < 256; i++)
            {
                t += d - radius;
                if (t > maxDistance) return false;
                Vector3 p = origin + dir * t;
                point = closest(p, out normal, out inside);
                d = inside ? 0f : (p - point).magnitude;
                if (d - radius <= 1e-4f)
                {
                    distance = t;
                    return true;
                }
            }
            return false;
        }

        // Quick rejection: does the ray pass through the box grown by radius within maxDistance?
        static bool rayHitsBox(Bounds b, float radius, Vector3 o, Vector3 d, float maxDistance)
        {
            Vector3 min = b.min, max = b.max;
            float tMin = 0f, tMax = maxDistance;
            for (int a = 0; a < 3; a++)
            {
                float oa = a == 0 ? o.x : a == 1 ? o.y : o.z, da = a == 0 ? d.x : a == 1 ? d.y : d.z;
                float lo = (a == 0 ? min.x : a == 1 ? min.y : min.z) - radius - 1e-3f, hi = (a == 0 ? max.x : a == 1 ? max.y : max.z) + radius + 1e-3f;
                if (Math.Abs(da) < 1e-9f)
                {
                    if (oa < lo || oa > hi) return false;
                    continue;
                }
                float t1 = (lo - oa) / da, t2 = (hi - oa) / da;
                if (t1 > t2) (t1, t2) = (t2, t1);
                tMin = Math.Max(tMin, t1);
                tMax = Math.Min(tMax, t2);
                if (tMin > tMax) return false;
            }
            return true;
        }
    }

    public static class Physics2D
    {
        // The nearest 2D collider on the layers in layerMask that a circle moving from origin along direction
        // touches within distance. A circle that starts overlapping a collider hits it at distance 0, with the
        // collider's nearest surface point and the normal pointing out of it.
        public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask)
        {
            RaycastHit2D best = default(RaycastHit2D);
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (Physics.trace(c.closestSurface, c.boundsXY, origin, direction, radius, distance, true, out Vector3 p, out Vector3 n, out float t)
                    && (best.collider == null || t < best.distance))
                {
                    best = new RaycastHit2D { collider = c, point = p, normal = n, distance = t };
                }
            }
            return best;
        }
    }
}
