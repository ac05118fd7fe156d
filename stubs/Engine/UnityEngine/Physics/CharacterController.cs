// Stand-in for UnityEngine.CharacterController, ControllerColliderHit and CollisionFlags (engine character
// controller): an upright capsule that Move slides through the world of simple shapes.
//
// Move rules: the horizontal part of the motion is applied first, then the vertical part. Each part goes as far as it
// can without the capsule sinking into an enabled, non-trigger collider (its own object and children excluded, and
// colliders it already overlaps before the move ignored so it can get out of them); a part that is cut short sets
// Sides, Below or Above. isGrounded is true after a Move with a downward part that was stopped by a collider below, or
// that ended with a collider within skinWidth under the capsule. With no collider below, it falls without limit.
// Each collider met sends OnControllerColliderHit to the controller's object.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Flags]
    public enum CollisionFlags
    {
        None = 0,
        Sides = 1,
        Above = 2,
        Below = 4
    }

    public class ControllerColliderHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public Vector3 moveDirection { get; internal set; }
    }

    public class CharacterController : Collider
    {
        private const float SkinWidth = 0.08f;
        private const float Tolerance = 1e-4f;

        [NonSerialized] private Vector3 lastVelocity;
        [NonSerialized] private bool grounded;

        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;

        public Vector3 velocity => lastVelocity;
        public bool isGrounded => grounded;

        internal override Shape WorldShape() => ShapeAt(transform.position);

        private Shape ShapeAt(Vector3 position)
        {
            Vector3 s = transform.lossyScale;
            float r = radius * MaxAbs(s.x, s.z);
            float h = height * Math.Abs(s.y);
            Vector3 c = transform.TransformPoint(center) - transform.position + position;
            Vector3 offset = Vector3.up * Math.Max(h * 0.5f - r, 0f);
            return Shape.Capsule(c - offset, c + offset, r);
        }

        public CollisionFlags Move(Vector3 motion)
        {
            if (!enabled || !gameObject.activeInHierarchy) return CollisionFlags.None;
            Vector3 start = transform.position;
            List<(Collider, Shape)> solids = new List<(Collider, Shape)>();
            Shape here = ShapeAt(start);
            foreach ((Collider c, Shape s) in Physics.Colliders(-1))
            {
                if (c.isTrigger || c.transform.IsChildOf(transform)) continue;
                if (Shape.Gap(here, s, out _, out _) < -Tolerance) continue;
                solids.Add((c, s));
            }

            CollisionFlags flags = CollisionFlags.None;
            List<Collider> met = new List<Collider>();
            Vector3 pos = start;
            Vector3 side = new Vector3(motion.x, 0f, motion.z);
            if (side.sqrMagnitude > 0f && Slide(ref pos, side, solids, met)) flags |= CollisionFlags.Sides;
            if (motion.y != 0f && Slide(ref pos, new Vector3(0f, motion.y, 0f), solids, met))
            {
                flags |= motion.y < 0f ? CollisionFlags.Below : CollisionFlags.Above;
            }
            if (motion.y < 0f && (flags & CollisionFlags.Below) == 0)
            {
                Collider under = Blocker(pos + Vector3.down * SkinWidth, solids);
                if (under != null)
                {
                    flags |= CollisionFlags.Below;
                    if (!met.Contains(under)) met.Add(under);
                }
            }

            transform.position = pos;
            grounded = (flags & CollisionFlags.Below) != 0;
            float dt = Time.deltaTime;
            lastVelocity = dt > 0f ? (pos - start) / dt : Vector3.zero;

            Shape final = ShapeAt(pos);
            foreach (Collider c in met)
            {
                Shape s = c.WorldShape();
                if (s == null) continue;
                Shape.Gap(final, s, out Vector3 onSelf, out Vector3 onOther);
                Vector3 n = onSelf - onOther;
                ControllerColliderHit hit = new ControllerColliderHit
                {
                    collider = c,
                    point = onOther,
                    normal = n.sqrMagnitude > 1e-12f ? n.normalized : -motion.normalized,
                    moveDirection = motion.normalized
                };
                EngineHost.Send(gameObject, "OnControllerColliderHit", hit);
            }
            return flags;
        }

        /// <summary>Moves <paramref name="pos"/> by as much of <paramref name="delta"/> as is free; true when cut short.</summary>
        private bool Slide(ref Vector3 pos, Vector3 delta, List<(Collider, Shape)> solids, List<Collider> met)
        {
            Collider blocker = Blocker(pos + delta, solids);
            if (blocker == null)
            {
                pos += delta;
                return false;
            }
            float free = 0f, blocked = 1f;
            for (int i = 0; i < 16; i++)
            {
                float mid = (free + blocked) * 0.5f;
                Collider b = Blocker(pos + delta * mid, solids);
                if (b == null) free = mid;
                else
                {
                    blocked = mid;
                    blocker = b;
                }
            }
            pos += delta * free;
            if (!met.Contains(blocker)) met.Add(blocker);
            return true;
        }

        private Collider Blocker(Vector3 position, List<(Collider, Shape)> solids)
        {
            Shape capsule = ShapeAt(position);
            foreach ((Collider c, Shape s) in solids)
            {
                if (Shape.Gap(capsule, s, out _, out _) < -Tolerance) return c;
            }
            return null;
        }
    }
}
