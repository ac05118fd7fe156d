// Stand-in for UnityEngine.Animations.Rigging.Rig and TwoBoneIKConstraint (Animation Rigging package): keep their
// weight (0 to 1) only; no pose is solved.
using UnityEngine;

namespace UnityEngine.Animations.Rigging
{
    public class Rig : MonoBehaviour
    {
        private float weightValue = 1f;

        public float weight
        {
            get => weightValue;
            set => weightValue = Mathf.Clamp01(value);
        }
    }

    public class TwoBoneIKConstraint : MonoBehaviour
    {
        private float weightValue = 1f;

        public float weight
        {
            get => weightValue;
            set => weightValue = Mathf.Clamp01(value);
        }
    }
}
