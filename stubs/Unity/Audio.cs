// Stand-in for Unity's engine (audio), not the real engine.
namespace UnityEngine
{
    public sealed class AudioClip : Object { }
    public sealed class AudioSource : Behaviour { }
    public sealed class AudioListener : Behaviour { }
    public sealed class AudioReverbFilter : Behaviour { }
    public sealed class AudioLowPassFilter : Behaviour { }
    public enum AudioReverbPreset { Off = 0, Underwater = 25, User = 27 }
}
namespace UnityEngine.Audio
{
    public class AudioMixer : Object { }
}
