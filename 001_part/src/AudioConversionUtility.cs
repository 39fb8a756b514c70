using UnityEngine;

public static class AudioConversionUtility
{
    private const float CentsPerOctave = 1200f;

    /// <summary>
    /// Converts cents to a frequency/gain ratio: 1200 cents doubles, -1200 halves, 0 gives 1.
    /// </summary>
    public static float CentsToScale(float cents)
    {
        return Mathf.Pow(2f, cents / CentsPerOctave);
    }

    /// <summary>
    /// Scales the source's current volume by <paramref name="gain"/>, kept inside the 0..1 range an
    /// AudioSource accepts.
    /// </summary>
    public static void ApplyFinalGain(AudioSource source, float gain)
    {
        if (source == null)
            return;

        source.volume = Mathf.Clamp01(source.volume * Mathf.Max(0f, gain));
    }
}
