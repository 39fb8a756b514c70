// Host content: the audio mixer asset (blank; the stand-in holds the values set on it).
using UnityEngine.Audio;

namespace Host.Content
{
    public static class AudioContent
    {
        public static AudioMixer Mixer { get; private set; }

        public static void Build()
        {
            Mixer = Art.Blank<AudioMixer>("Main Mixer");
        }
    }
}
