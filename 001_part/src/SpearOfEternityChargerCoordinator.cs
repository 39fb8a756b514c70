/*
 * Runs one shared state machine for a group of charger units: IdleUp and Charging toggle on energy
 * requests, and an energy consumption runs Spike, then DownHold, then Rebound, which returns to
 * Charging or IdleUp. The boss drives it through Initialise, SyncChargingStateFromEnergy,
 * TriggerEnergyConsumption, TriggerRebound and TriggerReturnToChargeOrIdle, while Update advances
 * wave phases, Spike and Rebound timers and the self-timed transitions. Every transition through
 * SetCoordinatorState resets per-state timers, plays entry audio, raises OnStateChanged and pushes
 * the state to each unit. Death and spawn handlers on each charger's health recompute alive counts
 * and the energy regen multiplier, and a death also damages the boss core.
 */
using System.Collections.Generic;
using UnityEngine;

[DisallowMultipleComponent]
public sealed class SpearOfEternityChargerCoordinator : MonoBehaviour
{
    [Header("Chargers")]
    [SerializeField] private SpearOfEternityChargerUnit[] chargers = System.Array.Empty<SpearOfEternityChargerUnit>();
    /// <summary>
    /// Stretches both spike phases by (1 + maxOffset); e.g. 0.9 turns a 1.5 s base up duration into
    /// 2.85 s.
    /// </summary>
    [SerializeField] private float maxOffset = 0.9f;

    [Header("References")]
    [SerializeField] private SpearOfEternityChargerUnit referenceUnit;

    [Header("State (Coordinator Driven)")]
    [SerializeField] private SpearOfEternityChargerUnit.ChargerState state = SpearOfEternityChargerUnit.ChargerState.IdleUp;

    [Header("Overrides (Coordinator -> Units)")]
    [SerializeField] private bool overrideIgnoreTransition = false;
    [SerializeField] private bool ignoreTransition = false;
    [SerializeField] private bool overrideIgnoreDeath = false;
    [SerializeField] private bool ignoreDeath = false;

    [Header("Charging Wave")]
    [Min(0.01f)]
    [SerializeField] private float chargingWaveDuration = 2f;

    [Header("Spike Sequence")]
    [Min(0.01f)]
    [SerializeField] private float spikeUpBaseDuration = 1.5f;
    [Min(0f)]
    [SerializeField] private float spikeGapDuration = 0.25f;
    [Min(0.01f)]
    [SerializeField] private float spikeDownBaseDuration = 1f;

    [Header("DownHold VFX")]
    [Min(0.01f)]
    [SerializeField] private float downHoldVfxDuration = 1f;

    [Header("Rebound Wave")]
    [Min(0.01f)]
    [SerializeField] private float reboundWaveDuration = 4f;
    [Min(0.01f)]
    [SerializeField] private float reboundTotalDuration = 8f;

    [Header("Audio - Core Loop")]
    [SerializeField] private AudioSource coreLoopSource;
    [SerializeField] private AudioSource movingLoopSource;
    [Tooltip("Match this with charger unit VFX transition duration.")]
    [Min(0.01f)]
    [SerializeField] private float audioPitchTransitionTime = 0.2f;
    [SerializeField] private float chargingPitch = 1f;
    [SerializeField] private float spikeUpPitch = 1.2f;
    [SerializeField] private float spikeSub2Pitch = 0.9f;
    [SerializeField] private float reboundPitch = 1.05f;
    [Header("Audio - Instant VFX")]
    [SerializeField] private AudioSource instantVfxSource;
    [SerializeField] private AudioClip spikeSub2DropVfxClip;
    [SerializeField] private AudioClip downHoldVfxClip;

    private float stateElapsed;
    private float spikeStartTime;
    /// <summary>
    /// Makes the sub-phase-2 drop (pitch change, clip, BeginSpikeSub2) happen once per Spike; reset
    /// on Spike entry.
    /// </summary>
    private bool spikeSub2Fired;

    private float corePitchTransitionElapsed;
    private float corePitchTransitionDuration;
    private float corePitchTransitionFrom;
    private float corePitchTransitionTo;
    private bool corePitchTransitionActive;
    /// <summary>
    /// Latest energy request, kept so Rebound can later pick Charging or IdleUp.
    /// </summary>
    private bool shouldChargeFromEnergy;

    /// <summary>
    /// Delegates are kept per health component so the exact same instances can be removed on
    /// unbind.
    /// </summary>
    private readonly Dictionary<TestHealthComponent, System.Action> deathHandlers = new Dictionary<TestHealthComponent, System.Action>();
    private readonly Dictionary<TestHealthComponent, System.Action> spawnHandlers = new Dictionary<TestHealthComponent, System.Action>();
    /// <summary>
    /// Limits health binding, stat calculation and the unit Initialise(100, 0) pass to the first
    /// Initialise that finds a chargers array.
    /// </summary>
    private bool runtimeInitialised;
    private SpearOfEternity boss;

    public event System.Action OnChargerRosterChanged;
    public event System.Action OnStateChanged;

    // Global charge wave phase [0..1] for all Up-state chargers.
    public float ChargePhase01 { get; private set; }

    // Global rebound wave phase [0..1] for all Rebound-state chargers.
    public float ReboundPhase01 { get; private set; }

    // One-shot Spike phase outputs for runtime scripts to drive animations.
    public float SpikeUpElapsed { get; private set; }
    public float SpikeDownElapsed { get; private set; }
    public float DownHoldPhase01 { get; private set; }
    public SpearOfEternityChargerUnit.ChargerState CurrentState => state;
    public SpearOfEternityChargerUnit[] Chargers => chargers;
    public int TotalChargerCount { get; private set; }
    public int AliveChargerCount { get; private set; }
    public float ChargersDeadRatio01 { get; private set; }
    public float EnergyRegenMultiplier { get; private set; } = 1f;

    private void OnDestroy()
    {
        UnbindChargerHealthEvents();
        StopMovingLoop();
    }

    private void Update()
    {
        // Reapplying overrides every frame lets inspector changes reach units while running.
        ApplyOverridesToUnits();

        float dt = Time.deltaTime;
        stateElapsed += dt;
        TickCoreLoopPitchTransition(dt);

        TickChargingWave(dt);
        TickReboundWave(dt);

        switch (state)
        {
            case SpearOfEternityChargerUnit.ChargerState.Spike:
                TickSpikeSequence();
                break;
            case SpearOfEternityChargerUnit.ChargerState.DownHold:
                TickDownHold();
                break;
            case SpearOfEternityChargerUnit.ChargerState.Rebound:
                TickRebound();
                break;
        }
    }

    public void Initialise(SpearOfEternity owner)
    {
        boss = owner;
        // Auto-population happens only when no chargers were assigned.
        if ((chargers == null || chargers.Length == 0) && referenceUnit != null)
        {
            PopulateChargersFromReferenceHierarchy();
        }

        if (chargers != null)
        {
            foreach (SpearOfEternityChargerUnit charger in chargers)
            {
                if (charger == null)
                {
                    continue;
                }

                // Every Initialise call re-links each unit to this coordinator, even after runtime
                // setup has already run.
                charger.Initialise(this);
            }

            if (runtimeInitialised)
            {
                return;
            }

            runtimeInitialised = true;

            BindChargerHealthEvents();
            RecalculateChargerStats();

            foreach (SpearOfEternityChargerUnit charger in chargers)
            {
                if (charger != null)
                    charger.Initialise(100, 0);
            }
        }

        ApplyOverridesToUnits();
        ForceBroadcastState();
        // immediate makes the entry pitch snap instead of tweening from the source's previous
        // pitch.
        ApplyAudioAndInstantVfxForStateEnter(state, immediate: true);
    }

    // Energy-driven request: true when charger state should remain/resume charging, false when charging should stop.
    public void SyncChargingStateFromEnergy(float currentEnergy, float maxEnergy)
    {
        // Energy within 0.0001 of max counts as full; e.g. 99.99995 of 100 requests no charging,
        // and a max of zero never charges.
        shouldChargeFromEnergy = maxEnergy > 0f && currentEnergy < maxEnergy - 0.0001f;

        // Keep Up-state requests responsive: IdleUp reacts immediately to energy changes.
        if (state == SpearOfEternityChargerUnit.ChargerState.IdleUp && shouldChargeFromEnergy)
        {
            // Only IdleUp and Charging react at once; in Spike, DownHold or Rebound the request is
            // just stored for later.
            SetCoordinatorState(SpearOfEternityChargerUnit.ChargerState.Charging, broadcast: true);
        }

        // Interrupt wave drawing when boss consumed energy while chargers were still in Charging.
        if (state == SpearOfEternityChargerUnit.ChargerState.Charging && !shouldChargeFromEnergy)
        {
            SetCoordinatorState(SpearOfEternityChargerUnit.ChargerState.IdleUp, broadcast: true);
        }
    }

    public void TriggerEnergyConsumption()
    {
        bool canStart =
            state == SpearOfEternityChargerUnit.ChargerState.IdleUp ||
            state == SpearOfEternityChargerUnit.ChargerState.Charging ||
            state == SpearOfEternityChargerUnit.ChargerState.Rebound;

        // Spike starts only from IdleUp, Charging or Rebound; calls during Spike or DownHold are
        // ignored.
        if (!canStart) return;
        SetCoordinatorState(SpearOfEternityChargerUnit.ChargerState.Spike, broadcast: true);
    }

    public void TriggerRebound()
    {
        // Boss-triggered: start Rebound from DownHold.
        if (state != SpearOfEternityChargerUnit.ChargerState.DownHold) return;
        SetCoordinatorState(SpearOfEternityChargerUnit.ChargerState.Rebound, broadcast: true);
    }

    // Return from Rebound to Charging or IdleUp based on energy request.
    public void TriggerReturnToChargeOrIdle()
    {
        if (state != SpearOfEternityChargerUnit.ChargerState.Rebound) return;
        SetCoordinatorState(shouldChargeFromEnergy
                ? SpearOfEternityChargerUnit.ChargerState.Charging
                : SpearOfEternityChargerUnit.ChargerState.IdleUp,
            broadcast: true);
    }

    public void RecalculateChargerStats()
    {
        int totalCount = 0;
        int aliveCount = 0;

        foreach (SpearOfEternityChargerUnit charger in chargers)
        {
            // Chargers without a health component count toward neither total nor alive.
            TestHealthComponent health = charger != null ? charger.Health : null;
            if (health == null)
            {
                continue;
            }

            totalCount++;
            if (!health.IsDead)
            {
                aliveCount++;
            }
        }

        TotalChargerCount = totalCount;
        AliveChargerCount = aliveCount;
        // With no counted chargers the ratio is 1, so regen stays full; e.g. 1 alive of 4 gives
        // ratio 0.25, dead ratio 0.75 and multiplier Lerp(0.5, 1, 0.25) = 0.625.
        float totalAliveRatio = totalCount > 0 ? (float)aliveCount / totalCount : 1f;
        totalAliveRatio = Mathf.Clamp01(totalAliveRatio);
        ChargersDeadRatio01 = 1f - totalAliveRatio;
        EnergyRegenMultiplier = Mathf.Lerp(0.5f, 1f, totalAliveRatio);
        OnChargerRosterChanged?.Invoke();
    }

    private void PopulateChargersFromReferenceHierarchy()
    {
        // Falls back to an empty array so later loops see a non-null array.
        chargers = GetComponentsInChildren<SpearOfEternityChargerUnit>(includeInactive: true) ?? System.Array.Empty<SpearOfEternityChargerUnit>();
        if (referenceUnit == null && chargers.Length > 0)
        {
            referenceUnit = chargers[0];
        }
    }

    private void BindChargerHealthEvents()
    {
        // Unbinding first keeps a rebind from stacking duplicate handlers on the same health.
        UnbindChargerHealthEvents();

        foreach (SpearOfEternityChargerUnit charger in chargers)
        {
            TestHealthComponent health = charger != null ? charger.Health : null;
            if (health == null)
            {
                continue;
            }

            // The local function captures this iteration's charger, so each death handler reports
            // its own unit.
            void DeathHandler() => HandleChargerDestroyed(charger);
            void SpawnHandler() => RecalculateChargerStats();

            deathHandlers[health] = DeathHandler;
            spawnHandlers[health] = SpawnHandler;

            health.OnDeath += DeathHandler;
            health.OnSpawn += SpawnHandler;
        }
    }

    private void UnbindChargerHealthEvents()
    {
        foreach (KeyValuePair<TestHealthComponent, System.Action> entry in deathHandlers)
        {
            TestHealthComponent health = entry.Key;
            System.Action callback = entry.Value;
            // Unity's null test also skips health components destroyed since binding.
            if (health == null)
            {
                continue;
            }

            health.OnDeath -= callback;
        }

        foreach (KeyValuePair<TestHealthComponent, System.Action> entry in spawnHandlers)
        {
            TestHealthComponent health = entry.Key;
            System.Action callback = entry.Value;
            if (health == null)
            {
                continue;
            }

            health.OnSpawn -= callback;
        }

        deathHandlers.Clear();
        spawnHandlers.Clear();
    }

    private void HandleChargerDestroyed(SpearOfEternityChargerUnit charger)
    {
        // Stats are recomputed before core damage and the explosion, so roster listeners see the
        // new counts first.
        RecalculateChargerStats();

        if (boss == null || charger == null)
        {
            return;
        }

        boss.ApplySubsystemCoreDamage(charger.Health);
        boss.TryPlayPooledExplosion(charger.transform.position);
    }

    private void SetCoordinatorState(SpearOfEternityChargerUnit.ChargerState newState, bool broadcast)
    {
        // Re-requesting the current state is a no-op, so phases and timers are not restarted.
        if (state == newState)
        {
            return;
        }

        state = newState;
        stateElapsed = 0f;

        switch (state)
        {
            case SpearOfEternityChargerUnit.ChargerState.Charging:
                ChargePhase01 = 0f;
                break;
            case SpearOfEternityChargerUnit.ChargerState.Spike:
                // Spike timing uses absolute Time.time from this moment rather than stateElapsed.
                spikeStartTime = Time.time;
                SpikeUpElapsed = 0f;
                SpikeDownElapsed = 0f;
                DownHoldPhase01 = 0f;
                spikeSub2Fired = false;
                break;
            case SpearOfEternityChargerUnit.ChargerState.Rebound:
                ReboundPhase01 = 0f;
                break;
        }

        // Entry audio and OnStateChanged run before units are told, so units receive the state
        // after listeners have reacted.
        ApplyAudioAndInstantVfxForStateEnter(state, immediate: false);
        OnStateChanged?.Invoke();

        if (!broadcast)
        {
            return;
        }

        foreach (SpearOfEternityChargerUnit charger in chargers)
        {
            if (charger != null)
                charger.SetStateFromCoordinator(state);
        }
    }

    private void ForceBroadcastState()
    {
        if (chargers == null)
        {
            return;
        }

        foreach (SpearOfEternityChargerUnit charger in chargers)
        {
            if (charger != null)
                charger.SetStateFromCoordinator(state);
        }
    }

    private void ApplyOverridesToUnits()
    {
        if (chargers == null)
        {
            return;
        }

        foreach (SpearOfEternityChargerUnit charger in chargers)
        {
            if (charger == null)
            {
                continue;
            }

            if (overrideIgnoreTransition)
            {
                charger.IgnoreTransition = ignoreTransition;
            }
            if (overrideIgnoreDeath)
            {
                charger.IgnoreDeath = ignoreDeath;
            }
        }
    }

    private void TickChargingWave(float dt)
    {
        if (state != SpearOfEternityChargerUnit.ChargerState.Charging)
        {
            return;
        }

        float inversedDuration = 1f / Mathf.Max(0.01f, chargingWaveDuration);
        // Repeat wraps the phase; e.g. duration 2, phase 0.9 and dt 0.3 give 0.9 + 0.15 = 1.05,
        // stored as 0.05.
        ChargePhase01 = Mathf.Repeat(ChargePhase01 + dt * inversedDuration, 1f);
    }

    private void TickReboundWave(float dt)
    {
        if (state != SpearOfEternityChargerUnit.ChargerState.Rebound)
        {
            return;
        }

        float inversedDuration = 1f / Mathf.Max(0.01f, reboundWaveDuration);
        ReboundPhase01 = Mathf.Repeat(ReboundPhase01 + dt * inversedDuration, 1f);
    }

    private void TickSpikeSequence()
    {
        // With defaults: up 1.5 × 1.9 = 2.85 s, plus 0.25 s gap gives expandedStart 3.1 s; down 1
        // × 1.9 = 1.9 s gives expandedTotal 5.0 s.
        float expandedUpDuration = spikeUpBaseDuration * (1f + maxOffset);
        float expandedStart = expandedUpDuration + spikeGapDuration;
        float expandedDownDuration = spikeDownBaseDuration * (1f + maxOffset);
        float expandedTotal = expandedStart + expandedDownDuration;

        float elapsed = Time.time - spikeStartTime;

        if (elapsed < expandedStart)
        {
            // SpikeUpElapsed keeps rising through the gap, reaching up to expandedStart before the
            // down phase begins.
            SpikeUpElapsed = elapsed;
            SpikeDownElapsed = 0f;
            return;
        }

        // Runs on the first frame at or past expandedStart.
        if (!spikeSub2Fired)
        {
            spikeSub2Fired = true;
            SetCoreLoopPitchTarget(spikeSub2Pitch, audioPitchTransitionTime);
            PlayInstantVfxOneShot(spikeSub2DropVfxClip);
            foreach (SpearOfEternityChargerUnit charger in chargers)
            {
                if (charger != null)
                    charger.BeginSpikeSub2();
            }
        }

        if (elapsed < expandedTotal)
        {
            // Up time is held at expandedStart while the down phase counts from zero.
            SpikeUpElapsed = expandedStart;
            SpikeDownElapsed = elapsed - expandedStart;
            return;
        }

        // After expandedTotal the chargers enter DownHold, which has no timed exit and waits for
        // TriggerRebound.
        SetCoordinatorState(SpearOfEternityChargerUnit.ChargerState.DownHold, broadcast: true);
    }

    private void TickDownHold()
    {
        if (downHoldVfxDuration <= 0f)
        {
            DownHoldPhase01 = 1f;
            return;
        }

        // stateElapsed was reset on DownHold entry, so the phase reaches 1 after
        // downHoldVfxDuration seconds and stays there.
        DownHoldPhase01 = Mathf.Clamp01(stateElapsed / downHoldVfxDuration);
    }

    private void TickRebound()
    {
        // A non-positive total duration means Rebound never ends on its own; only a trigger call
        // can leave it.
        if (reboundTotalDuration <= 0f)
        {
            return;
        }

        if (stateElapsed < reboundTotalDuration)
        {
            return;
        }

        // Picks Charging or IdleUp from the last stored energy request.
        TriggerReturnToChargeOrIdle();
    }

    private void ApplyAudioAndInstantVfxForStateEnter(SpearOfEternityChargerUnit.ChargerState enteredState, bool immediate)
    {
        switch (enteredState)
        {
            case SpearOfEternityChargerUnit.ChargerState.IdleUp:
                StopCoreLoop();
                StopMovingLoop();
                break;
            case SpearOfEternityChargerUnit.ChargerState.Charging:
                StartCoreLoopIfPossible();
                StartMovingLoopIfPossible();
                SetCoreLoopPitchTarget(chargingPitch, immediate ? 0f : audioPitchTransitionTime);
                break;
            case SpearOfEternityChargerUnit.ChargerState.Spike:
                StartCoreLoopIfPossible();
                StopMovingLoop();
                // The spike pitch rise tweens over the unstretched spikeUpBaseDuration, not the
                // expanded up time.
                SetCoreLoopPitchTarget(spikeUpPitch, immediate ? 0f : spikeUpBaseDuration);
                break;
            case SpearOfEternityChargerUnit.ChargerState.DownHold:
                StopCoreLoop();
                StopMovingLoop();
                PlayInstantVfxOneShot(downHoldVfxClip);
                break;
            case SpearOfEternityChargerUnit.ChargerState.Rebound:
                StartCoreLoopIfPossible();
                StartMovingLoopIfPossible();
                SetCoreLoopPitchTarget(reboundPitch, immediate ? 0f : audioPitchTransitionTime);
                break;
        }
    }

    private void StartCoreLoopIfPossible()
    {
        if (coreLoopSource == null)
        {
            return;
        }

        if (coreLoopSource.clip == null)
        {
            return;
        }

        // Looping is forced on every start, whatever the source was configured with.
        coreLoopSource.loop = true;
        if (!coreLoopSource.isPlaying)
        {
            coreLoopSource.Play();
        }
    }

    private void StopCoreLoop()
    {
        if (coreLoopSource == null)
        {
            return;
        }

        if (coreLoopSource.isPlaying)
        {
            coreLoopSource.Stop();
        }

        // Stopping also cancels any pitch tween so it does not keep running on a silent source.
        corePitchTransitionActive = false;
    }

    private void StartMovingLoopIfPossible()
    {
        if (movingLoopSource == null)
        {
            return;
        }

        if (movingLoopSource.clip == null)
        {
            return;
        }

        movingLoopSource.loop = true;
        if (!movingLoopSource.isPlaying)
        {
            movingLoopSource.Play();
        }
    }

    private void StopMovingLoop()
    {
        if (movingLoopSource == null)
        {
            return;
        }

        if (movingLoopSource.isPlaying)
        {
            movingLoopSource.Stop();
        }
    }

    private void SetCoreLoopPitchTarget(float targetPitch, float transitionDuration)
    {
        if (coreLoopSource == null)
        {
            return;
        }

        transitionDuration = Mathf.Max(0f, transitionDuration);
        // A zero or tiny duration snaps the pitch and cancels any tween in progress.
        if (transitionDuration <= 0.0001f)
        {
            coreLoopSource.pitch = targetPitch;
            corePitchTransitionActive = false;
            return;
        }

        // Starting from the current pitch lets a retarget mid-tween continue from where the pitch
        // is now.
        corePitchTransitionFrom = coreLoopSource.pitch;
        corePitchTransitionTo = targetPitch;
        corePitchTransitionDuration = transitionDuration;
        corePitchTransitionElapsed = 0f;
        corePitchTransitionActive = true;
    }

    private void TickCoreLoopPitchTransition(float dt)
    {
        if (!corePitchTransitionActive)
        {
            return;
        }

        if (coreLoopSource == null)
        {
            corePitchTransitionActive = false;
            return;
        }

        corePitchTransitionElapsed += dt;
        // Elapsed time is divided by duration and clamped, so the pitch lands exactly on the
        // target and the tween ends.
        float normalized = corePitchTransitionDuration <= 0f
            ? 1f
            : Mathf.Clamp01(corePitchTransitionElapsed / corePitchTransitionDuration);
        coreLoopSource.pitch = Mathf.Lerp(corePitchTransitionFrom, corePitchTransitionTo, normalized);

        if (normalized >= 1f)
        {
            corePitchTransitionActive = false;
        }
    }

    private void PlayInstantVfxOneShot(AudioClip clip)
    {
        if (instantVfxSource == null)
        {
            return;
        }

        if (clip == null)
        {
            return;
        }

        // PlayOneShot lets repeated clips overlap on the same source instead of cutting each other
        // off.
        instantVfxSource.PlayOneShot(clip);
    }
}
