// Stand-in for UnityEngine.Collider, BoxCollider, SphereCollider and CapsuleCollider (engine physics shapes): simple
// shapes on their transforms that the physics queries test; centre = transform.TransformPoint(center), sizes scaled by
// transform.lossyScale, boxes and capsules turned with the transform.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        private bool enabledFlag = true;

        public bool enabled
        {
            get => enabledFlag;
            set => enabledFlag = value;
        }

        public bool isTrigger { get; set; }

        /// <summary>The Rigidbody on this object or the nearest one above it.</summary>
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody body = t.GetComponent<Rigidbody>();
                    if (body != null) return body;
                }
                return null;
            }
        }

        /// <summary>The collider's shape in world space, or null when it has none.</summary>
        internal virtual Shape WorldShape() => null;

        internal static float MaxAbs(float x, float y) => Math.Max(Math.Abs(x), Math.Abs(y));
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override Shape WorldShape()
        {
            Vector3 s = Vector3.Scale(transform.lossyScale, size) * 0.5f;
            Vector3 half = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
            return Shape.Box(transform.TransformPoint(center), transform.rotation, half);
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal override Shape WorldShape()
        {
            Vector3 s = transform.lossyScale;
            return Shape.Sphere(transform.TransformPoint(center), radius * MaxAbs(s.x, MaxAbs(s.y, s.z)));
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;

        /// <summary>Axis of the capsule: 0 = X, 1 = Y, 2 = Z.</summary>
        public int direction { get; set; } = 1;

        internal override Shape WorldShape()
        {
            Vector3 s = transform.lossyScale;
            int axis = Mathf.Clamp(direction, 0, 2);
            Vector3 local = Vector3.zero;
            local[axis] = 1f;
            float r = radius * MaxAbs(s[(axis + 1) % 3], s[(axis + 2) % 3]);
            float h = height * Math.Abs(s[axis]);
            Vector3 c = transform.TransformPoint(center);
            Vector3 offset = transform.rotation * local * Math.Max(h * 0.5f - r, 0f);
            return Shape.Capsule(c - offset, c + offset, r);
        }
    }
}
