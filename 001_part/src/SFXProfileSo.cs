using System;
using UnityEngine;

/// <summary>
/// Clip lookups read only the plainClips cache, which OnValidate builds from clipParams; while it
/// is null or empty, Select returns -1 and ApplyClip changes nothing.
/// </summary>
[CreateAssetMenu(menuName = "Audio/SFX/SFX Profile", fileName = "SFXProfile_")]
public sealed class SFXProfileSo : ScriptableObject
{
    [Header("Clips")]
    [Tooltip("If true, a clip is selected at random on each Play.\nIf false, clips are selected sequentially (looping back to the first after reaching the end).")]
    [SerializeField] private bool randomiseClips = true;
    [SerializeField] private ClipParams[] clipParams;

    [Header("Global Options")]
    [Tooltip("The maximum number of oneshot clips that can be played simultaneously.\nSet to -1 for infinite oneshots.\nDoes not apply to looping clips.")]
    [SerializeField] private int maxPlayCount = -1;
    [Tooltip("Minimum time interval that must pass before the next play may occur.")]
    [SerializeField] private float playInterval;

    /// <summary>
    /// The maximum number of oneshot clips that can be played simultaneously.
    /// </summary>
    public int MaxPlayCount => maxPlayCount;

    /// <summary>
    /// Minimum time interval that must pass before the next play may occur.
    /// </summary>
    public float PlayInterval => playInterval;

    // content
    private AudioClip[] plainClips;
    private bool isSingularClip; // avoid repeated checks in ApplyClip
    // sequential-only cursor (initialized on first use)
    private int sequentialIndex = -1;

    private void OnEnable()
    {
        OnValidate();
    }

    private void OnValidate()
    {
        if (clipParams == null)
        {
            plainClips = null;
            isSingularClip = false;
            sequentialIndex = -1;
            return;
        }

        // The cache is rebuilt whenever inspector data changes, and the sequential cursor is reset
        // so the next pick restarts from lastPlayedIndex.
        plainClips = new AudioClip[clipParams.Length];
        for (int i = 0; i < clipParams.Length; i++)
        {
            plainClips[i] = clipParams[i].Clip;
        }

        // With one clip, ApplyClip sets only the clip and leaves the source's volume, pitch and
        // priority as they were.
        isSingularClip = plainClips.Length == 1;
        sequentialIndex = -1;
    }

    /// <summary>
    /// Picks one clip index according to <see cref="randomiseClips"/>.
    /// Never chooses the same clip as the immediately preceding play when count &gt; 1.
    /// For sequential mode, increments a persistent index, looping back to the start.
    /// Returns -1 if the profile is empty.
    /// </summary>
    public int Select(int lastPlayedIndex = -1)
    {
        int count = plainClips?.Length ?? 0;

        if (count <= 0) return -1;
        if (count == 1) return 0;

        if (randomiseClips)
        {
            // At most 12 rolls are made, and the twelfth is kept even if it equals
            // lastPlayedIndex.
            int safety = 12;
            int next;
            do
            {
                // The int overload excludes the upper bound, so next is always in 0..count-1.
                next = UnityEngine.Random.Range(0, count);
                if (--safety <= 0) break;
            } while (next == lastPlayedIndex);

            return next;
        }

        // Sequential: advance existing cursor from prior cycles
        // Start the first time from the clip after lastPlayedIndex
        if (sequentialIndex < 0 && lastPlayedIndex >= 0)
            sequentialIndex = lastPlayedIndex;   // so +1 gives the first clip

        // With count 3 and lastPlayedIndex 1 on first use, the cursor becomes 1 and then (1 + 1) %
        // 3 = 2. With no previous index, (-1 + 1) % 3 = 0.
        sequentialIndex = (sequentialIndex + 1) % count;
        return sequentialIndex;
    }

    /// <summary>
    /// Write the chosen clip & parameters onto an AudioSource.
    /// Returns the same source for convenience.
    /// </summary>
    public AudioSource ApplyClip(AudioSource source, int index)
    {
        if (plainClips == null || index < 0 || index >= plainClips.Length)
            return source;

        if (source.clip != plainClips[index])            // skip if unchanged
            source.clip = plainClips[index];

        if (!isSingularClip &&
            index >= 0 &&
            index < clipParams.Length &&
            clipParams[index] != null)
        {
            clipParams[index].ApplyToAudioSource(source);
        }

        return source;
    }


    [Serializable]
    private class ClipParams
    {
        [Header("Clip")]
        [SerializeField] private AudioClip clip;

        [Header("Volume/Gain")]
        [Tooltip("Volume randomisation strength.\nSet to 0 to disable randomisation.\nSet to 1 to enable full randomisation of volume within the range.\nMap to [0.5, 1] at runtime")]
        [SerializeField] private float volumeRandomisingStrength = 1f;
        [SerializeField] private Vector2Int volumeCentsRange;

        [Header("Pitch/Tuning")]
        [Tooltip("Pitch randomisation strength.\nSet to 0 to disable randomisation.\nSet to 1 to enable full randomisation of pitch within the range.\nMap to [0.5, 1] at runtime")]
        [SerializeField] private float pitchRandomisingStrength = 1f;
        [SerializeField] private Vector2Int pitchCentsRange;

        [Header("Priority/Audibility")]
        [Tooltip("Higher value means higher priority to be played over others.")]
        [Range(0, 1)]
        [SerializeField] private float priorityWeight = 1f;

        public AudioClip Clip => clip;
        /// <summary>
        /// Maps strength 0..1 to 0.5..1, so 0.5 gives 0.75. Mathf.Lerp clamps values outside 0..1.
        /// </summary>
        public float VolumeRandomisingStrength => Mathf.Lerp(0.5f, 1f, volumeRandomisingStrength);
        public float PitchRandomisingStrength => Mathf.Lerp(0.5f, 1f, pitchRandomisingStrength);

        public void ApplyToAudioSource(AudioSource source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }
            // priorityWeight 0.5 gives 128 and 1 gives 0.
            source.priority = Mathf.FloorToInt(Mathf.Lerp(256.0f, 0.0f, priorityWeight));

            // Volume starts from 1 on every play before the randomised gain is applied.
            source.volume = 1;
            float volumeRandomised = 1.0f;
            // This tests the raw field because the mapped strength is never below 0.5.
            if (!Mathf.Approximately(volumeRandomisingStrength, 0))
            {
                volumeRandomised = GetRandomScaleByCents(VolumeRandomisingStrength, volumeCentsRange);
            }
            AudioConversionUtility.ApplyFinalGain(source, volumeRandomised);

            source.pitch = Mathf.Approximately(pitchRandomisingStrength, 0) ? 1f : GetRandomScaleByCents(PitchRandomisingStrength, pitchCentsRange);
        }
    }

    private static float GetRandomScaleByCents(float strength, Vector2Int centsRange)
    {
        if (strength <= 0f)
            return 1f;

        // randomise within the given cents range
        float randomisedCentsMin = centsRange.x * strength;
        float randomisedCentsMax = centsRange.y * strength;
        float cents = UnityEngine.Random.Range(Mathf.Min(randomisedCentsMin, randomisedCentsMax),
                                               Mathf.Max(randomisedCentsMin, randomisedCentsMax));
        return AudioConversionUtility.CentsToScale(cents);
    }
}
