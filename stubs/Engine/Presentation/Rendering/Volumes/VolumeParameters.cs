// Stand-in for the UnityEngine.Rendering volume parameter types: a value and its override flag.
using System;

namespace UnityEngine.Rendering
{
    [Serializable]
    public abstract class VolumeParameter
    {
        public bool overrideState { get; set; }
    }

    [Serializable]
    public class VolumeParameter<T> : VolumeParameter
    {
        protected T m_Value;

        public VolumeParameter(T value, bool overrideState = false)
        {
            m_Value = value;
            this.overrideState = overrideState;
        }

        public virtual T value
        {
            get => m_Value;
            set => m_Value = value;
        }
    }

    [Serializable]
    public class FloatParameter : VolumeParameter<float>
    {
        public FloatParameter(float value, bool overrideState = false) : base(value, overrideState)
        {
        }
    }

    // Keeps its value within min..max, as the engine does.
    [Serializable]
    public class ClampedFloatParameter : FloatParameter
    {
        public float min;
        public float max;

        public ClampedFloatParameter(float value, float min, float max, bool overrideState = false) : base(value, overrideState)
        {
            this.min = min;
            this.max = max;
            m_Value = Mathf.Clamp(value, min, max);
        }

        public override float value
        {
            get => m_Value;
            set => m_Value = Mathf.Clamp(value, min, max);
        }
    }

    [Serializable]
    public class ColorParameter : VolumeParameter<Color>
    {
        public ColorParameter(Color value, bool overrideState = false) : base(value, overrideState)
        {
        }
    }
}
