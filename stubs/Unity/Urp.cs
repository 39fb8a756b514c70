// Stand-in for Unity's render pipeline packages (Core RP, URP), not the real ones.
namespace UnityEngine.Rendering
{
    public class Volume : MonoBehaviour { }
    public class VolumeProfile : ScriptableObject { }
    public class VolumeComponent : ScriptableObject { }
}
namespace UnityEngine.Rendering.Universal
{
    public sealed class UniversalAdditionalCameraData : MonoBehaviour { }
    public sealed class Bloom : VolumeComponent { }
    public sealed class Vignette : VolumeComponent { }
    public sealed class ColorAdjustments : VolumeComponent { }
    public sealed class ChromaticAberration : VolumeComponent { }
    public sealed class MotionBlur : VolumeComponent { }
}
public class VolumetricClouds : UnityEngine.Rendering.VolumeComponent
{
    public enum CloudShadowResolution
    {
        _64x64 = 64, _128x128 = 128, _256x256 = 256, _512x512 = 512,
        Res64 = 64, Res128 = 128, Res256 = 256, Res512 = 512, Res1024 = 1024,
    }
}
