// Stand-in for the Unity engine's render pipeline volumes (UnityEngine.Rendering and URP's
// UnityEngine.Rendering.Universal): Volume, VolumeProfile, VolumeComponent, the clamped float
// parameter and the two effects the game drives. Values are kept; nothing is rendered or blended,
// and parameters have no override state.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public sealed class Volume : Behaviour
    {
        public VolumeProfile profile { get; set; }
    }

    public sealed class VolumeProfile : ScriptableObject
    {
        public List<VolumeComponent> components = new List<VolumeComponent>();

        public T Add<T>() where T : VolumeComponent
        {
            T component = CreateInstance<T>();
            components.Add(component);
            return component;
        }

        public bool TryGet<T>(out T component) where T : VolumeComponent
        {
            component = (T)components.Find(c => c is T);
            return component != null;
        }
    }

    public class VolumeComponent : ScriptableObject
    {
    }

    [Serializable]
    public class VolumeParameter<T>
    {
        protected T m_Value;

        public virtual T value
        {
            get { return m_Value; }
            set { m_Value = value; }
        }
    }

    [Serializable]
    public class ClampedFloatParameter : VolumeParameter<float>
    {
        public float min;
        public float max;

        public ClampedFloatParameter(float value, float min, float max)
        {
            this.min = min;
            this.max = max;
            m_Value = value;
        }

        public override float value
        {
            get { return m_Value; }
            set { m_Value = Mathf.Clamp(value, min, max); }
        }
    }
}

namespace UnityEngine.Rendering.Universal
{
    public sealed class ChromaticAberration : VolumeComponent
    {
        public ClampedFloatParameter intensity = new ClampedFloatParameter(0f, 0f, 1f);
    }

    public sealed class ColorAdjustments : VolumeComponent
    {
        public ClampedFloatParameter saturation = new ClampedFloatParameter(0f, -100f, 100f);
    }
}
