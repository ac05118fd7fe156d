// Stand-in for UnityEngine.Rendering Volume, VolumeProfile and VolumeComponent (post-processing volumes): keep the
// profile and its effect overrides as set; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public class Volume : MonoBehaviour
    {
        private VolumeProfile volumeProfile;

        public VolumeProfile profile
        {
            get => volumeProfile;
            set => volumeProfile = value;
        }
    }

    public sealed class VolumeProfile : ScriptableObject
    {
        public List<VolumeComponent> components = new List<VolumeComponent>();

        // Adds a new effect of type T; the engine refuses a second one of the same type.
        public T Add<T>(bool overrides = false) where T : VolumeComponent
        {
            if (components.Exists(c => c is T))
            {
                throw new InvalidOperationException("Component already exists in the volume");
            }
            T component = CreateInstance<T>();
            component.SetAllOverrides(overrides);
            components.Add(component);
            return component;
        }

        public bool TryGet<T>(out T component) where T : VolumeComponent
        {
            foreach (VolumeComponent c in components)
            {
                if (c != null && c.GetType() == typeof(T))
                {
                    component = (T)c;
                    return true;
                }
            }
            component = null;
            return false;
        }
    }

    public class VolumeComponent : ScriptableObject
    {
        public bool active = true;

        internal virtual void SetAllOverrides(bool state)
        {
        }
    }
}
