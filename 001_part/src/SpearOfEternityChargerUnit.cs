/*
 * Moves one charger's transform between three local heights and tints its particle groups,
 * following the state and phase values set by a shared coordinator. The coordinator changes state
 * through SetStateFromCoordinator, which runs entry side effects and starts a timed colour blend.
 * Each Update then ticks the current state: it reads the coordinator's charge, rebound or
 * down-hold phase, sets the height, and re-applies the blended colours. A stagger phase makes a
 * unit wait until the shared phase reaches its own join point, so it joins the cycle at its start
 * height. Health events scale the smoke and spark emission with damage, and a context menu fills
 * in references and VFX groups by child object name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[DisallowMultipleComponent]
public sealed class SpearOfEternityChargerUnit : MonoBehaviour
{
    /// <summary>
    /// States are set from outside through SetStateFromCoordinator, except Dead, which Update also
    /// enters on its own when health reports death and ignoreDeath is off.
    /// </summary>
    public enum ChargerState
    {
        IdleUp,
        Charging,
        Spike,
        DownHold,
        Rebound,
        Dead
    }

    [Header("Overrides (Runtime)")]
    [SerializeField] private bool ignoreTransition = false;
    [SerializeField] private bool ignoreDeath = false;

    [Header("Stagger")]
    [Range(0f, 1f)]
    [SerializeField] private float startPhase01 = 0f;

    [Header("References")]
    [SerializeField] private SpearOfEternityChargerCoordinator coordinator;

    [SerializeField] private TestHealthComponent health;
    [SerializeField] private StatusHandler statusHandler;

    [Header("Y Positions (Local)")]
    [SerializeField] private float yUp = 7.5f;
    [SerializeField] private float yHalf = 6.75f;
    [SerializeField] private float yDown = 6.0f;

    [SerializeField] private Transform animatedRoot;

    public TestHealthComponent Health => health;
    public StatusHandler StatusHandler => statusHandler;

    public bool IgnoreTransition
    {
        get => ignoreTransition;
        set => ignoreTransition = value;
    }

    public bool IgnoreDeath
    {
        get => ignoreDeath;
        set => ignoreDeath = value;
    }

    public float StartPhase01 => startPhase01;

    public ChargerState State { get; private set; } = ChargerState.IdleUp;

    [Header("DownHold Burst")]
    [SerializeField] private ParticleSystem downHoldBurstVfx;

    [Header("VFX Groups (auto-filled by context menu)")]
    [SerializeField] private VfxGroupProfile[] vfxGroups = Array.Empty<VfxGroupProfile>();
    [Min(0f)]
    [SerializeField] private float vfxColorTransitionDuration = 0.2f;

    /// <summary>
    /// The burst's shape radius and emission rate are both picked from these ranges using the
    /// coordinator's down-hold phase.
    /// </summary>
    [SerializeField] private MinMaxFloat downHoldBurstRadius = new MinMaxFloat(0.5f, 1.5f);
    [SerializeField] private MinMaxFloat downHoldBurstEmissionRate = new MinMaxFloat(10f, 40f);

    [Header("Damage VFX (Optional)")]
    [SerializeField] private ParticleSystem damageSmoke;
    [SerializeField] private ParticleSystem damageSparks;
    /// <summary>
    /// Emission rate ranges for damage smoke and sparks, picked by the 0..1 amounts that
    /// RefreshDamageVfx derives from lost health.
    /// </summary>
    [SerializeField] private MinMaxFloat smokeVfxRate = new MinMaxFloat(0f, 25f);
    [SerializeField] private MinMaxFloat sparksVfxRate = new MinMaxFloat(0f, 35f);

    /// <summary>
    /// Last height written by SetLocalY. Spike entry reads it as the start of sub-animation 1.
    /// </summary>
    private float localY;

    /// <summary>
    /// Sub-animation 1 runs until BeginSpikeSub2 sets this flag; after that only the sub 2 timer
    /// advances.
    /// </summary>
    private bool spikeSub2Active;
    private float spikeSub1Elapsed;
    private float spikeSub2Elapsed;
    private float spikeSub1StartY;

    /// <summary>
    /// Until joined, the unit stalls and checks each frame whether the coordinator phase moved from
    /// the stored last value past its join phase.
    /// </summary>
    private bool chargingJoined;
    private bool reboundJoined;
    private float chargingJoinP;
    private float reboundJoinP;
    private float lastChargeP;
    private float lastReboundP;

    /// <summary>
    /// Cached module handles into downHoldBurstVfx; writing to them changes the system.
    /// hasDownHoldBurst guards every use when no system is assigned.
    /// </summary>
    private ParticleSystem.ShapeModule downHoldShape;
    private ParticleSystem.EmissionModule downHoldEmission;
    private bool hasDownHoldBurst;

    [Serializable]
    private struct VfxGroupProfile
    {
        public string displayName;
        public ParticleSystem[] systems;

        public Color chargingColor;
        public Color spikeColor;
        public Color reboundColor;

        /// <summary>
        /// DownHold reuses the spike colour. Any state without its own field, such as IdleUp or
        /// Dead, falls back to the charging colour.
        /// </summary>
        public readonly Color GetColor(ChargerState s) => s switch
        {
            ChargerState.Charging => chargingColor,
            ChargerState.Spike => spikeColor,
            ChargerState.DownHold => spikeColor,
            ChargerState.Rebound => reboundColor,
            _ => chargingColor
        };
    }

    /// <summary>
    /// Per-group blend state: current is lerped from 'from' to 'to' as t01 goes from 0 to 1 over
    /// duration seconds.
    /// </summary>
    private struct VfxGroupRuntime
    {
        public Color current;
        public Color from;
        public Color to;
        public float t01;
        public float duration;
    }

    /// <summary>
    /// Parallel to vfxGroups by index.
    /// </summary>
    private VfxGroupRuntime[] vfxRuntime = Array.Empty<VfxGroupRuntime>();

    // ===== Sparks-only color driving =====
    [Header("Material-driven Color (Sparks)")]
    [SerializeField] private string particleMaterialColorProperty = "_Color"; // change if your shader uses a different name

    /// <summary>
    /// Groups with these display names, matched ignoring case, get their colour through the
    /// renderer's material property instead of the particle start colour.
    /// </summary>
    private const string KSparksGroupName = "Sparks";
    private const string KCircleSparksGroupName = "CircleSparks";

    /// <summary>
    /// One block is shared by every sparks renderer and refilled from each renderer before being
    /// written back.
    /// </summary>
    private MaterialPropertyBlock mpb;
    private int particleMatColorId;

    // ---------------- Unity ----------------

    private void Awake()
    {
        // Component lookups and the animated root must exist before localY, health wiring and
        // damage VFX use them.
        CacheComponentReferences();

        if (animatedRoot == null)
            animatedRoot = transform;

        localY = animatedRoot.localPosition.y;

        CacheDownHoldModules();

        // Setup material color driving
        mpb = new MaterialPropertyBlock();
        // The block and property id are created before InitializeRuntimeColorsToCurrentState,
        // whose ApplyGroupColors call writes sparks colours through them.
        particleMatColorId = Shader.PropertyToID(particleMaterialColorProperty);

        WireHealth();
        RefreshDamageVfx();

        // The runtime array must match vfxGroups before the initializer indexes it per group.
        EnsureVfxRuntimeSize();
        InitializeRuntimeColorsToCurrentState();
        // Called directly because State starts as IdleUp and SetStateFromCoordinator returns early
        // on an unchanged state, so the idle entry effects would otherwise never run.
        ApplyStateEnterSideEffects(State);
    }

    private void OnDestroy()
    {
        // Removes the handlers so the health events no longer call into this destroyed unit.
        UnwireHealth();
    }

    private void Update()
    {
        float dt = Time.deltaTime;

        // Death overrides every state: while health is dead and ignoreDeath is off, the unit
        // enters Dead once and then only ticks Dead, skipping the switch.
        if (health && health.IsDead && !ignoreDeath)
        {
            if (State != ChargerState.Dead)
                SetStateFromCoordinator(ChargerState.Dead);

            TickDead(dt);
            return;
        }

        switch (State)
        {
            case ChargerState.IdleUp: TickIdleUp(dt); break;
            case ChargerState.Charging: TickCharging(dt); break;
            case ChargerState.Spike: TickSpike(dt); break;
            case ChargerState.DownHold: TickDownHold(dt); break;
            case ChargerState.Rebound: TickRebound(dt); break;
            case ChargerState.Dead: TickDead(dt); break;
        }
    }

    // ---------------- Public API ----------------

    /// <summary>
    /// Called by the coordinator to take ownership of this unit and rewire its health.
    /// </summary>
    public void Initialise(SpearOfEternityChargerCoordinator owner)
    {
        // Unsubscribing first keeps one subscription per health event, because Awake may already
        // have wired the same handlers and WireHealth adds them again below.
        UnwireHealth();
        coordinator = owner;

        CacheComponentReferences();

        if (animatedRoot == null)
            animatedRoot = transform;

        localY = animatedRoot.localPosition.y;
        WireHealth();
        RefreshDamageVfx();
    }

    /// <summary>
    /// Forwards max HP and shield to the health component; does nothing when none is assigned.
    /// </summary>
    public void Initialise(int maxHp, int shield = 0)
    {
        if (health != null)
            health.Initialise(maxHp, shield);
    }

    public void SetStateFromCoordinator(ChargerState newState)
    {
        // Re-sending the current state is ignored, so entry effects such as resetting join or
        // spike timers run once per real change.
        if (State == newState) return;

        State = newState;
        ApplyStateEnterSideEffects(State);

        // Each group blends from the colour it currently shows toward the new state's colour. For
        // example, 0.2 s at 0.05 s per frame takes four ticks.
        BeginGroupColorTransition(GetColorPhaseForState(State), vfxColorTransitionDuration);
    }

    /// <summary>
    /// Starts the second spike sub-animation (moving down).
    /// </summary>
    public void BeginSpikeSub2()
    {
        // This only switches the spike tick to sub-animation 2 and restarts its timer; sub 2 lerps
        // from yUp toward yDown.
        spikeSub2Active = true;
        spikeSub2Elapsed = 0f;
    }

    // ---------------- State entry ----------------

    private void ApplyStateEnterSideEffects(ChargerState s)
    {
        switch (s)
        {
            case ChargerState.IdleUp:
                StopAllGroupParticles();
                StopVfx(downHoldBurstVfx);
                break;

            case ChargerState.Charging:
                // The coordinator's phase at entry becomes the baseline, so only a crossing after
                // entry counts as joining.
                chargingJoined = false;
                chargingJoinP = ComputeJoinP01(startPhase01);
                lastChargeP = coordinator != null ? coordinator.ChargePhase01 : 0f;

                PlayAllGroupParticles();
                StopVfx(downHoldBurstVfx);
                break;

            case ChargerState.Spike:
                // Spike restarts at sub-animation 1, starting from whatever height the previous
                // state left.
                spikeSub2Active = false;
                spikeSub1Elapsed = 0f;
                spikeSub2Elapsed = 0f;
                spikeSub1StartY = localY;

                PlayAllGroupParticles();
                StopVfx(downHoldBurstVfx);
                break;

            case ChargerState.DownHold:
                // We do NOT reset spike elapsed timers here.
                PlayAllGroupParticles();
                PlayVfx(downHoldBurstVfx);
                // Starts the burst at the t01 = 0 end of its ranges; after that TickDownHold
                // follows the coordinator phase.
                ApplyDownHoldBurst(0f);
                // Force the transform to the down position on entry so the "stall" is immediate and full-quality.
                SetLocalY(yDown);
                break;

            case ChargerState.Rebound:
                reboundJoined = false;
                reboundJoinP = ComputeJoinP01(startPhase01);
                lastReboundP = coordinator != null ? coordinator.ReboundPhase01 : 0f;

                PlayAllGroupParticles();
                StopVfx(downHoldBurstVfx);
                break;

            case ChargerState.Dead:
                StopAllGroupParticles();
                StopVfx(downHoldBurstVfx);
                break;
        }
    }

    /// <summary>
    /// IdleUp and Dead map to Charging, so entering either blends toward the charging colours;
    /// GetColor then turns DownHold into the spike colour.
    /// </summary>
    private static ChargerState GetColorPhaseForState(ChargerState s)
    {
        return s switch
        {
            ChargerState.Spike => ChargerState.Spike,
            ChargerState.DownHold => ChargerState.DownHold,
            ChargerState.Rebound => ChargerState.Rebound,
            _ => ChargerState.Charging
        };
    }

    // ---------------- Tick handlers ----------------

    private void TickIdleUp(float dt)
    {
        SetLocalY(yUp);
        TickGroupColorTransition(dt);
        ApplyGroupColors();
    }

    private void TickCharging(float dt)
    {
        // Without a coordinator the phase stays 0. A unit whose join phase is 0 then joins through
        // the equal-phase case of PhaseCrossed, and every other unit stalls at yUp.
        float coordP = coordinator != null ? coordinator.ChargePhase01 : 0f;

        if (!chargingJoined)
        {
            if (PhaseCrossed(lastChargeP, coordP, chargingJoinP))
                chargingJoined = true;

            lastChargeP = coordP;

            // Stall at yUp until joined
            SetLocalY(yUp);

            TickGroupColorTransition(dt);
            ApplyGroupColors();
            return;
        }

        // Adding the stagger back cancels the join phase. With startPhase01 = 0.25 the unit joins
        // when the coordinator passes 0.75; u01 then wraps to 0, so the bob starts exactly at yUp.
        float u01 = Mathf.Repeat(coordP + startPhase01, 1f);
        float animY = ComputePingPongSinusoidY(yUp, yHalf, u01);
        SetLocalY(animY);

        TickGroupColorTransition(dt);
        ApplyGroupColors();
    }

    private void TickSpike(float dt)
    {
        if (!spikeSub2Active)
        {
            // Sub-animation 1: current Y -> yUp over 1.5s * (1 + clamp01(startPhase01))
            spikeSub1Elapsed += dt;

            // With startPhase01 = 0.5, d1 is 2.25 s and d2 is 1.5 s, so units with larger offsets
            // take longer to arrive.
            float d1 = 1.5f * (1f + Mathf.Clamp01(startPhase01));
            float t01 = d1 <= 0f ? 1f : Mathf.Clamp01(spikeSub1Elapsed / d1);

            float y = Mathf.Lerp(spikeSub1StartY, yUp, t01);
            SetLocalY(y);

            if (t01 >= 1f)
                SetLocalY(yUp);
        }
        else
        {
            // Sub-animation 2: yUp -> yDown over 1.0s * (1 + clamp01(startPhase01))
            spikeSub2Elapsed += dt;

            float d2 = 1f * (1f + Mathf.Clamp01(startPhase01));
            float t01 = d2 <= 0f ? 1f : Mathf.Clamp01(spikeSub2Elapsed / d2);

            float y = Mathf.Lerp(yUp, yDown, t01);
            SetLocalY(y);
        }

        TickGroupColorTransition(dt);
        ApplyGroupColors();
    }

    private void TickDownHold(float dt)
    {
        SetLocalY(yDown);

        // Burst scaled off coordinator
        float t01 = coordinator != null ? coordinator.DownHoldPhase01 : 0f;
        // Radius and rate follow the coordinator phase every frame; without a coordinator they
        // stay at their t01 = 0 values.
        ApplyDownHoldBurst(t01);

        TickGroupColorTransition(dt);
        ApplyGroupColors();
    }

    private void TickRebound(float dt)
    {
        float coordP = coordinator != null ? coordinator.ReboundPhase01 : 0f;

        if (!reboundJoined)
        {
            if (PhaseCrossed(lastReboundP, coordP, reboundJoinP))
                reboundJoined = true;

            lastReboundP = coordP;

            // Stall at yDown until joined
            SetLocalY(yDown);

            TickGroupColorTransition(dt);
            ApplyGroupColors();
            return;
        }

        // Same join alignment as charging, so the bob starts at yDown and reaches yHalf at
        // mid-cycle.
        float u01 = Mathf.Repeat(coordP + startPhase01, 1f);
        float animY = ComputePingPongSinusoidY(yDown, yHalf, u01);
        SetLocalY(animY);

        TickGroupColorTransition(dt);
        ApplyGroupColors();
    }

    private void TickDead(float dt)
    {
        // Holds at yDown and finishes any colour blend toward the charging colours. StopVfx
        // returns at once when the burst is not playing.
        SetLocalY(yDown);

        TickGroupColorTransition(dt);
        ApplyGroupColors();
        StopVfx(downHoldBurstVfx);
    }

    // ---------------- Helpers ----------------

    private void SetLocalY(float y)
    {
        // Only the y component changes; x and z of the root's local position are kept.
        localY = y;

        Vector3 p = animatedRoot.localPosition;
        p.y = localY;
        animatedRoot.localPosition = p;
    }

    /// <summary>
    /// Join point is one cycle minus the wrapped offset: 0.25 gives 0.75, and 0 gives Repeat(1, 1)
    /// = 0.
    /// </summary>
    private static float ComputeJoinP01(float offset01) => Mathf.Repeat(1f - Mathf.Repeat(offset01, 1f), 1f);

    /// <summary>
    /// Reports whether targetP lies in the half-open span (prevP, curP], treating a decrease as
    /// wrapping through 1. Prev 0.2 to 0.4 with target 0.3 is true. Prev 0.9 to 0.1 with target 0.0
    /// is true through the wrap branch. Target 0.9 with prev 0.9 is false, because the start is
    /// excluded.
    /// </summary>
    private static bool PhaseCrossed(float prevP, float curP, float targetP)
    {
        prevP = Mathf.Repeat(prevP, 1f);
        curP = Mathf.Repeat(curP, 1f);
        targetP = Mathf.Repeat(targetP, 1f);

        // No movement counts as crossing only when the phase sits exactly on the target.
        if (Mathf.Approximately(curP, prevP))
            return Mathf.Approximately(curP, targetP);

        if (prevP < curP)
            return targetP > prevP && targetP <= curP;

        return targetP > prevP || targetP <= curP;
    }

    /// <summary>
    /// Raised-cosine ping-pong: u = 0 gives yA, 0.5 gives yB and 1 returns to yA. With yUp 7.5 and
    /// yHalf 6.75, u = 0.25 gives s = 0.5 and y = 7.125. The motion slows to zero at both ends.
    /// </summary>
    private static float ComputePingPongSinusoidY(float yA, float yB, float u01)
    {
        float u = Mathf.Repeat(u01, 1f);
        float s = 0.5f - 0.5f * Mathf.Cos(2f * Mathf.PI * u);
        return Mathf.Lerp(yA, yB, s);
    }

    // ---------------- VFX colors ----------------

    private void EnsureVfxRuntimeSize()
    {
        // Reallocating drops all existing entries, leaving every group at default values until it
        // is initialised or a transition begins.
        if (vfxRuntime.Length == vfxGroups.Length) return;
        vfxRuntime = new VfxGroupRuntime[vfxGroups.Length];
    }

    /// <summary>
    /// Snaps every group straight to its current-state colour, with t01 set to 1 so that ticks hold
    /// it instead of blending.
    /// </summary>
    private void InitializeRuntimeColorsToCurrentState()
    {
        var colorPhase = GetColorPhaseForState(State);

        for (int i = 0; i < vfxGroups.Length; i++)
        {
            Color c = vfxGroups[i].GetColor(colorPhase);
            vfxRuntime[i].current = c;
            vfxRuntime[i].from = c;
            vfxRuntime[i].to = c;
            vfxRuntime[i].t01 = 1f;
            vfxRuntime[i].duration = Mathf.Max(0.001f, vfxColorTransitionDuration);
        }

        ApplyGroupColors();
    }

    private void BeginGroupColorTransition(ChargerState phase, float duration)
    {
        EnsureVfxRuntimeSize();
        // The 0.001 s floor keeps the step finite, so a zero duration completes in a single tick.
        float d = Mathf.Max(0.001f, duration);

        for (int i = 0; i < vfxGroups.Length; i++)
        {
            // Starting from current rather than the old target lets a change during an unfinished
            // blend continue from the colour on screen.
            vfxRuntime[i].from = vfxRuntime[i].current;
            vfxRuntime[i].to = vfxGroups[i].GetColor(phase);
            vfxRuntime[i].t01 = 0f;
            vfxRuntime[i].duration = d;
        }
    }

    private void TickGroupColorTransition(float dt)
    {
        if (vfxRuntime.Length == 0) return;

        for (int i = 0; i < vfxRuntime.Length; i++)
        {
            // A finished blend keeps writing its target, so the colour stays steady once t01
            // reaches 1.
            if (vfxRuntime[i].t01 >= 1f)
            {
                vfxRuntime[i].current = vfxRuntime[i].to;
                continue;
            }

            float step = dt / Mathf.Max(0.001f, vfxRuntime[i].duration);
            vfxRuntime[i].t01 = Mathf.Clamp01(vfxRuntime[i].t01 + step);
            vfxRuntime[i].current = Color.Lerp(vfxRuntime[i].from, vfxRuntime[i].to, vfxRuntime[i].t01);
        }
    }

    private void ApplyGroupColors()
    {
        for (int i = 0; i < vfxGroups.Length; i++)
        {
            var group = vfxGroups[i];
            var systems = group.systems;
            if (systems == null) continue;

            // Groups without a runtime entry fall back to white.
            Color c = i < vfxRuntime.Length ? vfxRuntime[i].current : Color.white;

            bool isSparksGroup =
                string.Equals(group.displayName, KSparksGroupName, StringComparison.OrdinalIgnoreCase) ||
                string.Equals(group.displayName, KCircleSparksGroupName, StringComparison.OrdinalIgnoreCase);

            for (int j = 0; j < systems.Length; j++)
            {
                var ps = systems[j];
                if (ps == null) continue;

                // Sparks groups are tinted through the material colour, which also affects live
                // particles. Other groups set the start colour, which applies only to particles
                // emitted from then on.
                if (isSparksGroup)
                {
                    ApplyParticleMaterialColor(ps, c);
                }
                else
                {
                    var main = ps.main;
                    main.startColor = c;
                }
            }
        }
    }

    private void ApplyParticleMaterialColor(ParticleSystem ps, Color c)
    {
        if (ps == null) return;

        var psr = ps.GetComponent<ParticleSystemRenderer>();
        if (psr == null) return;

        // Reading the renderer's block first keeps its other properties, since the shared block
        // still holds the previous renderer's values.
        psr.GetPropertyBlock(mpb);
        mpb.SetColor(particleMatColorId, c);
        psr.SetPropertyBlock(mpb);
    }

    private void PlayAllGroupParticles()
    {
        for (int i = 0; i < vfxGroups.Length; i++)
        {
            var systems = vfxGroups[i].systems;
            if (systems == null) continue;
            // PlayVfx skips systems that are already playing, so repeated state entries don't
            // restart running effects.
            foreach (var ps in systems) PlayVfx(ps);
        }
    }

    private void StopAllGroupParticles()
    {
        for (int i = 0; i < vfxGroups.Length; i++)
        {
            var systems = vfxGroups[i].systems;
            if (systems == null) continue;
            foreach (var ps in systems)
            {
                if (ps == null) continue;
                // Idle and death clear group particles immediately, unlike StopVfx, which lets
                // already emitted particles finish.
                ps.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
            }
        }
    }

    // ---------------- DownHold burst ----------------

    private void ApplyDownHoldBurst(float t01)
    {
        if (!hasDownHoldBurst) return;

        // Both values use the same t01, so radius and rate track the coordinator phase together.
        float radius = downHoldBurstRadius.Lerp01(t01);
        float rate = downHoldBurstEmissionRate.Lerp01(t01);

        downHoldShape.radius = radius;
        downHoldEmission.rateOverTime = rate;
    }

    private void CacheDownHoldModules()
    {
        if (downHoldBurstVfx == null)
        {
            hasDownHoldBurst = false;
            return;
        }

        downHoldShape = downHoldBurstVfx.shape;
        downHoldEmission = downHoldBurstVfx.emission;
        hasDownHoldBurst = true;
    }

    private static void PlayVfx(ParticleSystem ps)
    {
        if (ps == null) return;
        if (ps.isPlaying) return;
        ps.Play(true);
    }

    private static void StopVfx(ParticleSystem ps)
    {
        if (ps == null) return;
        if (!ps.isPlaying) return;
        // StopEmitting lets particles that are already alive run out their lifetime.
        ps.Stop(true, ParticleSystemStopBehavior.StopEmitting);
    }

    // ---------------- Health wiring ----------------

    private void WireHealth()
    {
        // Without a health component nothing is subscribed, and the damage VFX stay at the
        // full-health rates.
        if (health == null) return;

        health.CurrentHPChanged += HandleHealthChanged;
        health.OnDeath += HandleDeath;
        health.OnSpawn += HandleSpawn;
    }

    private void UnwireHealth()
    {
        if (health == null) return;

        health.CurrentHPChanged -= HandleHealthChanged;
        health.OnDeath -= HandleDeath;
        health.OnSpawn -= HandleSpawn;
    }

    /// <summary>
    /// All three events recompute damage VFX from current and max HP; the event arguments are not
    /// used.
    /// </summary>
    private void HandleHealthChanged(int oldValue, int newValue) => RefreshDamageVfx();
    private void HandleDeath() => RefreshDamageVfx();
    private void HandleSpawn() => RefreshDamageVfx();

    private void RefreshDamageVfx()
    {
        // Full health, or no health component at all, uses the 0 end of both rate ranges.
        if (health == null || health.CurrentHP == health.MaxHP)
        {
            SetDamageVfxRate01(0f, 0f);
            return;
        }

        int maxHp = health.MaxHP;
        // A non-positive max HP counts as zero health, that is, full damage.
        float hp01 = maxHp > 0 ? (float)health.CurrentHP / maxHp : 0f;
        hp01 = Mathf.Clamp01(hp01);

        // More damage => higher rates
        float damage01 = 1f - hp01;

        // Smoke saturates at 80% damage, and sparks start only past 50%. At 30 of 100 HP, damage
        // is 0.7, giving smoke 0.875 and sparks 0.4. At 80 of 100 HP, smoke is 0.25 and sparks
        // clamp to 0.
        float smoke01 = Mathf.Clamp01(damage01 * 1.25f);
        float sparks01 = Mathf.Clamp01((damage01 - 0.5f) * 2f);

        SetDamageVfxRate01(smoke01, sparks01);
    }

    private void SetDamageVfxRate01(float smoke01, float sparks01)
    {
        // Either damage system may be absent; each one is written only when assigned.
        if (damageSmoke)
        {
            var em = damageSmoke.emission;
            em.rateOverTime = smokeVfxRate.Lerp01(smoke01);
        }

        if (damageSparks)
        {
            var em = damageSparks.emission;
            em.rateOverTime = sparksVfxRate.Lerp01(sparks01);
        }
    }

    // ---------------- Auto-assign ----------------

    [ContextMenu("Auto Assign References + VFX Groups")]
    public void AutoAssignAll()
    {
        // Unlike CacheComponentReferences, this overwrites health, the status handler and the
        // animated root even when they are already set. The coordinator is filled only when
        // missing.
        health = GetComponent<TestHealthComponent>();
        statusHandler = health != null ? health.StatusHandler : GetComponent<StatusHandler>();
        animatedRoot = transform;

        if (coordinator == null)
            coordinator = GetComponentInParent<SpearOfEternityChargerCoordinator>();

        // A new group name is appended with white colours. An existing group, matched ignoring
        // case, keeps its colours and only receives the newly found systems. Names with no
        // matching child are skipped.
        AssignVfxGroup(ref vfxGroups, "DarkSparks");
        // This name, like CircleSparks below, matches a sparks constant, so the group is tinted
        // through the material property.
        AssignVfxGroup(ref vfxGroups, "Sparks");
        AssignVfxGroup(ref vfxGroups, "Sides");
        AssignVfxGroup(ref vfxGroups, "Light");
        AssignVfxGroup(ref vfxGroups, "CircleSparks");
        AssignVfxGroup(ref vfxGroups, "Smoke");

        AssignNamedRootParticleSystemsGroup(
            ref vfxGroups,
            "Magic Circles",
            new[] { "Inner Magic Circle", "Outer Magic Circle" }
        );

        AssignNamedRootParticleSystemsGroup(
            ref vfxGroups,
            "Charger Core",
            new[] { "Charger Core" }
        );

        downHoldBurstVfx = FindFirstParticleSystemByName("DownHoldBurst");
        damageSmoke = FindFirstParticleSystemByName("DamageSmoke");
        damageSparks = FindFirstParticleSystemByName("DamageSparks");

        // Re-caches the burst modules and resizes the runtime colour array to fit the possibly
        // grown group list.
        CacheDownHoldModules();
        EnsureVfxRuntimeSize();
    }

    private void AssignVfxGroup(ref VfxGroupProfile[] groups, string objectName)
    {
        var systems = FindParticleSystemsByName(objectName);
        if (systems.Length == 0) return;

        int idx = FindGroupIndex(groups, objectName);

        if (idx < 0)
        {
            int oldLen = groups.Length;
            // Array.Resize allocates a new array, and the ref parameter hands it back to
            // vfxGroups.
            Array.Resize(ref groups, oldLen + 1);
            groups[oldLen] = new VfxGroupProfile
            {
                displayName = objectName,
                systems = systems,
                chargingColor = Color.white,
                spikeColor = Color.white,
                reboundColor = Color.white
            };
        }
        else
        {
            var existing = groups[idx];
            existing.systems = systems;
            groups[idx] = existing;
        }
    }

    private static int FindGroupIndex(VfxGroupProfile[] groups, string displayName)
    {
        for (int i = 0; i < groups.Length; i++)
        {
            if (string.Equals(groups[i].displayName, displayName, StringComparison.OrdinalIgnoreCase))
                return i;
        }
        return -1;
    }

    private ParticleSystem[] FindParticleSystemsByName(string exactGameObjectName)
    {
        var collected = new List<ParticleSystem>(8);

        // Includes inactive children and compares whole object names ignoring case, so every child
        // with that name joins the group.
        var all = GetComponentsInChildren<ParticleSystem>(true);
        collected.AddRange(
            all.Where(ps => ps != null)
               .Where(ps => string.Equals(ps.gameObject.name, exactGameObjectName, StringComparison.OrdinalIgnoreCase))
        );

        return collected.ToArray();
    }

    private ParticleSystem FindFirstParticleSystemByName(string exactGameObjectName)
    {
        var all = GetComponentsInChildren<ParticleSystem>(true);
        return all.Where(ps => ps != null)
            .FirstOrDefault(ps => string.Equals(ps.gameObject.name, exactGameObjectName, StringComparison.OrdinalIgnoreCase));
    }

    private void AssignNamedRootParticleSystemsGroup(ref VfxGroupProfile[] groups, string displayName, IReadOnlyList<string> rootNames)
    {
        // Takes at most one system per named root. Roots that aren't found are dropped, and
        // nothing changes when none is found.
        var systems = new List<ParticleSystem>(rootNames.Count);

        systems.AddRange(
            rootNames.Select(FindParticleSystemByRootName)
                     .Where(ps => ps != null)
        );

        if (systems.Count == 0) return;

        int idx = FindGroupIndex(groups, displayName);

        if (idx < 0)
        {
            int oldLen = groups.Length;
            Array.Resize(ref groups, oldLen + 1);
            groups[oldLen] = new VfxGroupProfile
            {
                displayName = displayName,
                systems = systems.ToArray(),
                chargingColor = Color.white,
                spikeColor = Color.white,
                reboundColor = Color.white
            };
        }
        else
        {
            var existing = groups[idx];
            existing.systems = systems.ToArray();
            groups[idx] = existing;
        }
    }

    private ParticleSystem FindParticleSystemByRootName(string rootName)
    {
        var rootTransform = FindFirstTransformByName(rootName);
        if (rootTransform == null) return null;

        // Prefers a system on the root itself; otherwise takes the first one beneath it, including
        // inactive ones.
        var directPS = rootTransform.GetComponent<ParticleSystem>();
        return directPS != null ? directPS : rootTransform.GetComponentInChildren<ParticleSystem>(true);
    }

    private Transform FindFirstTransformByName(string exactTransformName)
    {
        var all = GetComponentsInChildren<Transform>(true);
        // Searches this object and all its descendants, including inactive ones, and returns the
        // first name match ignoring case.
        return all.FirstOrDefault(t => t != null && string.Equals(t.name, exactTransformName, StringComparison.OrdinalIgnoreCase));
    }

    private void CacheComponentReferences()
    {
        // Fills only references that are missing; the status handler comes from health first, then
        // from this object.
        if (health == null)
            health = GetComponent<TestHealthComponent>();

        if (statusHandler != null)
            return;

        if (health != null)
            statusHandler = health.StatusHandler;

        if (statusHandler == null)
            statusHandler = GetComponent<StatusHandler>();
    }
}
