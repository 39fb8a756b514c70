// Stand-in for Unity's render pipeline packages (Core RP's UnityEngine.Rendering volumes and the
// Universal Render Pipeline), not the real ones. Written from their public documentation and from
// how the project calls them. Nothing is rendered: volumes, profiles, overrides, the pipeline
// asset and the camera data hold the values set on them.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Rendering.Universal;

namespace UnityEngine.Rendering
{
    /// <summary>
    /// Keeps volume overrides as plain stored values. A profile holds at most one component of each
    /// exact type, and each component holds its settings as parameter objects. Volume.profile gives
    /// each volume its own copy of the shared profile: for every parameter field, Clone copies the
    /// value and the override state into the new component's own parameter object through the
    /// internal copy interface. The pipeline asset and the camera data only store what is set on
    /// them.
    /// </summary>
    internal interface IVolumeParameterCopy
    {
        void CopyValuesTo(object target);
        void SetOverrideState(bool state);
    }

    /// <summary>A volume override value: value and whether the override is on.</summary>
    [Serializable]
    public class VolumeParameter<T> : IVolumeParameterCopy
    {
        [SerializeField] private T m_Value;
        [SerializeField] private bool m_OverrideState;

        public VolumeParameter() { }

        public VolumeParameter(T value, bool overrideState = false)
        {
            m_Value = value;
            m_OverrideState = overrideState;
        }

        public virtual T value
        {
            get => m_Value;
            set => m_Value = value;
        }

        /// <summary>Turns the override on and sets the value.</summary>
        public void Override(T x)
        {
            m_OverrideState = true;
            value = x;
        }

        void IVolumeParameterCopy.CopyValuesTo(object target)
        {
            if (target is VolumeParameter<T> p)
            {
                p.m_Value = m_Value;
                p.m_OverrideState = m_OverrideState;
            }
        }

        void IVolumeParameterCopy.SetOverrideState(bool state) => m_OverrideState = state;
    }

    [Serializable]
    public class BoolParameter : VolumeParameter<bool>
    {
        public BoolParameter(bool value, bool overrideState = false) : base(value, overrideState) { }
    }

    [Serializable]
    public class FloatParameter : VolumeParameter<float>
    {
        public FloatParameter(float value, bool overrideState = false) : base(value, overrideState) { }
    }

    [Serializable]
    public class IntParameter : VolumeParameter<int>
    {
        public IntParameter(int value, bool overrideState = false) : base(value, overrideState) { }
    }

    [Serializable]
    public class ColorParameter : VolumeParameter<Color>
    {
        public ColorParameter(Color value, bool overrideState = false) : base(value, overrideState) { }
    }

    /// <summary>A float kept between min and max.</summary>
    [Serializable]
    public class ClampedFloatParameter : FloatParameter
    {
        public float min;
        public float max;

        public ClampedFloatParameter(float value, float min, float max, bool overrideState = false)
            : base(value, overrideState)
        {
            this.min = min;
            this.max = max;
        }

        public override float value
        {
            get => base.value;
            set => base.value = Mathf.Clamp(value, min, max);
        }
    }

    /// <summary>An int kept between min and max.</summary>
    [Serializable]
    public class ClampedIntParameter : IntParameter
    {
        public int min;
        public int max;

        public ClampedIntParameter(int value, int min, int max, bool overrideState = false)
            : base(value, overrideState)
        {
            this.min = min;
            this.max = max;
        }

        public override int value
        {
            get => base.value;
            set => base.value = Mathf.Clamp(value, min, max);
        }
    }

    /// <summary>An override in a profile: active says whether it applies.</summary>
    public class VolumeComponent : ScriptableObject
    {
        public bool active = true;

        /// <summary>A copy with its own parameter objects (Volume.profile uses it).</summary>
        internal VolumeComponent Clone()
        {
            var copy = (VolumeComponent)CreateInstance(GetType());
            copy.name = name;
            copy.active = active;
            for (var t = GetType(); t != typeof(VolumeComponent); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.GetValue(this) is IVolumeParameterCopy source && f.GetValue(copy) is object target)
                        source.CopyValuesTo(target);
                }
            }
            return copy;
        }
    }

    /// <summary>A set of overrides, at most one of each type.</summary>
    public class VolumeProfile : ScriptableObject
    {
        public List<VolumeComponent> components = new List<VolumeComponent>();

        /// <summary>The override of exactly type T, if the profile has one.</summary>
        public bool TryGet<T>(out T component) where T : VolumeComponent
        {
            foreach (var c in components)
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

        public bool Has<T>() where T : VolumeComponent => TryGet<T>(out _);

        /// <summary>Adds a new override of type T; overrides turns on all its parameters' override states.</summary>
        public T Add<T>(bool overrides = false) where T : VolumeComponent
        {
            if (Has<T>()) throw new InvalidOperationException("Component already exists in the volume");
            var c = CreateInstance<T>();
            c.name = typeof(T).Name;
            if (overrides)
            {
                foreach (var f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (f.GetValue(c) is IVolumeParameterCopy p) p.SetOverrideState(true);
                }
            }
            components.Add(c);
            return c;
        }

        internal VolumeProfile Clone()
        {
            var copy = CreateInstance<VolumeProfile>();
            copy.name = name + " (Instance)";
            foreach (var c in components) copy.components.Add(c != null ? c.Clone() : null);
            return copy;
        }
    }

    /// <summary>
    /// A volume. profile gives this volume's own copy of sharedProfile (made on first use), as
    /// Unity does; changing it leaves the shared asset alone.
    /// </summary>
    public class Volume : MonoBehaviour
    {
        public VolumeProfile sharedProfile;
        [NonSerialized] private VolumeProfile m_InternalProfile;

        public VolumeProfile profile
        {
            get
            {
                if (m_InternalProfile == null && sharedProfile != null)
                    m_InternalProfile = sharedProfile.Clone();
                return m_InternalProfile;
            }
            set => m_InternalProfile = value;
        }
    }

    public abstract class RenderPipelineAsset : ScriptableObject { }

    public static class GraphicsSettings
    {
        private static RenderPipelineAsset s_Default;

        /// <summary>The project's pipeline asset: a Universal one unless another was set.</summary>
        public static RenderPipelineAsset defaultRenderPipeline
        {
            // When nothing has been assigned, Unity returns null here, which means the built-in
            // pipeline. This stub instead creates a Universal pipeline asset on first read and
            // keeps it. So UniversalRenderPipeline.asset is not null unless an asset of another
            // type was set.
            get
            {
                if (s_Default == null) s_Default = ScriptableObject.CreateInstance<UniversalRenderPipelineAsset>();
                return s_Default;
            }
            set => s_Default = value;
        }
    }
}

namespace UnityEngine.Rendering.Universal
{
    public enum AntialiasingMode
    {
        None = 0,
        FastApproximateAntialiasing = 1,
        SubpixelMorphologicalAntiAliasing = 2,
        TemporalAntiAliasing = 3,
    }

    public enum MotionBlurQuality
    {
        Low = 0,
        Medium = 1,
        High = 2,
    }

    public enum ScreenSpaceLensFlareResolution
    {
        Half = 2,
        Quarter = 4,
        Eighth = 8,
        Sixteenth = 16,
    }

    public class UniversalRenderPipelineAsset : RenderPipelineAsset
    {
        private int m_MsaaSampleCount = 1;
        private float m_RenderScale = 1f;

        /// <summary>1, 2, 4 or 8 samples.</summary>
        public int msaaSampleCount
        {
            get => m_MsaaSampleCount;
            // The value is rounded down to 1, 2, 4 or 8: 3 becomes 2, and 16 becomes 8. URP's
            // asset stores the cast value without this rounding.
            set => m_MsaaSampleCount = value >= 8 ? 8 : value >= 4 ? 4 : value >= 2 ? 2 : 1;
        }

        public float renderScale
        {
            get => m_RenderScale;
            set => m_RenderScale = Mathf.Clamp(value, 0.1f, 2f);
        }
    }

    public static class UniversalRenderPipeline
    {
        /// <summary>The active Universal pipeline asset (GraphicsSettings.defaultRenderPipeline).</summary>
        public static UniversalRenderPipelineAsset asset => GraphicsSettings.defaultRenderPipeline as UniversalRenderPipelineAsset;
    }

    /// <summary>URP's per-camera settings (a component beside the Camera).</summary>
    public class UniversalAdditionalCameraData : MonoBehaviour
    {
        [SerializeField] private AntialiasingMode m_Antialiasing = AntialiasingMode.None;
        [SerializeField] private bool m_RenderPostProcessing;
        [SerializeField] private bool m_RenderShadows = true;

        public AntialiasingMode antialiasing { get => m_Antialiasing; set => m_Antialiasing = value; }
        public bool renderPostProcessing { get => m_RenderPostProcessing; set => m_RenderPostProcessing = value; }
        public bool renderShadows { get => m_RenderShadows; set => m_RenderShadows = value; }
    }

    /// <summary>
    /// Only two of Bloom's parameters are here. URP's Bloom also has threshold, intensity, scatter,
    /// tint and others.
    /// </summary>
    public sealed class Bloom : VolumeComponent
    {
        public BoolParameter highQualityFiltering = new BoolParameter(false);
        public ClampedIntParameter maxIterations = new ClampedIntParameter(6, 2, 8);
    }

    public sealed class MotionBlur : VolumeComponent
    {
        public VolumeParameter<MotionBlurQuality> quality = new VolumeParameter<MotionBlurQuality>(MotionBlurQuality.Low);
        public ClampedFloatParameter intensity = new ClampedFloatParameter(0f, 0f, 1f);
    }

    public sealed class Vignette : VolumeComponent
    {
        public ColorParameter color = new ColorParameter(Color.black);
        public ClampedFloatParameter intensity = new ClampedFloatParameter(0f, 0f, 1f);
    }

    public sealed class ChromaticAberration : VolumeComponent
    {
        public ClampedFloatParameter intensity = new ClampedFloatParameter(0f, 0f, 1f);
    }

    public sealed class ColorAdjustments : VolumeComponent
    {
        public ClampedFloatParameter saturation = new ClampedFloatParameter(0f, -100f, 100f);
    }

    /// <summary>
    /// These three overrides have no parameters in this stub, whereas URP's LensDistortion,
    /// PaniniProjection and FilmGrain each carry their own, such as intensity or distance.
    /// </summary>
    public sealed class LensDistortion : VolumeComponent { }

    public sealed class PaniniProjection : VolumeComponent { }

    public sealed class FilmGrain : VolumeComponent { }

    public sealed class ScreenSpaceLensFlare : VolumeComponent
    {
        public ClampedIntParameter samples = new ClampedIntParameter(1, 1, 3);
        public VolumeParameter<ScreenSpaceLensFlareResolution> resolution
            = new VolumeParameter<ScreenSpaceLensFlareResolution>(ScreenSpaceLensFlareResolution.Quarter);
        public ClampedFloatParameter chromaticAbberationIntensity = new ClampedFloatParameter(0.5f, 0f, 1f);
    }
}

/// <summary>
/// Stand-in for the volumetric clouds override the project's profile carries (a third-party URP
/// package, global namespace as the callers use it): its settings as volume parameters.
/// </summary>
public class VolumetricClouds : UnityEngine.Rendering.VolumeComponent
{
    public enum CloudShadowResolution
    {
        VeryLow64 = 64,
        Low128 = 128,
        Medium256 = 256,
        High512 = 512,
        Ultra1024 = 1024,
    }

    public UnityEngine.Rendering.BoolParameter shadows = new UnityEngine.Rendering.BoolParameter(false);
    public UnityEngine.Rendering.VolumeParameter<CloudShadowResolution> shadowResolution
        = new UnityEngine.Rendering.VolumeParameter<CloudShadowResolution>(CloudShadowResolution.Medium256);
    public UnityEngine.Rendering.IntParameter numPrimarySteps = new UnityEngine.Rendering.IntParameter(32);
    public UnityEngine.Rendering.IntParameter numLightSteps = new UnityEngine.Rendering.IntParameter(2);
    public UnityEngine.Rendering.FloatParameter temporalAccumulationFactor = new UnityEngine.Rendering.FloatParameter(0f);
    public UnityEngine.Rendering.FloatParameter perceptualBlending = new UnityEngine.Rendering.FloatParameter(1f);
}
