// Stand-in for UnityEngine.UI.Slider: keeps value within minValue..maxValue and raises onValueChanged when it changes.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        private float sliderMin;
        private float sliderMax = 1f;
        private float sliderValue;
        private SliderEvent valueChangedEvent = new SliderEvent();

        public SliderEvent onValueChanged
        {
            get => valueChangedEvent;
            set => valueChangedEvent = value;
        }

        public float minValue
        {
            get => sliderMin;
            set
            {
                if (sliderMin == value)
                {
                    return;
                }
                sliderMin = value;
                Set(sliderValue);
            }
        }

        public float maxValue
        {
            get => sliderMax;
            set
            {
                if (sliderMax == value)
                {
                    return;
                }
                sliderMax = value;
                Set(sliderValue);
            }
        }

        public float value
        {
            get => sliderValue;
            set => Set(value);
        }

        private void Set(float input)
        {
            // Clamps only: Unity's Slider also rounds here when wholeNumbers is set, which this
            // stub lacks, and it updates no fill or handle visuals.
            float clamped = Mathf.Clamp(input, sliderMin, sliderMax);
            if (sliderValue == clamped)
            {
                return;
            }
            sliderValue = clamped;
            valueChangedEvent.Invoke(clamped);
        }
    }
}
