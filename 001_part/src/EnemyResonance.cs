/*
 * Tracks an enemy's resonance pool, which regenerates over time, drains while boosting and pays
 * for evades. InitialiseFromArchetype copies the limits from archetype data and fills the pool.
 * Tick then settles whether boosting continues before applying drain or regen, and the evade
 * methods check cost and cooldown against a time the caller supplies.
 */
using UnityEngine;

public class EnemyResonance : MonoBehaviour
{
    [Header("Runtime State (Debug)")]
    [SerializeField] private EnemyArchetypeData archetype;
    [SerializeField] private float currentResonance;
    [SerializeField] private bool isMovementResonanceEnabled = false;
    [SerializeField] private bool canEvade = false;
    [SerializeField] private float lastEvadeTime;

    private float enterBoostThreshold;
    private float resonanceMax;
    private float resonanceRegenPerSecond;
    private float resonanceBoostDrainPerSecond;
    private float evadeCost;
    private float evadeCooldown;

    public bool IsBoosting { get; private set; } = false;
    /// <summary>
    /// Set by outside code to ask for a boost; Tick decides whether boosting actually happens.
    /// </summary>
    public bool boostRequested = false;

    public bool IsEmpty => currentResonance <= 0.0f;

    /// <summary>
    /// Only starting a boost needs this threshold; an active boost continues down to zero. With a
    /// max of 100 and an enter fraction of 0.3, a boost can start at 30 or more.
    /// </summary>
    public bool CanEnterBoost => currentResonance >= enterBoostThreshold;

    public void InitialiseFromArchetype(EnemyArchetypeData data)
    {
        archetype = data;

        if (archetype == null)
        {
            return;
        }

        isMovementResonanceEnabled = archetype.UsesResonanceForMovement;
        canEvade = archetype.CanEvade;

        resonanceMax = archetype.ResonanceMax;
        enterBoostThreshold = resonanceMax * archetype.ResonanceEnterBoostFraction;
        resonanceRegenPerSecond = archetype.ResonanceRegenPerSecond;
        resonanceBoostDrainPerSecond = archetype.ResonanceBoostDrainPerSecond;
        evadeCost = archetype.EvadeCost;
        evadeCooldown = archetype.EvadeCooldown;

        currentResonance = resonanceMax;
        // Backdates the last evade by one cooldown so the first evade is allowed straight away,
        // for example at time 0.
        lastEvadeTime = -evadeCooldown;

        boostRequested = false;
        IsBoosting = false;
    }

    /// <summary>
    /// Skips work when no archetype set a positive max or when time has not advanced. Regen applies
    /// whenever movement resonance is off or boosting is not active: with regen of 10/s and dt of
    /// 0.5, the pool gains 5, capped at the max.
    /// </summary>
    public void Tick(float deltaTime)
    {
        if (resonanceMax <= 0.0f)
        {
            return;
        }

        if (deltaTime <= 0.0f)
        {
            return;
        }

        ResolveBoostStatePreDrain();

        bool canDrainForBoost = isMovementResonanceEnabled && IsBoosting;
        if (!canDrainForBoost)
        {
            currentResonance = Mathf.Min(resonanceMax, currentResonance + resonanceRegenPerSecond * deltaTime);
        }
        else
        {
            currentResonance = Mathf.Max(0.0f, currentResonance - resonanceBoostDrainPerSecond * deltaTime);
        }

        if (currentResonance <= 0.0f)
        {
            currentResonance = 0.0f;
            IsBoosting = false;
        }
    }

    private void ResolveBoostStatePreDrain()
    {
        // Boosting stops if movement resonance is off, no boost is requested or the pool is empty.
        // An active boost continues, and a new boost needs CanEnterBoost.
        if (!isMovementResonanceEnabled || !boostRequested || currentResonance <= 0.0f)
        {
            IsBoosting = false;
            return;
        }

        if (IsBoosting)
        {
            IsBoosting = true;
            return;
        }

        if (!CanEnterBoost)
        {
            IsBoosting = false;
            return;
        }

        IsBoosting = true;
    }

    public bool CanTriggerEvade(float currentTime)
    {
        if (!canEvade)
        {
            return false;
        }

        if (currentResonance < evadeCost)
        {
            return false;
        }

        // currentTime must come from the same clock as earlier calls, because lastEvadeTime is
        // compared with it directly.
        if (currentTime - lastEvadeTime < evadeCooldown)
        {
            return false;
        }

        return true;
    }

    public bool TryConsumeEvade(float currentTime)
    {
        if (!CanTriggerEvade(currentTime))
        {
            return false;
        }

        currentResonance = Mathf.Max(0.0f, currentResonance - evadeCost);
        lastEvadeTime = currentTime;

        // Paying for an evade that empties the pool also ends boosting.
        if (currentResonance <= 0.0f)
        {
            IsBoosting = false;
        }

        return true;
    }

    public float GetNormalizedResonance()
    {
        if (resonanceMax <= 0.0f)
        {
            return 0.0f;
        }

        return Mathf.Clamp01(currentResonance / resonanceMax);
    }
}
