// Stand-in for UnityEngine.Animator, AnimatorControllerParameter(Type), AnimatorStateInfo and AvatarIKGoal (engine
// animator): no clips are played. It keeps its parameters (bools, floats, triggers) and IK goals; each frame, while
// enabled, it sends OnAnimatorMove to the enabled scripts on its object (or, when none has it and applyRootMotion is
// on, moves the transform itself) with the root motion the host set, and OnAnimatorIK(0) when the host turned the IK
// pass on. A trigger stays set until ResetTrigger, Rebind or the host consumes it, as a transition would.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public enum AvatarIKGoal
    {
        LeftFoot = 0,
        RightFoot = 1,
        LeftHand = 2,
        RightHand = 3
    }

    public enum AnimatorControllerParameterType
    {
        Float = 1,
        Int = 3,
        Bool = 4,
        Trigger = 9
    }

    public class AnimatorControllerParameter
    {
        public string name { get; set; }
        public AnimatorControllerParameterType type { get; set; }
    }

    /// <summary>The state an animator layer is in; the stand-in has no states, so it carries nothing.</summary>
    public struct AnimatorStateInfo
    {
    }

    public class Animator : Behaviour
    {
        private sealed class Parameter
        {
            public string name;
            public AnimatorControllerParameterType type;
            public bool boolValue;
            public float floatValue;
        }

        private sealed class Goal
        {
            public Vector3 position;
            public Quaternion rotation = Quaternion.identity;
            public float positionWeight;
            public float rotationWeight;
        }

        private static readonly Dictionary<int, string> names = new Dictionary<int, string>();

        [NonSerialized] private List<Parameter> parameterList;
        [NonSerialized] private Goal[] goals;
        [NonSerialized] private Vector3 rootDeltaPosition;
        [NonSerialized] private Quaternion rootDeltaRotation = Quaternion.identity;
        [NonSerialized] private bool ikPass;

        public bool applyRootMotion { get; set; }

        /// <summary>The parameter id of a name (CRC-32 of its UTF-8 bytes): the same name always gives the same id.</summary>
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= b;
                for (int i = 0; i < 8; i++) crc = (crc & 1u) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            int id = unchecked((int)~crc);
            lock (names) names[id] = name;
            return id;
        }

        public AnimatorControllerParameter[] parameters
        {
            get => Parameters.Select(p => new AnimatorControllerParameter { name = p.name, type = p.type }).ToArray();
        }

        public void SetBool(string name, bool value) => Find(name, AnimatorControllerParameterType.Bool).boolValue = value;
        public bool GetBool(string name) => Lookup(name)?.boolValue ?? false;
        public void SetFloat(string name, float value) => Find(name, AnimatorControllerParameterType.Float).floatValue = value;
        public void SetFloat(int id, float value) => SetFloat(NameOf(id), value);
        public float GetFloat(string name) => Lookup(name)?.floatValue ?? 0f;
        public void SetTrigger(string name) => Find(name, AnimatorControllerParameterType.Trigger).boolValue = true;

        public void ResetTrigger(string name)
        {
            Parameter p = Lookup(name);
            if (p != null) p.boolValue = false;
        }

        public Vector3 deltaPosition => rootDeltaPosition;
        public Vector3 rootPosition => transform.position + rootDeltaPosition;
        public Quaternion rootRotation => rootDeltaRotation * transform.rotation;

        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) => Goals[(int)goal].position = goalPosition;
        public Vector3 GetIKPosition(AvatarIKGoal goal) => Goals[(int)goal].position;
        public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation) => Goals[(int)goal].rotation = goalRotation;
        public Quaternion GetIKRotation(AvatarIKGoal goal) => Goals[(int)goal].rotation;
        public void SetIKPositionWeight(AvatarIKGoal goal, float value) => Goals[(int)goal].positionWeight = Mathf.Clamp01(value);
        public void SetIKRotationWeight(AvatarIKGoal goal, float value) => Goals[(int)goal].rotationWeight = Mathf.Clamp01(value);

        /// <summary>Back to the default state: every parameter false or 0, triggers cleared, IK goals cleared.</summary>
        public void Rebind()
        {
            foreach (Parameter p in Parameters)
            {
                p.boolValue = false;
                p.floatValue = 0f;
            }
            goals = null;
        }

        /// <summary>Evaluates the animator now; with no clips there is nothing to evaluate.</summary>
        public void Update(float deltaTime)
        {
        }

        // ---- host side ----

        /// <summary>Whether trigger <paramref name="name"/> is set (not yet reset or consumed).</summary>
        internal bool IsTriggerSet(string name)
        {
            Parameter p = Lookup(name);
            return p != null && p.type == AnimatorControllerParameterType.Trigger && p.boolValue;
        }

        /// <summary>Clears trigger <paramref name="name"/> as a transition taking it would; returns whether it was set.</summary>
        internal bool ConsumeTrigger(string name)
        {
            bool set = IsTriggerSet(name);
            if (set) Lookup(name).boolValue = false;
            return set;
        }

        /// <summary>The root motion the animation makes each frame (deltaPosition, and a turn), until set again.</summary>
        internal void SetRootMotion(Vector3 deltaPositionPerFrame, Quaternion deltaRotationPerFrame)
        {
            rootDeltaPosition = deltaPositionPerFrame;
            rootDeltaRotation = deltaRotationPerFrame;
        }

        /// <summary>Turns the IK pass on or off: when on, OnAnimatorIK(0) is sent each frame.</summary>
        internal void SetIKPass(bool on) => ikPass = on;

        internal override void EngineUpdate()
        {
            MonoBehaviour[] scripts = gameObject.GetComponents<MonoBehaviour>();
            bool handled = false;
            foreach (MonoBehaviour mb in scripts)
            {
                if (!mb.enabled || mb.destroyed || Messages.Find(mb.GetType(), "OnAnimatorMove") == null) continue;
                handled = true;
                Messages.Call(mb, "OnAnimatorMove");
            }
            if (!handled && applyRootMotion)
            {
                transform.position += rootDeltaPosition;
                transform.rotation = rootDeltaRotation * transform.rotation;
            }
            if (!ikPass) return;
            foreach (MonoBehaviour mb in scripts)
            {
                if (mb.enabled && !mb.destroyed) Messages.Call(mb, "OnAnimatorIK", 0);
            }
        }

        private List<Parameter> Parameters => parameterList ??= new List<Parameter>();

        private Goal[] Goals
        {
            get
            {
                if (goals == null)
                {
                    goals = new Goal[4];
                    for (int i = 0; i < goals.Length; i++) goals[i] = new Goal();
                }
                return goals;
            }
        }

        private Parameter Lookup(string name) => Parameters.FirstOrDefault(p => p.name == name);

        private Parameter Find(string name, AnimatorControllerParameterType type)
        {
            Parameter p = Lookup(name);
            if (p == null)
            {
                p = new Parameter { name = name, type = type };
                Parameters.Add(p);
            }
            return p;
        }

        private static string NameOf(int id)
        {
            lock (names) return names.TryGetValue(id, out string name) ? name : "#" + id;
        }
    }
}
