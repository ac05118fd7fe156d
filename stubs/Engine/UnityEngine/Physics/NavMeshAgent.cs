// Stand-in for UnityEngine.AI.NavMeshAgent, NavMesh and NavMeshBuildSettings (engine navigation): no navigation mesh;
// the agent steers in a straight line toward its destination at its speed while enabled and not stopped, halting
// stoppingDistance short of it. Its simulated position is nextPosition; with updatePosition the transform follows it,
// raised by baseOffset, and with updateRotation the transform turns at once to face the horizontal motion.
using System;

namespace UnityEngine.AI
{
    public struct NavMeshBuildSettings
    {
        public int agentTypeID { get; set; }
    }

    /// <summary>One agent type, "Humanoid" with id 0, as in a new project.</summary>
    public static class NavMesh
    {
        public static int GetSettingsCount() => 1;

        public static NavMeshBuildSettings GetSettingsByIndex(int index)
        {
            return new NavMeshBuildSettings { agentTypeID = index == 0 ? 0 : -1 };
        }

        public static string GetSettingsNameFromID(int agentTypeID) => agentTypeID == 0 ? "Humanoid" : null;
    }

    public class NavMeshAgent : Behaviour
    {
        private float speedValue = 3.5f;
        private float stoppingDistanceValue;
        private float baseOffsetValue;
        private bool updatePositionValue = true;
        private bool updateRotationValue = true;

        [NonSerialized] private bool placed;
        [NonSerialized] private Vector3 simulated;
        [NonSerialized] private Vector3 written;
        [NonSerialized] private bool hasDestination;
        [NonSerialized] private Vector3 target;
        [NonSerialized] private bool stopped;
        [NonSerialized] private Vector3 currentVelocity;

        public float speed { get => speedValue; set => speedValue = value; }
        public float stoppingDistance { get => stoppingDistanceValue; set => stoppingDistanceValue = value; }
        public float baseOffset { get => baseOffsetValue; set => baseOffsetValue = value; }
        public bool updatePosition { get => updatePositionValue; set => updatePositionValue = value; }
        public bool updateRotation { get => updateRotationValue; set => updateRotationValue = value; }

        public Vector3 destination
        {
            get => hasDestination ? target : Ground;
            set => SetDestination(value);
        }

        public bool SetDestination(Vector3 target)
        {
            if (!Active("SetDestination")) return false;
            this.target = target;
            hasDestination = true;
            return true;
        }

        public bool isStopped
        {
            get => Active("isStopped") && stopped;
            set
            {
                if (Active("isStopped")) stopped = value;
            }
        }

        /// <summary>Straight-line distance from the simulated position to the destination; 0 without one.</summary>
        public float remainingDistance
        {
            get
            {
                if (!Active("remainingDistance") || !hasDestination) return 0f;
                return Vector3.Distance(Ground, target);
            }
        }

        /// <summary>Full speed toward the destination while farther than stoppingDistance, else zero.</summary>
        public Vector3 desiredVelocity
        {
            get
            {
                if (!isActiveAndEnabled || !hasDestination) return Vector3.zero;
                Vector3 to = target - Ground;
                float dist = to.magnitude;
                if (dist <= stoppingDistanceValue || dist < 1e-5f) return Vector3.zero;
                return to / dist * speedValue;
            }
        }

        /// <summary>The motion of the last step per second.</summary>
        public Vector3 velocity
        {
            get => currentVelocity;
            set => currentVelocity = value;
        }

        /// <summary>The simulated position, in the transform's space (baseOffset included).</summary>
        public Vector3 nextPosition
        {
            get => Ground + Vector3.up * baseOffsetValue;
            set
            {
                simulated = value - Vector3.up * baseOffsetValue;
                placed = true;
                if (updatePositionValue)
                {
                    transform.position = value;
                    written = value;
                }
            }
        }

        private Vector3 Ground
        {
            get
            {
                Place();
                return simulated;
            }
        }

        // Takes the transform's position when first placed, and again whenever something else moved the transform.
        private void Place()
        {
            if (placed && !(updatePositionValue && transform.position != written)) return;
            simulated = transform.position - Vector3.up * baseOffsetValue;
            written = transform.position;
            placed = true;
        }

        private bool Active(string member)
        {
            if (isActiveAndEnabled) return true;
            Debug.LogError("\"" + member + "\" can only be called on an active agent that has been placed on a NavMesh.");
            return false;
        }

        internal override void EngineOnEnable()
        {
            placed = false;
        }

        internal override void EngineOnDisable()
        {
            hasDestination = false;
            currentVelocity = Vector3.zero;
        }

        internal override void EngineUpdate()
        {
            Place();
            Vector3 step = Vector3.zero;
            if (hasDestination && !stopped)
            {
                Vector3 to = target - simulated;
                float dist = to.magnitude;
                if (dist > stoppingDistanceValue && dist > 1e-5f)
                {
                    step = to / dist * Math.Min(speedValue * Time.deltaTime, dist - stoppingDistanceValue);
                }
            }
            simulated += step;
            float dt = Time.deltaTime;
            currentVelocity = dt > 0f ? step / dt : Vector3.zero;
            if (updatePositionValue)
            {
                written = simulated + Vector3.up * baseOffsetValue;
                transform.position = written;
            }
            Vector3 flat = new Vector3(step.x, 0f, step.z);
            if (updateRotationValue && flat.sqrMagnitude > 1e-10f) transform.rotation = Quaternion.LookRotation(flat);
        }
    }
}
