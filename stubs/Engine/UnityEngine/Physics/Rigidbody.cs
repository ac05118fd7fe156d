// Stand-in for UnityEngine.Rigidbody, ForceMode and CollisionDetectionMode (engine rigid body): each fixed step a
// non-kinematic body takes gravity (when useGravity) and its pending forces into its velocity, then moves its
// transform by velocity * Time.fixedDeltaTime. It does not collide by itself; the host delivers collision messages.
using System;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Impulse = 1
    }

    public enum CollisionDetectionMode
    {
        Discrete = 0,
        Continuous = 1
    }

    public class Rigidbody : Component
    {
        [NonSerialized] private Vector3 currentVelocity;
        [NonSerialized] private Vector3 pendingForce;

        public Vector3 velocity
        {
            get => currentVelocity;
            set => currentVelocity = value;
        }

        public float mass { get; set; } = 1f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public CollisionDetectionMode collisionDetectionMode { get; set; }

        public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);

        /// <summary>Force is applied over the next fixed step (divided by mass); Impulse changes velocity at once. Kinematic bodies ignore both.</summary>
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic) return;
            float m = mass > 0f ? mass : 1f;
            if (mode == ForceMode.Impulse) currentVelocity += force / m;
            else pendingForce += force;
        }

        internal override void EngineFixedUpdate()
        {
            if (isKinematic)
            {
                pendingForce = Vector3.zero;
                return;
            }
            float dt = Time.fixedDeltaTime;
            float m = mass > 0f ? mass : 1f;
            if (useGravity) currentVelocity += Physics.gravity * dt;
            currentVelocity += pendingForce / m * dt;
            pendingForce = Vector3.zero;
            transform.position += currentVelocity * dt;
        }
    }
}
