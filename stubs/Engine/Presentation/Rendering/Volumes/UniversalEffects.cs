// Stand-in for UnityEngine.Rendering.Universal Vignette and Bloom (URP post-processing effects): keep their settings.
using UnityEngine.Rendering;

namespace UnityEngine.Rendering.Universal
{
    public sealed class Vignette : VolumeComponent
    {
        public ColorParameter color = new ColorParameter(Color.black);
        public ClampedFloatParameter intensity = new ClampedFloatParameter(0f, 0f, 1f);

        internal override void SetAllOverrides(bool state)
        {
            color.overrideState = state;
            intensity.overrideState = state;
        }
    }

    public sealed class Bloom : VolumeComponent
    {
    }
}
