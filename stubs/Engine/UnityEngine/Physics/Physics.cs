// Stand-in for UnityEngine.Physics and RaycastHit (engine physics queries): rays, lines, sphere sweeps and sphere
// overlaps tested against the simple shapes of enabled colliders on active objects, filtered by layer mask
// (1 << gameObject.layer). Triggers are hit, as with the engine's default settings. A ray or sweep ignores a collider
// it starts inside, except that SphereCastAll reports it at distance 0 as the engine documents.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
    }

    public static class Physics
    {
        private const int DefaultRaycastLayers = ~(1 << 2);
        private const int AllLayers = -1;
        private static readonly Vector3 defaultGravity = new Vector3(0f, -9.81f, 0f);

        static Physics()
        {
            EngineHost.Resetting += () => gravity = defaultGravity;
        }

        public static Vector3 gravity { get; set; } = defaultGravity;

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            List<RaycastHit> hits = Cast(origin, direction, 0f, maxDistance, layerMask);
            hitInfo = hits.Count > 0 ? hits[0] : default;
            return hits.Count > 0;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(start, end - start, out hitInfo, (end - start).magnitude, layerMask);
        }

        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(origin, direction, Math.Max(radius, 0f), maxDistance, layerMask).ToArray();
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            List<Collider> found = new List<Collider>();
            foreach ((Collider c, Shape s) in Colliders(layerMask))
            {
                if (s.SignedDistance(position) <= radius) found.Add(c);
            }
            return found.ToArray();
        }

        /// <summary>Whether two colliders' shapes touch or overlap (for the host's trigger and collision delivery).</summary>
        internal static bool Overlapping(Collider a, Collider b)
        {
            Shape sa = a.WorldShape(), sb = b.WorldShape();
            if (sa == null || sb == null) return false;
            return Shape.Gap(sa, sb, out _, out _) <= 1e-5f;
        }

        /// <summary>Enabled colliders with a shape on active objects whose layer is in the mask.</summary>
        internal static IEnumerable<(Collider, Shape)> Colliders(int layerMask)
        {
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled || ((1 << c.gameObject.layer) & layerMask) == 0) continue;
                Shape s = c.WorldShape();
                if (s != null) yield return (c, s);
            }
        }

        /// <summary>Sweeps a sphere of <paramref name="radius"/> (0 for a ray); hits sorted nearest first.</summary>
        private static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            if (direction.sqrMagnitude < 1e-12f || maxDistance < 0f) return hits;
            Vector3 d = direction.normalized;
            foreach ((Collider c, Shape s) in Colliders(layerMask))
            {
                float start = s.SignedDistance(origin);
                if (radius == 0f)
                {
                    if (start < 0f) continue;
                }
                else if (start <= radius)
                {
                    hits.Add(new RaycastHit { collider = c, point = Vector3.zero, normal = -d, distance = 0f });
                    continue;
                }
                float t = s.Entry(origin, d, radius);
                if (t < 0f || t > maxDistance) continue;
                Vector3 centre = origin + d * t;
                Vector3 point = radius == 0f ? centre : s.ClosestPoint(centre);
                Vector3 normal = radius == 0f ? s.SurfaceNormal(centre) : (centre - point).normalized;
                hits.Add(new RaycastHit { collider = c, point = point, normal = normal, distance = t });
            }
            hits.Sort((x, y) => x.distance.CompareTo(y.distance));
            return hits;
        }
    }
}
