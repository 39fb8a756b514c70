/*
 * Drives one wing-trail particle system from aircraft speed and control input. It plays the trail
 * and sets its emission rate and start size once the combined intensity reaches 0.25, and stops it
 * below that. Flare pushes both values past their maximum, and SweepTransition moves a sweep wing
 * between two local positions.
 */
using UnityEngine;

/// <summary>
/// Represents a single wing-trail ParticleSystem unit.
/// </summary>
[System.Serializable]
[RequireComponent(typeof(ParticleSystem))]
public class WingTrailUnit : MonoBehaviour
{
    [Tooltip("Adjusts emission intensity based on input direction")]
    public DirectionBias directionBias;
    private readonly float activationThreshold = 0.25f;
    public MinMaxFloat emissionRate = new MinMaxFloat(50f, 200f);
    public MinMaxFloat emissionStartSize = new MinMaxFloat(0.1f, 0.5f);

    [Tooltip("Multiplier applied to max emission during a flare event")]
    [Range(1f, 2f)]
    public float boostMultiplier = 1.5f;

    public bool isSweepWing;
    // Localized Sweep Position
    public MinMaxVector3 sweepWingPosition = new MinMaxVector3(Vector3.zero);

    private ParticleSystem trail;
    private ParticleSystem.EmissionModule emission;
    private ParticleSystem.MainModule main;

    private bool hasInitialized;

    private void Awake() => Initialize();
    private void OnEnable() => Initialize();

    private void Initialize()
    {
        // Awake and OnEnable both call this, and the flag makes sure the particle system and its
        // modules are looked up only once.
        if (hasInitialized) return;

        trail = GetComponent<ParticleSystem>();
        emission = trail.emission;
        main = trail.main;

        hasInitialized = true;
    }

    /// <param name="normalizedSpeed">Current aircraft speed 0-1</param>
    /// <param name="yaw">Current yaw input -1 to 1</param>
    /// <param name="roll">Current roll input -1 to 1</param>
    /// <param name="pitch">Current pitch input -1 to 1</param>
    public void EvaluateInput(float normalizedSpeed, float yaw, float roll, float pitch)
    {
        float directionBoost = directionBias.DotInput(yaw, roll, pitch);
        // Example: speed 0.1 with a boost of 0.1 gives 0.2, which is below 0.25, so the trail
        // stops.
        float intensity = Mathf.Clamp01(normalizedSpeed + directionBoost);

        if (intensity >= activationThreshold)
        {
            if (!trail.isPlaying)
                trail.Play();

            emission.rateOverTime = emissionRate.Lerp01(intensity);
            main.startSize = emissionStartSize.Lerp01(intensity);
        }
        else
        {
            trail.Stop();
        }
    }

    public void Flare()
    {
        // Example: a maximum rate of 200 and a start size of 0.5 become 300 and 0.75. The next
        // EvaluateInput call overwrites both.
        emission.rateOverTime = emissionRate.max * boostMultiplier;
        main.startSize = emissionStartSize.max * boostMultiplier;

        if (!trail.isPlaying)
            trail.Play();
    }

    public void SweepTransition(float lerpT, bool isSupersonic)
    {
        if (!isSweepWing) return;

        // When not supersonic the factor is reversed, so lerpT 0.3 gives 0.7.
        float t = isSupersonic ? lerpT : 1f - lerpT;

        transform.localPosition = sweepWingPosition.Lerp01(t);
    }
}
