// Geometry behind the physics stand-in (no engine type of its own): a collider's world shape as a convex core
// (a point, a segment or an oriented box) grown by a radius, with closest points, ray and sphere sweeps and distances.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Describes a collider's world volume as a core (a point, a segment, or a box with center,
    /// rotation and half extents) grown by radius, so spheres and capsules are round cores while
    /// Box leaves radius at 0. CoreClosest projects onto the core, and the other queries add the
    /// radius on top, except that a box with radius 0 has its own distance and face-normal
    /// formulas. Entry finds a sweep's first touch by growing the shape by the sweep radius and
    /// casting a plain ray. Gap alternates closest-point projections between two cores for at most
    /// 32 rounds.
    /// </summary>
    internal sealed class Shape
    {
        private enum Kind
        {
            Point,
            Segment,
            Box
        }

        private Kind kind;
        private Vector3 a;
        private Vector3 b;
        private Quaternion rotation;
        private Vector3 half;
        internal float radius;

        internal static Shape Sphere(Vector3 center, float radius)
        {
            return new Shape { kind = Kind.Point, a = center, b = center, radius = radius };
        }

        internal static Shape Capsule(Vector3 a, Vector3 b, float radius)
        {
            return new Shape { kind = Kind.Segment, a = a, b = b, radius = radius };
        }

        internal static Shape Box(Vector3 center, Quaternion rotation, Vector3 half)
        {
            return new Shape { kind = Kind.Box, a = center, b = center, rotation = rotation, half = half };
        }

        /// <summary>The same shape moved by <paramref name="offset"/>.</summary>
        internal Shape Moved(Vector3 offset)
        {
            Shape s = (Shape)MemberwiseClone();
            s.a = a + offset;
            s.b = b + offset;
            return s;
        }

        internal Vector3 CoreCenter => (a + b) * 0.5f;

        /// <summary>Closest point of the core (point, segment or solid box) to <paramref name="p"/>.</summary>
        internal Vector3 CoreClosest(Vector3 p)
        {
            switch (kind)
            {
                case Kind.Point:
                    return a;
                case Kind.Segment:
                    return ClosestOnSegment(a, b, p);
                default:
                    Vector3 q = Quaternion.Inverse(rotation) * (p - a);
                    q = new Vector3(Mathf.Clamp(q.x, -half.x, half.x), Mathf.Clamp(q.y, -half.y, half.y), Mathf.Clamp(q.z, -half.z, half.z));
                    return a + rotation * q;
            }
        }

        /// <summary>Closest point of the solid shape to <paramref name="p"/>; <paramref name="p"/> itself when inside.</summary>
        internal Vector3 ClosestPoint(Vector3 p)
        {
            Vector3 q = CoreClosest(p);
            Vector3 v = p - q;
            float m = v.magnitude;
            if (m <= radius) return p;
            return q + v * (radius / m);
        }

        /// <summary>Distance from <paramref name="p"/> to the surface, negative inside (depth known for round shapes only).</summary>
        internal float SignedDistance(Vector3 p)
        {
            if (kind == Kind.Box && radius == 0f)
            {
                Vector3 q = Quaternion.Inverse(rotation) * (p - a);
                float dx = Math.Abs(q.x) - half.x, dy = Math.Abs(q.y) - half.y, dz = Math.Abs(q.z) - half.z;
                float inside = Math.Min(Math.Max(dx, Math.Max(dy, dz)), 0f);
                Vector3 outside = new Vector3(Math.Max(dx, 0f), Math.Max(dy, 0f), Math.Max(dz, 0f));
                return outside.magnitude + inside;
            }
            return (p - CoreClosest(p)).magnitude - radius;
        }

        /// <summary>Outward normal at a point on (or near) the surface.</summary>
        internal Vector3 SurfaceNormal(Vector3 p)
        {
            if (kind == Kind.Box && radius == 0f)
            {
                Vector3 q = Quaternion.Inverse(rotation) * (p - a);
                int axis = 0;
                float best = float.NegativeInfinity;
                for (int i = 0; i < 3; i++)
                {
                    float d = Math.Abs(q[i]) - half[i];
                    if (d > best)
                    {
                        best = d;
                        axis = i;
                    }
                }
                Vector3 n = Vector3.zero;
                n[axis] = q[axis] < 0f ? -1f : 1f;
                return rotation * n;
            }
            Vector3 v = p - CoreClosest(p);
            return v.sqrMagnitude > 1e-12f ? v.normalized : Vector3.up;
        }

        /// <summary>
        /// First distance along the unit direction <paramref name="d"/> at which a sphere of radius <paramref name="r"/>
        /// (0 for a ray) starting at <paramref name="o"/> touches the shape, or -1 for none. The start must be outside.
        /// </summary>
        internal float Entry(Vector3 o, Vector3 d, float r)
        {
            float big = radius + r;
            switch (kind)
            {
                case Kind.Point:
                    return RaySphere(o, d, a, big);
                case Kind.Segment:
                    return RayCapsule(o, d, a, b, big);
                default:
                    Quaternion inv = Quaternion.Inverse(rotation);
                    Vector3 lo = inv * (o - a);
                    Vector3 ld = inv * d;
                    if (big <= 0f) return RayBox(lo, ld, half);
                    return RayRoundedBox(lo, ld, half, big);
            }
        }

        /// <summary>Gap between two shapes (negative when they overlap), with the closest points of each.</summary>
        internal static float Gap(Shape s1, Shape s2, out Vector3 onFirst, out Vector3 onSecond)
        {
            Vector3 p = s1.CoreCenter;
            Vector3 q = s2.CoreClosest(p);
            for (int i = 0; i < 32; i++)
            {
                Vector3 next = s1.CoreClosest(q);
                q = s2.CoreClosest(next);
                bool settled = (next - p).sqrMagnitude < 1e-14f;
                p = next;
                if (settled) break;
            }
            Vector3 v = q - p;
            float m = v.magnitude;
            Vector3 dir = m > 1e-7f ? v / m : Vector3.up;
            onFirst = p + dir * s1.radius;
            onSecond = q - dir * s2.radius;
            if (m <= 1e-7f) return -(s1.radius + s2.radius);
            return m - s1.radius - s2.radius;
        }

        internal static Vector3 ClosestOnSegment(Vector3 a, Vector3 b, Vector3 p)
        {
            Vector3 ab = b - a;
            float len2 = ab.sqrMagnitude;
            if (len2 < 1e-12f) return a;
            float t = Mathf.Clamp01(Vector3.Dot(p - a, ab) / len2);
            return a + ab * t;
        }

        private static float RaySphere(Vector3 o, Vector3 d, Vector3 c, float r)
        {
            Vector3 oc = o - c;
            float b = Vector3.Dot(oc, d);
            float cc = oc.sqrMagnitude - r * r;
            float disc = b * b - cc;
            if (disc < 0f) return -1f;
            float t = -b - (float)Math.Sqrt(disc);
            return t < 0f ? -1f : t;
        }

        private static float RayCapsule(Vector3 o, Vector3 d, Vector3 a, Vector3 b, float r)
        {
            float best = Min(RaySphere(o, d, a, r), RaySphere(o, d, b, r));
            Vector3 ab = b - a;
            float len = ab.magnitude;
            if (len < 1e-6f) return best;
            Vector3 u = ab / len;
            Vector3 oa = o - a;
            Vector3 dp = d - u * Vector3.Dot(d, u);
            Vector3 op = oa - u * Vector3.Dot(oa, u);
            float qa = dp.sqrMagnitude;
            if (qa < 1e-12f) return best;
            float qb = Vector3.Dot(op, dp);
            float qc = op.sqrMagnitude - r * r;
            float disc = qb * qb - qa * qc;
            if (disc < 0f) return best;
            float t = (-qb - (float)Math.Sqrt(disc)) / qa;
            if (t < 0f) return best;
            float along = Vector3.Dot(oa + d * t, u);
            if (along < 0f || along > len) return best;
            return Min(best, t);
        }

        private static float RayBox(Vector3 o, Vector3 d, Vector3 h)
        {
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < -h[i] || o[i] > h[i]) return -1f;
                    continue;
                }
                float t1 = (-h[i] - o[i]) / d[i];
                float t2 = (h[i] - o[i]) / d[i];
                tmin = Math.Max(tmin, Math.Min(t1, t2));
                tmax = Math.Min(tmax, Math.Max(t1, t2));
            }
            if (tmin > tmax || tmax <= 1e-6f) return -1f;
            return Math.Max(tmin, 0f);
        }

        // A box grown by r is the union of the box grown along each single axis and a capsule on each of its 12 edges.
        private static float RayRoundedBox(Vector3 o, Vector3 d, Vector3 h, float r)
        {
            float best = -1f;
            for (int i = 0; i < 3; i++)
            {
                Vector3 grown = h;
                grown[i] += r;
                best = Min(best, RayBox(o, d, grown));
                int j = (i + 1) % 3, k = (i + 2) % 3;
                for (int sj = -1; sj <= 1; sj += 2)
                {
                    for (int sk = -1; sk <= 1; sk += 2)
                    {
                        Vector3 e0 = Vector3.zero, e1 = Vector3.zero;
                        e0[i] = -h[i];
                        e1[i] = h[i];
                        e0[j] = e1[j] = sj * h[j];
                        e0[k] = e1[k] = sk * h[k];
                        best = Min(best, RayCapsule(o, d, e0, e1, r));
                    }
                }
            }
            return best;
        }

        private static float Min(float x, float y)
        {
            if (x < 0f) return y;
            if (y < 0f) return x;
            return Math.Min(x, y);
        }
    }
}
