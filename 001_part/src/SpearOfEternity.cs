/*
 * Runs a multi-part boss. When its BossController is initialised, it scales health, cooldowns and
 * energy to the preset difficulty and starts its helper components. After that, each frame it
 * regenerates an energy pool, keeps the charger coordinator's charging state in step with that
 * energy and drives the thruster visuals. The three skills are gated on energy and spend it only
 * once their component accepts the start. Health events from thruster groups and the heat sink
 * update movement and weapon multipliers and a damage score that decides whether the boss is fully
 * exposed, which in turn switches damage-taken modifiers. Update does nothing until
 * InitialiseFromBossController has completed, and state is reported to listeners as 0..1 fractions
 * through events.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The RequireComponent attributes make Unity add SpearOfEternityMobility and StatusHandler to the
/// same GameObject, so the GetComponent fallbacks in Awake and CacheSubsystemReferences can find
/// them when the inspector fields are empty.
/// </summary>
[DisallowMultipleComponent]
[RequireComponent(typeof(SpearOfEternityMobility))]
[RequireComponent(typeof(StatusHandler))]
public sealed class SpearOfEternity : MonoBehaviour, IStatModSource, IWeaponUser
{
    /// <summary>
    /// Fixed identifier returned through the IStatModSource contract; every instance of this boss
    /// reports the same value.
    /// </summary>
    public string SourceId => "Boss_SpearOfEternity";

    //Inspector Variables
    //Thrusters - Back Groups
    [Header("Thrusters - Back Groups")]
    [SerializeField] private ThrusterGroupSubsystem backCenterLeft;
    [SerializeField] private ThrusterGroupSubsystem backCenterRight;
    [SerializeField] private ThrusterGroupSubsystem backLeft;
    [SerializeField] private ThrusterGroupSubsystem backRight;

    //Thrusters - Control Groups
    [Header("Thrusters - Control Groups")]
    [SerializeField] private ThrusterGroupSubsystem sideLeft;
    [SerializeField] private ThrusterGroupSubsystem sideRight;
    [SerializeField] private ThrusterGroupSubsystem underside;
    [SerializeField] private ThrusterGroupSubsystem leftUpperSide;
    [SerializeField] private ThrusterGroupSubsystem rightUpperSide;

    //Thrusters - Visual Driving
    [Header("Thrusters - Visual Driving")]
    [SerializeField] private bool driveThrustersInUpdate = true;

    //Dynamic Thruster Intensity (0..1 + signed axes)
    [Range(0.0f, 1.0f)]
    [SerializeField] private float thrusterSpeed01;

    /// <summary>
    /// The signed yaw and pitch inputs, together with thrusterSpeed01 and
    /// useFlareIntensityOverride, are the base inputs for DriveThrusterVisuals; all four are
    /// replaced while a mobility thruster override is active.
    /// </summary>
    [Range(-1.0f, 1.0f)]
    [SerializeField] private float thrusterYaw;

    [Range(-1.0f, 1.0f)]
    [SerializeField] private float thrusterPitch;

    //Thruster Override Options
    [Tooltip("When enabled, applies Flare() after EvaluateInput each frame as an intensity override.")]
    [SerializeField] private bool useFlareIntensityOverride;

    //Energy Settings
    [Header("Energy")]
    [Min(0f)]
    [SerializeField] private float maxEnergy = 1000.0f;

    /// <summary>
    /// This value and maxEnergy are overwritten from SpearOfEternityDifficultyUtility during
    /// initialisation, so the inspector values matter only before that point.
    /// </summary>
    [Min(0f)]
    [SerializeField] private float baseEnergyRegenPerSecond = 25.0f;


    //Energy Costs (Skills)
    [Header("Energy Costs")]
    [Min(0f)]
    [SerializeField] private float orbitBreakerEnergyCost = 400.0f;

    /// <summary>
    /// ApplyPresetEnergyScaling leaves this cost as set in the inspector, while the orbit breaker
    /// and main cannon costs are rescaled for difficulty.
    /// </summary>
    [Min(0f)]
    [SerializeField] private float repositionEnergyCost = 150.0f;

    /// <summary>
    /// The difficulty resolver receives this inspector value as its input, so the value set here is
    /// the base that gets scaled.
    /// </summary>
    [Min(0f)]
    [SerializeField] private float mainCannonEnergyCost = 250.0f;

    //Main Cannon Throttling from Heat Sink
    [Header("Weapon Scaling (Heat Sink)")]
    [Min(0f)]
    [SerializeField] private float mainCannonCooldownPenalty = 0.75f; // +75% CD when heat sink dead

    /// <summary>
    /// Both penalties scale with the heat sink's missing health fraction. For example, at 50% heat
    /// sink health the cannon cooldown multiplier is 1 + 0.75 × 0.5 = 1.375 and the fire rate
    /// multiplier is 1 − 0.35 × 0.5 = 0.825.
    /// </summary>
    [Range(0f, 1f)]
    [SerializeField] private float allWeaponsFireRatePenalty = 0.35f; // -35% turret fire rate when heat sink dead

    //Subsystem Coordinators
    [Header("Subsystems")]
    [SerializeField] private SpearOfEternityMobility mobility;
    [SerializeField] private StatusHandler statusHandler;

    /// <summary>
    /// Any of these fields left empty in the inspector is filled by CacheSubsystemReferences from
    /// the same GameObject during Awake.
    /// </summary>
    [SerializeField] private SpearOfEternityAI ai;
    [SerializeField] private SpearOfEternityChargerCoordinator chargerCoordinator;

    [SerializeField] private SpearOfEternityMainCannon mainCannon;
    [SerializeField] private SpearOfEternityOrbitBreaker orbitBreaker;
    [SerializeField] private SpearOfEternityReposition reposition;

    [SerializeField] private SpearOfEternityTurretCoordinator turretCoordinator;
    /// <summary>
    /// The controller supplies the difficulty rank, player target and health, and the scene manager
    /// used for combat-target registration and pooled explosions. It also receives NotifyReady and
    /// NotifyDefeated.
    /// </summary>
    [SerializeField] private BossController bossController;

    /// <summary>
    /// Used only when no bossController exists; otherwise PlayerTarget reads the controller live.
    /// SyncPlayerTargetBindings keeps this field and playerHealth matched to the resolved values
    /// each frame.
    /// </summary>
    private Transform cachedPlayerTarget;
    private TestHealthComponent playerHealth;

    //Subsystem Health Components
    [Header("Heat Sink")]
    [SerializeField] private TestHealthComponent heatSinkHealth;
    /// <summary>
    /// Emission rates of both systems are set by RefreshHeatSinkDamageVfx from the heat sink's
    /// health fraction.
    /// </summary>
    [SerializeField] private ParticleSystem heatSinkSmokeVfx;
    [SerializeField] private ParticleSystem heatSinkSparksVfx;

    //Core Health Components
    [Header("Boss Core Health (boss state damage modifiers apply here)")]
    [SerializeField] private TestHealthComponent bossCoreHealth;

    //Modifier Names
    private const string GuardedBuffName = "SpearOfEternity_Shielded";
    /// <summary>
    /// These names are the keys SetModifierActive uses to find and remove a modifier. The same
    /// overload name is used on the boss's own handler and on every subsystem handler.
    /// </summary>
    private const string OverloadDebuffName = "SpearOfEternity_Overload";
    private const string ReboundDebuffName = "SpearOfEternity_Rebound";
    /// <summary>
    /// Each HP scaling name labels the flat MaxHP modifier that ApplyHealthScalingModifier attaches
    /// to one health component's StatusHandler.
    /// </summary>
    private const string CoreHpScalingModifierName = "SpearOfEternity_CoreHpScaling";
    private const string HeatSinkHpScalingModifierName = "SpearOfEternity_HeatSinkHpScaling";
    private const string ChargerHpScalingModifierName = "SpearOfEternity_ChargerHpScaling";
    private const string ThrusterHpScalingModifierName = "SpearOfEternity_ThrusterHpScaling";

    //Public Properties
    //Energy Source
    public float CurrentEnergy { get; private set; }
    /// <summary>
    /// After initialisation this returns the difficulty-resolved maximum, not the inspector value.
    /// </summary>
    public float MaxEnergy => maxEnergy;

    //Skill Default Energy Costs
    public float OrbitBreakerEnergyCost => OrbitBreaker ? orbitBreakerEnergyCost : 0.0f;
    /// <summary>
    /// The reported costs drop to 0 when the skill component is missing, but CanStartOrbitBreaker
    /// and CanStartReposition compare CurrentEnergy against the raw fields instead.
    /// </summary>
    public float RepositionEnergyCost => Reposition ? repositionEnergyCost : 0.0f;
    public float MainCannonEnergyCost => mainCannonEnergyCost;

    /// <summary>
    /// Prefers the controller's current target, so a target change on the controller is visible
    /// here at once; the cached value is used only when there is no controller.
    /// </summary>
    public Transform PlayerTarget => bossController ? bossController.PlayerTarget : cachedPlayerTarget;

    //Mobility Exposed Values
    public Transform BossRoot { get; private set; }
    /// <summary>
    /// Filled in Awake from GetComponent and may stay null. Thruster groups and the heat sink use
    /// this body when they are registered as marker targets.
    /// </summary>
    public Rigidbody BossRigidbody { get; private set; }

    //Mobility Multipliers
    public float ForwardSpeedMultiplier { get; private set; } = 1.0f;
    /// <summary>
    /// Each thrust multiplier is a 0..1 output taken from the thruster groups, and
    /// EvaluateFullyExposed clamps each to 0..1 when it scores them. EnergyRegenMultiplier comes
    /// from the charger coordinator, and the two weapon multipliers come from the heat sink's
    /// health.
    /// </summary>
    public float PitchUpMultiplier { get; private set; } = 1.0f;
    public float PitchDownMultiplier { get; private set; } = 1.0f;
    public float YawLeftMultiplier { get; private set; } = 1.0f;
    public float YawRightMultiplier { get; private set; } = 1.0f;
    public float EnergyRegenMultiplier { get; private set; } = 1.0f;
    public float AllWeaponsFireRateMultiplier { get; private set; } = 1.0f;
    public float MainCannonCooldownMultiplier { get; private set; } = 1.0f;

    //Subsystems Public Access
    public SpearOfEternityMobility Mobility => mobility;
    public StatusHandler StatusHandler => statusHandler;
    public SpearOfEternityAI AI => ai;
    public SpearOfEternityMainCannon MainCannon => mainCannon;
    public SpearOfEternityOrbitBreaker OrbitBreaker => orbitBreaker;
    public SpearOfEternityReposition Reposition => reposition;
    public TestHealthComponent BossCoreHealth => bossCoreHealth;

    //IStatModSource Values
    public bool IsServerControlled => true;
    /// <summary>
    /// Returns null, so this source exposes no NetworkObject through the interface.
    /// </summary>
    public Unity.Netcode.NetworkObject NetworkObjectReference => null;
    /// <summary>
    /// Falls back to this component's own transform while BossRoot is unset; Awake sets BossRoot to
    /// that same transform.
    /// </summary>
    public Transform Transform => BossRoot != null ? BossRoot : transform;
    public Team Team => Team.Undefined;

    /// <summary>
    /// Always null for this boss; ArcadeSceneManager below is read from the controller instead.
    /// </summary>
    public DemoFlightSceneManager DemoFlightManager => null;
    public ArcadeSceneManager ArcadeSceneManager => bossController ? bossController.SceneManager : null;

    //Global State
    public bool FullyExposed { get; private set; }
    /// <summary>
    /// Stays at F until InitialiseFromBossController copies the controller's rank. Every difficulty
    /// resolver call reads this property.
    /// </summary>
    public DifficultyRank PresetDifficultyRank { get; private set; } = DifficultyRank.F;

    //Cached States
    private float lastEnergy01 = -1f;

    //Last cooldown eval
    private float lastMainCannonCd01 = -1f;
    /// <summary>
    /// The −1 start values lie outside 0..1, so the first unforced comparison always differs by at
    /// least 1 and the first push is never suppressed.
    /// </summary>
    private float lastBreakerCd01 = -1f;
    private float lastRepositionCd01 = -1f;

    //Subsystem Health Map
    private readonly Dictionary<TestHealthComponent, SubsystemBinding> subsystemBindings = new();
    /// <summary>
    /// The exact lambda instances created in WireEvents are stored per health component because a
    /// freshly written lambda would be a different delegate, and `-=` could not remove the original
    /// subscription.
    /// </summary>
    private readonly Dictionary<TestHealthComponent, Action<int, int>> hpHandlers = new();
    private readonly Dictionary<TestHealthComponent, Action> deathHandlers = new();
    private readonly Dictionary<TestHealthComponent, Action> spawnHandlers = new();

    //Start Variable
    private bool mobilityThrusterOverrideActive;
    /// <summary>
    /// Written by the SetMobilityThruster methods and ClearMobilityThrusterOverride, and read each
    /// frame by DriveThrusterVisuals.
    /// </summary>
    private bool mobilityThrusterFlare;
    private float mobilityThrusterSpeed01;
    private float mobilityThrusterYawSigned;
    private float mobilityThrusterPitchSigned;
    /// <summary>
    /// Set only at the very end of InitialiseFromBossController. It blocks a second initialisation,
    /// keeps Update idle until then, and tells OnDestroy whether there are subscriptions to remove.
    /// </summary>
    private bool isRuntimeInitialised;

    //Events
    public event Action<float> OnCoreHp01Changed;
    /// <summary>
    /// Energy and cooldown fractions are throttled (changes under 0.0005 for energy, and under
    /// 0.001 on all three cooldowns, are not sent), while the core HP fraction is sent on every HP
    /// or spawn event.
    /// </summary>
    public event Action<float> OnEnergy01Changed;
    public event Action<float> OnMainCannonCooldown01Changed;
    public event Action<float> OnOrbitBreakerCooldown01Changed;
    public event Action<float> OnRepositionCooldown01Changed;
    /// <summary>
    /// These relay the StatusHandler's own events, with null modifiers dropped.
    /// </summary>
    public event Action<StatModifier> OnStatusModifierApplied;
    public event Action<StatModifier> OnStatusModifierRemoved;

    /// <summary>
    /// Each skill-used event fires only after the skill component accepted the start and the energy
    /// has been deducted.
    /// </summary>
    public event Action OnMainCannonUsed;
    public event Action OnOrbitBreakerUsed;
    public event Action OnRepositionUsed;

    /// <summary>
    /// Initialisation can arrive by two routes: immediately, if the controller is already
    /// initialised, or later through its OnInitialised event. Both end in
    /// InitialiseFromBossController, which ignores every call after the first.
    /// </summary>
    private void Awake()
    {
        if (BossRoot == null)
            BossRoot = transform;

        if (BossRigidbody == null)
            BossRigidbody = GetComponent<Rigidbody>();

        if (statusHandler == null)
            statusHandler = GetComponent<StatusHandler>();

        // References must be cached first, because the bossController found by GetComponent here
        // is what the next two calls subscribe to and check.
        CacheSubsystemReferences();
        SubscribeToBossControllerInitialise();
        TryInitialiseFromBossController();
    }

    /// <summary>
    /// Deregistration and the controller unsubscribe run even if initialisation never happened,
    /// because they do not depend on it.
    /// </summary>
    private void OnDestroy()
    {
        if (bossController != null && bossController.SceneManager != null)
            bossController.SceneManager.DeregisterBossCombatTargets(bossController);

        if (bossController != null)
            bossController.OnInitialised -= HandleBossControllerInitialised;

        // The event subscriptions below are created only by InitialiseFromBossController, so there
        // is nothing else to remove before it has run.
        if (!isRuntimeInitialised)
            return;

        UnwireEvents();

        if (chargerCoordinator != null)
        {
            chargerCoordinator.OnChargerRosterChanged -= HandleChargerRosterChanged;
            chargerCoordinator.OnStateChanged -= RefreshBossStateModifiers;
        }

        if (statusHandler != null)
        {
            statusHandler.OnModifierApplied -= HandleStatusModifierApplied;
            statusHandler.OnModifierRemoved -= HandleStatusModifierRemoved;
        }
    }

    /// <summary>
    /// Energy is synced to the charger coordinator on both sides of TickEnergy. The first sync lets
    /// the coordinator enter a regenerating state from the current energy, which
    /// IsEnergyRegenActive then reads. The second lets it react in the same frame if regeneration
    /// filled the pool.
    /// </summary>
    private void Update()
    {
        if (!isRuntimeInitialised)
            return;

        // Runs first so that turrets are retargeted before anything else this frame depends on the
        // target.
        SyncPlayerTargetBindings();

        var dt = Time.deltaTime;

        //Keep Chargers engaged while energy is recharging/rebound-regenerating
        SyncCoordinatorChargingStateFromEnergy();

        TickEnergy(dt);

        //Release Charges if energy hit max
        SyncCoordinatorChargingStateFromEnergy();

        // Single drive point for all thrusters (also handles junk zero application).
        DriveThrusterVisuals();

        // Unforced pushes, so listeners are notified only when a fraction moved past its
        // threshold.
        PushEnergyUiIfChanged(false);
        PushCooldownUiIfChanged(false);
    }

    private void SubscribeToBossControllerInitialise()
    {
        if (bossController == null)
        {
            return;
        }

        // Removing before adding makes repeated calls leave exactly one subscription.
        bossController.OnInitialised -= HandleBossControllerInitialised;
        bossController.OnInitialised += HandleBossControllerInitialised;
    }

    /// <summary>
    /// If the controller is not ready yet, nothing happens here and the OnInitialised event
    /// finishes the setup later.
    /// </summary>
    private void TryInitialiseFromBossController()
    {
        if (bossController == null || !bossController.IsInitialised)
        {
            return;
        }

        InitialiseFromBossController(bossController);
    }

    /// <summary>
    /// Initialises from the controller passed by the event rather than from the bossController
    /// field.
    /// </summary>
    private void HandleBossControllerInitialised(BossController controller)
    {
        if (controller == null)
        {
            return;
        }

        InitialiseFromBossController(controller);
    }

    /// <summary>
    /// Fills only the fields left empty in the inspector, and only from components on this same
    /// GameObject.
    /// </summary>
    private void CacheSubsystemReferences()
    {
        if (mobility == null)
            mobility = GetComponent<SpearOfEternityMobility>();

        if (ai == null)
            ai = GetComponent<SpearOfEternityAI>();

        if (chargerCoordinator == null)
            chargerCoordinator = GetComponent<SpearOfEternityChargerCoordinator>();

        if (mainCannon == null)
            mainCannon = GetComponent<SpearOfEternityMainCannon>();

        if (orbitBreaker == null)
            orbitBreaker = GetComponent<SpearOfEternityOrbitBreaker>();

        if (reposition == null)
            reposition = GetComponent<SpearOfEternityReposition>();

        if (turretCoordinator == null)
            turretCoordinator = GetComponent<SpearOfEternityTurretCoordinator>();

        if (bossController == null)
            bossController = GetComponent<BossController>();
    }

    private void InitialiseFromBossController(BossController controller)
    {
        // Guards against double initialisation when both the immediate call from Awake and the
        // event path reach this method.
        if (isRuntimeInitialised || controller == null)
            return;

        PresetDifficultyRank = controller.PresetDifficultyRank;
        cachedPlayerTarget = controller.PlayerTarget;
        playerHealth = controller.PlayerHealth;

        // Difficulty overrides run before InitialiseSubsystems and before the energy is set below,
        // so both see the resolved cooldowns, maxEnergy and costs.
        ResolveRuntimeDifficultyOverrides();
        InitialiseSubsystems();

        // The pool starts half full of the difficulty-resolved maximum; for example, a maximum of
        // 1000 gives a start of 500.
        CurrentEnergy = maxEnergy * 0.5f;

        // The health components are initialised only after ApplyPresetHealthScaling has attached
        // their MaxHP modifiers.
        InitialiseSubsystemHealth();
        // Bindings must exist before WireEvents, which subscribes only to the health components in
        // this map.
        BuildSubsystemBindings();
        RegisterCombatTargets(controller);
        WireEvents();

        if (chargerCoordinator != null)
        {
            chargerCoordinator.OnChargerRosterChanged += HandleChargerRosterChanged;
            chargerCoordinator.OnStateChanged += RefreshBossStateModifiers;
        }

        if (statusHandler != null)
        {
            statusHandler.OnModifierApplied += HandleStatusModifierApplied;
            statusHandler.OnModifierRemoved += HandleStatusModifierRemoved;
        }

        // Multipliers are computed before EvaluateFullyExposed, which scores the thrust
        // multipliers and the heat sink's health.
        RecomputeThrusterMultipliersAll();
        RecomputeEnergyRegenMultiplierFromCoordinator();
        RecomputeWeaponMultipliers();

        RefreshSubsystemVfxAll();

        EvaluateFullyExposed();
        // The coordinator is synced from the starting energy before RefreshBossStateModifiers,
        // because that method reads the coordinator's current state.
        SyncCoordinatorChargingStateFromEnergy();
        RefreshBossStateModifiers();

        // A forced push sends the initial values no matter what the change caches hold.
        PushAllUi(true);
        isRuntimeInitialised = true;
        // The controller is told the boss is ready only after the flag is set, so Update runs from
        // the next frame.
        controller.NotifyReady();
    }

    /// <summary>
    /// Mobility receives the reposition skill's maximum move speed, or 0 when there is no
    /// reposition component. The turret coordinator gets its target, health and difficulty scaling
    /// here, after ResolveRuntimeDifficultyOverrides has already applied its bucket overrides.
    /// </summary>
    private void InitialiseSubsystems()
    {
        var repositionMaxSpeed = Reposition ? Reposition.MoveMaxSpeed : 0.0f;

        if (mobility != null)
            mobility.Initialise(this, repositionMaxSpeed);

        if (mainCannon != null)
            mainCannon.Initialise(this);

        if (OrbitBreaker)
            OrbitBreaker.Initialise(this);

        if (Reposition)
            Reposition.Initialise(this);

        if (ai != null)
            ai.Initialise(this);

        if (chargerCoordinator != null)
            chargerCoordinator.Initialise(this);

        if (turretCoordinator != null)
        {
            turretCoordinator.Initialise(PlayerTarget, playerHealth, this);
            turretCoordinator.ApplyDifficultyScaling(PresetDifficultyRank);
        }
    }

    /// <summary>
    /// Resolves the target and health the same way PlayerTarget does. Only when either differs from
    /// the cached pair are the caches updated and the turrets retargeted. Without a controller the
    /// resolved values are the cached ones, so this does nothing.
    /// </summary>
    private void SyncPlayerTargetBindings()
    {
        var resolvedTarget = bossController ? bossController.PlayerTarget : cachedPlayerTarget;
        var resolvedHealth = bossController ? bossController.PlayerHealth : playerHealth;
        if (cachedPlayerTarget == resolvedTarget && playerHealth == resolvedHealth)
            return;

        cachedPlayerTarget = resolvedTarget;
        playerHealth = resolvedHealth;

        if (turretCoordinator != null)
            turretCoordinator.SetTarget(cachedPlayerTarget, playerHealth);
    }

    /// <summary>
    /// Applies the steps in this order: health, skill cooldowns, energy, then turret bucket
    /// overrides.
    /// </summary>
    private void ResolveRuntimeDifficultyOverrides()
    {
        ApplyPresetHealthScaling();
        ApplyPresetAbilityCooldowns();
        ApplyPresetEnergyScaling();
        if (turretCoordinator != null)
            turretCoordinator.ApplyDifficultyBucketOverrides(PresetDifficultyRank);
    }

    /// <summary>
    /// Attaches difficulty MaxHP modifiers to the core, the heat sink, each thruster group and each
    /// charger. Null entries are skipped, and chargers are skipped entirely when the coordinator or
    /// its list is missing. Turret health is not scaled here.
    /// </summary>
    private void ApplyPresetHealthScaling()
    {
        ApplyHealthScalingModifier(bossCoreHealth, SpearOfEternityDifficultyUtility.ResolveCoreHp(bossCoreHealth, PresetDifficultyRank), CoreHpScalingModifierName);
        ApplyHealthScalingModifier(heatSinkHealth, SpearOfEternityDifficultyUtility.ResolveHeatSinkHp(heatSinkHealth, PresetDifficultyRank), HeatSinkHpScalingModifierName);

        foreach (var thruster in EnumerateThrusterGroups())
        {
            if (thruster == null)
                continue;

            ApplyHealthScalingModifier(
                thruster.Health,
                SpearOfEternityDifficultyUtility.ResolveThrusterHp(thruster.Health, PresetDifficultyRank),
                ThrusterHpScalingModifierName);
        }

        if (chargerCoordinator == null || chargerCoordinator.Chargers == null)
            return;

        foreach (var charger in chargerCoordinator.Chargers)
        {
            if (charger == null)
                continue;

            ApplyHealthScalingModifier(
                charger.Health,
                SpearOfEternityDifficultyUtility.ResolveChargerHp(charger.Health, PresetDifficultyRank),
                ChargerHpScalingModifierName);
        }
    }

    /// <summary>
    /// Adds a flat MaxHP modifier equal to the difference between the target and the base maximum.
    /// For example, a base of 800 and a target of 1200 adds +400. A target of 0 or less adds 0. The
    /// modifier is placed on the health component's StatusHandler, or on one found on the same
    /// object; with neither, nothing is applied.
    /// </summary>
    private void ApplyHealthScalingModifier(TestHealthComponent health, int targetMaxHp, string modifierName)
    {
        if (health == null)
            return;

        var status = health.StatusHandler;
        if (status == null)
            status = health.GetComponent<StatusHandler>();

        if (status == null)
            return;

        // A base below 1 is treated as 1, so the delta is always computed from a positive base.
        var baseHp = Mathf.Max(1, health.BaseMaxHP);
        var safeTargetMaxHp = targetMaxHp > 0 ? targetMaxHp : baseHp;
        // The delta goes into the flat slot with the percent slot at 0. That is the reverse of
        // SetModifierActive, which fills only the percent slot.
        var delta = safeTargetMaxHp - baseHp;

        // No controller coupling: any health source can provide/expose modifiers via IStatModSource.
        status.ApplyModifier(new StatModifier(
            StatType.MaxHP,
            delta,
            0f,
            0f,
            true,
            modifierName,
            this));
    }

    /// <summary>
    /// Replaces each skill's base cooldown with the difficulty value; a missing component is
    /// skipped.
    /// </summary>
    private void ApplyPresetAbilityCooldowns()
    {
        if (mainCannon != null)
            mainCannon.SetBaseCooldownSeconds(SpearOfEternityDifficultyUtility.ResolveMainCannonBaseCooldown(PresetDifficultyRank));

        if (orbitBreaker != null)
            orbitBreaker.SetBaseCooldownSeconds(SpearOfEternityDifficultyUtility.ResolveOrbitBreakerBaseCooldown(PresetDifficultyRank));

        if (reposition != null)
            reposition.SetBaseCooldownSeconds(SpearOfEternityDifficultyUtility.ResolveRepositionBaseCooldown(PresetDifficultyRank));
    }

    /// <summary>
    /// The cost resolvers take the current field value as input. Because initialisation runs only
    /// once, the scaling is applied to the inspector values a single time.
    /// </summary>
    private void ApplyPresetEnergyScaling()
    {
        maxEnergy = SpearOfEternityDifficultyUtility.ResolveMaxEnergy(PresetDifficultyRank);
        baseEnergyRegenPerSecond = SpearOfEternityDifficultyUtility.ResolveEnergyRegenPerSecond(PresetDifficultyRank);
        orbitBreakerEnergyCost = SpearOfEternityDifficultyUtility.ResolveOrbitBreakerEnergyCost(orbitBreakerEnergyCost, PresetDifficultyRank);
        mainCannonEnergyCost = SpearOfEternityDifficultyUtility.ResolveMainCannonEnergyCost(mainCannonEnergyCost, PresetDifficultyRank);
    }

    /// <summary>
    /// With no player target, aims 100 units ahead of the boss's Transform (BossRoot, or this
    /// transform).
    /// </summary>
    public Vector3 GetTargetWorldPosition()
        => PlayerTarget != null ? PlayerTarget.position : Transform.position + 100.0f * Transform.forward;

    /// <summary>
    /// targetHealth is filled in both branches, from the controller when there is one. The return
    /// value says only whether a real target transform exists; when it is false, fallbackPosition
    /// is the forward point from GetTargetWorldPosition.
    /// </summary>
    public bool TryGetTarget(out Vector3 fallbackPosition, out TestHealthComponent targetHealth)
    {
        var target = PlayerTarget;
        var resolvedHealth = bossController ? bossController.PlayerHealth : playerHealth;
        if (target != null)
        {
            targetHealth = resolvedHealth;
            fallbackPosition = target.position;
            return true;
        }

        targetHealth = resolvedHealth;
        fallbackPosition = GetTargetWorldPosition();
        return false;
    }

    //Energy Tick Rate
    private void TickEnergy(float dt)
    {
        // Energy grows only while the charger coordinator is Charging or Rebounding; with no
        // coordinator it never regenerates.
        if (!IsEnergyRegenActive())
            return;

        // For example, a base of 25/s with a 0.8 coordinator multiplier gives 20/s before status
        // totals are applied.
        var regen = baseEnergyRegenPerSecond * EnergyRegenMultiplier;

        // EnergyRecovery totals come from the boss's StatusHandler, which includes the −60%
        // rebound modifier while it is active.
        if (statusHandler != null)
            regen = StatUtility.CalculateModifiedValue(regen, statusHandler.GetTotals(StatType.EnergyRecovery));
        // A negative result is clamped to 0 so that status totals cannot drain energy.
        if (regen < 0f) regen = 0f;

        CurrentEnergy += regen * dt;
        // Clamps to 0..maxEnergy after adding regen × dt.
        if (CurrentEnergy > maxEnergy) CurrentEnergy = maxEnergy;
        if (CurrentEnergy < 0f) CurrentEnergy = 0f;
    }

    //Thruster Driving
    private void DriveThrusterVisuals()
    {
        // Every group receives the same speed, yaw, pitch and flare values, and roll is always 0.
        // When this flag is off, no group is driven from here.
        if (!driveThrustersInUpdate)
            return;

        //Base intensity from editor variables
        var baseSpeed = thrusterSpeed01;
        var baseYaw = thrusterYaw;
        var basePitch = thrusterPitch;
        var baseFlare = useFlareIntensityOverride;

        //If mobility is currently driving thrusters, prefer that for both exposed core and unexposed bursts
        if (mobilityThrusterOverrideActive)
        {
            // The mobility values replace all four inputs together, never only some of them.
            baseSpeed = mobilityThrusterSpeed01;
            baseYaw = mobilityThrusterYawSigned;
            basePitch = mobilityThrusterPitchSigned;
            baseFlare = mobilityThrusterFlare;
        }

        //DriveGroup internally safely skips dead thrusters + junk zero
        DriveGroup(backCenterLeft, baseSpeed, baseYaw, 0.0f, basePitch, baseFlare);
        DriveGroup(backCenterRight, baseSpeed, baseYaw, 0.0f, basePitch, baseFlare);
        DriveGroup(backLeft, baseSpeed, baseYaw, 0.0f, basePitch, baseFlare);
        DriveGroup(backRight, baseSpeed, baseYaw, 0.0f, basePitch, baseFlare);

        DriveGroup(sideLeft, baseSpeed, baseYaw, 0.0f, basePitch, baseFlare);
        DriveGroup(sideRight, baseSpeed, baseYaw, 0.0f, basePitch, baseFlare);

        DriveGroup(underside, baseSpeed, baseYaw, 0.0f, basePitch, baseFlare);
        DriveGroup(leftUpperSide, baseSpeed, baseYaw, 0.0f, basePitch, baseFlare);
        DriveGroup(rightUpperSide, baseSpeed, baseYaw, 0.0f, basePitch, baseFlare);
    }

    /// <summary>
    /// Skips null groups and groups whose health reports dead. A group with no Health counts as
    /// alive and is still driven.
    /// </summary>
    private void DriveGroup(ThrusterGroupSubsystem group, float speed, float yaw, float roll, float pitch, bool flare)
    {
        if (group == null) return;
        if (IsDeadThrusterGroup(group)) return; // don't try to drive destroyed thrusters
        group.EvaluateInput(speed, yaw, roll, pitch, flare);
    }

    public void TriggerThrusterChargeVfx()
    {
        foreach (var group in EnumerateThrusterGroups())
        {
            // Charge VFX play only on groups that exist and are not dead.
            if (group == null || IsDeadThrusterGroup(group))
                continue;

            group.TriggerChargeVfx();
        }
    }

    /// <summary>
    /// Sets a calm, non-flared override whose speed follows charge progress, with yaw and pitch at
    /// 0. It stays active until ClearMobilityThrusterOverride or another Set call.
    /// </summary>
    public void SetMobilityThrusterCharging(float chargeDurationSeconds, float chargeRemainingSeconds)
    {
        //Charging causes the exposed core to perform a charging vfx effect using thrusters
        var progression01 = 1f;
        // Progress is 1 − remaining/duration; for example, duration 2 s with 0.5 s remaining gives
        // 0.75. A duration at or below 0.0001 is treated as complete (1). Remaining greater than
        // duration goes negative and is clamped to 0 below.
        if (chargeDurationSeconds > 0.0001f)
            progression01 = 1f - (chargeRemainingSeconds / chargeDurationSeconds);

        //Active
        mobilityThrusterOverrideActive = true;
        mobilityThrusterFlare = false; //charging should be calmer than full charge bursts

        //Thruster values
        mobilityThrusterSpeed01 = Mathf.Clamp01(progression01);
        mobilityThrusterYawSigned = 0f;
        mobilityThrusterPitchSigned = 0f;
    }

    /// <summary>
    /// Turns measured motion into a flared override. Speed is a 0..1 fraction of the maximum linear
    /// speed, and yaw and pitch become signed −1..1 fractions of the limit on the side being turned
    /// toward.
    /// </summary>
    public void SetMobilityThrusterFlaringFromMotion(
        float linearSpeedMagnitude,
        float maxLinearSpeed,
        float yawRateDegPerSec,
        float maxYawLeftDegPerSec,
        float maxYawRightDegPerSec,
        float pitchRateDegPerSec,
        float maxPitchUpDegPerSec,
        float maxPitchDownDegPerSec)
    {
        //Thruster values
        var speed01 = 0f;
        // A maximum speed at or below 0.0001 leaves speed at 0 instead of dividing by it.
        if (maxLinearSpeed > 0.0001f)
            speed01 = Mathf.Clamp01(linearSpeedMagnitude / maxLinearSpeed);

        var yawSigned = 0f;
        // A positive yaw rate is scaled by the right limit and a negative one by the left limit,
        // keeping its sign. For example, −30°/s with a left limit of 60°/s gives −0.5. A side
        // whose limit is at or below 0.0001 gives 0.
        if (yawRateDegPerSec >= 0f)
        {
            yawSigned = maxYawRightDegPerSec > 0.0001f
                ? Mathf.Clamp(yawRateDegPerSec / maxYawRightDegPerSec, 0f, 1f)
                : 0f;
        }
        else
        {
            yawSigned = maxYawLeftDegPerSec > 0.0001f
                ? -Mathf.Clamp(-yawRateDegPerSec / maxYawLeftDegPerSec, 0f, 1f)
                : 0f;
        }

        var pitchSigned = 0f;
        // A positive pitch rate is measured against the pitch-down limit and a negative one
        // against the pitch-up limit, again keeping its sign.
        if (pitchRateDegPerSec >= 0f)
        {
            pitchSigned = maxPitchDownDegPerSec > 0.0001f
                ? Mathf.Clamp(pitchRateDegPerSec / maxPitchDownDegPerSec, 0f, 1f)
                : 0f;
        }
        else
        {
            pitchSigned = maxPitchUpDegPerSec > 0.0001f
                ? -Mathf.Clamp(-pitchRateDegPerSec / maxPitchUpDegPerSec, 0f, 1f)
                : 0f;
        }

        //Active
        mobilityThrusterOverrideActive = true;
        mobilityThrusterFlare = true; //Unexposed should be bringing its thrusters to peak visuals

        //Thruster values
        mobilityThrusterSpeed01 = speed01;
        mobilityThrusterYawSigned = yawSigned;
        mobilityThrusterPitchSigned = pitchSigned;
    }

    /// <summary>
    /// After clearing, DriveThrusterVisuals goes back to the inspector inputs.
    /// </summary>
    public void ClearMobilityThrusterOverride()
    {
        mobilityThrusterOverrideActive = false;
        mobilityThrusterFlare = false;
        mobilityThrusterSpeed01 = 0f;
        mobilityThrusterYawSigned = 0f;
        mobilityThrusterPitchSigned = 0f;
    }

    //Skills
    //OrbitBreaker
    public bool CanStartOrbitBreaker()
    {
        // Requires enough energy against the raw cost field, a component whose CanStart passes,
        // and a player target.
        var ob = OrbitBreaker;
        return CurrentEnergy >= orbitBreakerEnergyCost && ob && ob.CanStart() && PlayerTarget != null;
    }

    /// <summary>
    /// ContextMenu lets the skill be triggered from the component's inspector menu. Energy is spent
    /// and events fire only if the component's TryStart succeeds.
    /// </summary>
    [ContextMenu("Orbit Breaker")]
    public bool TryStartOrbitBreaker()
    {
        if (!CanStartOrbitBreaker())
            return false;

        var ob = OrbitBreaker;
        if (!ob)
            return false;

        if (!ob.TryStart(PlayerTarget))
            return false;

        // Deducted only after the component accepted the start, so a rejected start costs nothing.
        SpendEnergy(orbitBreakerEnergyCost);

        OnOrbitBreakerUsed?.Invoke();
        // The charger coordinator is told each time a skill consumes energy.
        if (chargerCoordinator != null)
            chargerCoordinator.TriggerEnergyConsumption();

        // Forced pushes send the new cooldown and energy fractions even if a change is below the
        // throttle.
        PushCooldownUiIfChanged(true);
        PushEnergyUiIfChanged(true);
        return true;
    }

    //Reposition
    public bool CanStartReposition()
    {
        // Same gating as the orbit breaker, using the raw reposition cost and the reposition
        // component.
        var rep = Reposition;
        return CurrentEnergy >= repositionEnergyCost && rep && rep.CanStart() && PlayerTarget != null;
    }

    [ContextMenu("Reposition")]
    public bool TryStartReposition()
    {
        if (!CanStartReposition())
            return false;

        var rep = Reposition;
        if (!rep)
            return false;

        // A refused start leaves energy unchanged and raises no events.
        if (!rep.TryStart(PlayerTarget))
            return false;

        SpendEnergy(repositionEnergyCost);

        OnRepositionUsed?.Invoke();
        if (chargerCoordinator != null)
            chargerCoordinator.TriggerEnergyConsumption();

        PushCooldownUiIfChanged(true);
        PushEnergyUiIfChanged(true);
        return true;
    }

    //Main Cannon
    public bool CanCommitMainCannon()
    {
        // The cannon is gated on being Idle instead of on a CanStart check, plus energy and a
        // player target.
        return CurrentEnergy >= mainCannonEnergyCost
               && mainCannon != null
               && mainCannon.CurrentState == SpearOfEternityMainCannon.CannonState.Idle
               && PlayerTarget != null;
    }

    /// <summary>
    /// CanCommitMainCannon already required mainCannon to be non-null, so TryFire is called without
    /// a separate check.
    /// </summary>
    [ContextMenu("Cannon")]
    public bool TryCommitMainCannonLock()
    {
        if (!CanCommitMainCannon())
            return false;

        //Locks in and carries out the targetted attack
        if (!mainCannon.TryFire(PlayerTarget))
            return false;

        // As with the other skills, energy is deducted only after TryFire succeeded.
        SpendEnergy(mainCannonEnergyCost);

        OnMainCannonUsed?.Invoke();
        if (chargerCoordinator != null)
            chargerCoordinator.TriggerEnergyConsumption();

        PushCooldownUiIfChanged(true);
        PushEnergyUiIfChanged(true);
        return true;
    }

    /// <summary>
    /// Non-positive amounts are ignored. Otherwise the result is clamped to 0..maxEnergy; for
    /// example, 300 minus 400 leaves 0.
    /// </summary>
    private void SpendEnergy(float amount)
    {
        if (amount <= 0f)
            return;

        CurrentEnergy -= amount;

        if (CurrentEnergy < 0f)
            CurrentEnergy = 0f;

        if (CurrentEnergy > maxEnergy)
            CurrentEnergy = maxEnergy;
    }

    //Subsystem Registration
    private void InitialiseSubsystemHealth()
    {
        // Calls Initialise on each thruster group's health, each turret's health, the heat sink
        // and the core. Charger health is not initialised here.
        InitialiseGroupHealth(backCenterLeft);
        InitialiseGroupHealth(backCenterRight);
        InitialiseGroupHealth(backLeft);
        InitialiseGroupHealth(backRight);

        InitialiseGroupHealth(sideLeft);
        InitialiseGroupHealth(sideRight);

        InitialiseGroupHealth(underside);
        InitialiseGroupHealth(leftUpperSide);
        InitialiseGroupHealth(rightUpperSide);

        InitialiseTurretHealth();

        if (heatSinkHealth != null)
            heatSinkHealth.Initialise();

        if (bossCoreHealth != null)
            bossCoreHealth.Initialise();
    }

    /// <summary>
    /// Skips null groups and groups without a Health component.
    /// </summary>
    private static void InitialiseGroupHealth(ThrusterGroupSubsystem group)
    {
        if (group == null)
            return;

        var health = group.Health;
        if (health == null)
            return;

        health.Initialise();
    }

    private void InitialiseTurretHealth()
    {
        if (turretCoordinator == null || turretCoordinator.Turrets == null)
            return;

        foreach (var turret in turretCoordinator.Turrets)
        {
            // Turrets are tested with Unity's object truthiness, so destroyed turret objects are
            // skipped too.
            var health = turret ? turret.Health : null;
            if (health == null) continue;
            health.Initialise();
        }
    }

    private void BuildSubsystemBindings()
    {
        // Clearing first lets the map be rebuilt from the current inspector references.
        subsystemBindings.Clear();

        BindGroup(backCenterLeft, ThrusterGroupKind.BackCenterLeft);
        BindGroup(backCenterRight, ThrusterGroupKind.BackCenterRight);
        BindGroup(backLeft, ThrusterGroupKind.BackLeft);
        BindGroup(backRight, ThrusterGroupKind.BackRight);

        BindGroup(sideLeft, ThrusterGroupKind.SideLeft);
        BindGroup(sideRight, ThrusterGroupKind.SideRight);

        BindGroup(underside, ThrusterGroupKind.Underside);
        BindGroup(leftUpperSide, ThrusterGroupKind.LeftUpperSide);
        BindGroup(rightUpperSide, ThrusterGroupKind.RightUpperSide);

        // The heat sink is bound with ThrusterGroupKind.None. Chargers, turrets and the core are
        // never bound, so their HP events do not reach the subsystem handlers.
        if (heatSinkHealth != null)
            subsystemBindings[heatSinkHealth] = new SubsystemBinding(SubsystemKind.HeatSink, ThrusterGroupKind.None);
    }

    /// <summary>
    /// Called at initialisation and again whenever the charger roster changes. Marker targets are
    /// built first, and the assist list is derived from them plus the core.
    /// </summary>
    private void RegisterCombatTargets(BossController controller)
    {
        if (controller == null || controller.SceneManager == null)
        {
            return;
        }

        var markerTargets = BuildMarkerTargets();
        var assistTargets = BuildAssistTargets(markerTargets);
        controller.SceneManager.RegisterBossCombatTargets(controller, markerTargets, assistTargets);
    }

    public bool TryPlayPooledExplosion(Vector3 origin)
    {
        // Returns false if the controller, its scene manager or the pool manager is missing, so
        // callers can tell that no explosion played.
        if (bossController == null || bossController.SceneManager == null || bossController.SceneManager.poolManager == null)
        {
            return false;
        }

        return bossController.SceneManager.poolManager.TryPlayExplosion(origin);
    }

    private List<BossMarkerTargetInfo> BuildMarkerTargets()
    {
        // Markers are added in this order: thrusters, heat sink, chargers, turrets. The seen set
        // drops any health component already added. The core is never a marker.
        var markerTargets = new List<BossMarkerTargetInfo>();
        var seen = new HashSet<TestHealthComponent>();

        // Thrusters and the heat sink use the boss Rigidbody, while chargers and turrets use their
        // own, which may be null.
        foreach (var thruster in EnumerateThrusterGroups())
            TryAddMarkerTarget(markerTargets, seen, thruster != null ? thruster.Health : null,
                thruster != null ? thruster.name : string.Empty, BossRigidbody);

        TryAddMarkerTarget(markerTargets, seen, heatSinkHealth, "Heat Sink", BossRigidbody);

        if (chargerCoordinator != null && chargerCoordinator.Chargers != null)
        {
            foreach (var charger in chargerCoordinator.Chargers)
                TryAddMarkerTarget(
                    markerTargets,
                    seen,
                    charger != null ? charger.Health : null,
                    charger != null ? charger.name : string.Empty,
                    charger ? charger.GetComponent<Rigidbody>() : null);
        }

        if (turretCoordinator != null && turretCoordinator.Turrets != null)
        {
            foreach (var turret in turretCoordinator.Turrets)
                TryAddMarkerTarget(
                    markerTargets,
                    seen,
                    turret != null ? turret.Health : null,
                    turret != null ? turret.name : string.Empty,
                    turret ? turret.GetComponent<Rigidbody>() : null);
        }

        return markerTargets;
    }

    /// <summary>
    /// Keeps only the markers whose health has a collider on itself or a child. The core is
    /// appended last and flagged to use the boss body response.
    /// </summary>
    private List<BossAssistTargetInfo> BuildAssistTargets(IReadOnlyList<BossMarkerTargetInfo> markerTargets)
    {
        var assistTargets = new List<BossAssistTargetInfo>();

        if (markerTargets != null)
        {
            foreach (var markerTarget in markerTargets)
            {
                if (!TryBuildAssistTarget(markerTarget.Health, false, out var assistTarget))
                    continue;

                assistTargets.Add(assistTarget);
            }
        }

        if (TryBuildAssistTarget(bossCoreHealth, true, out var coreAssistTarget))
            assistTargets.Add(coreAssistTarget);

        return assistTargets;
    }

    private static void TryAddMarkerTarget(List<BossMarkerTargetInfo> markerTargets, HashSet<TestHealthComponent> seen,
        TestHealthComponent health, string displayName, Rigidbody body)
    {
        // HashSet.Add returns false for a health component already present, which skips duplicates
        // and nulls in one test.
        if (health == null || !seen.Add(health))
            return;

        markerTargets.Add(new BossMarkerTargetInfo(health, displayName, body));
    }

    private static bool TryBuildAssistTarget(TestHealthComponent health, bool usesBossBodyResponse, out BossAssistTargetInfo assistTarget)
    {
        assistTarget = default;

        if (health == null)
            return false;

        // Looks for a collider on the health's own object first, then in its children; with none
        // found, no assist target is produced.
        var collider = health.GetComponent<Collider>();
        if (collider == null)
            collider = health.GetComponentInChildren<Collider>();

        if (collider == null)
            return false;

        assistTarget = new BossAssistTargetInfo(health.transform, collider, health, usesBossBodyResponse);
        return true;
    }

    /// <summary>
    /// Yields all nine group fields in a fixed order, including nulls, so every caller has to
    /// null-check.
    /// </summary>
    private IEnumerable<ThrusterGroupSubsystem> EnumerateThrusterGroups()
    {
        yield return backCenterLeft;
        yield return backCenterRight;
        yield return backLeft;
        yield return backRight;
        yield return sideLeft;
        yield return sideRight;
        yield return underside;
        yield return leftUpperSide;
        yield return rightUpperSide;
    }

    private void BindGroup(ThrusterGroupSubsystem group, ThrusterGroupKind kind)
    {
        if (group == null)
            return;

        var health = group.Health;
        if (health == null)
            return;

        // If two groups share one health component, the later binding overwrites the earlier one.
        subsystemBindings[health] = new SubsystemBinding(SubsystemKind.Thruster, kind);
    }

    private void WireEvents()
    {
        foreach (var kvp in subsystemBindings)
        {
            var health = kvp.Key;
            if (health == null) continue;

            // Each lambda captures its own health component, so every handler reports which
            // subsystem fired.
            Action<int, int> hpHandler = (_, _) => HandleSubsystemHpChanged(health);
            Action deathHandler = () => HandleSubsystemDestroyed(health);
            Action spawnHandler = () => HandleSubsystemStateChanged(health);

            hpHandlers[health] = hpHandler;
            deathHandlers[health] = deathHandler;
            spawnHandlers[health] = spawnHandler;

            health.CurrentHPChanged += hpHandler;
            health.OnDeath += deathHandler;
            health.OnSpawn += spawnHandler;
        }

        // The start of any skill's cooldown triggers a charger rebound through
        // HandleCooldownStarted.
        if (mainCannon != null)
            mainCannon.OnCooldownStarted += HandleCooldownStarted;

        if (OrbitBreaker)
            OrbitBreaker.OnCooldownStarted += HandleCooldownStarted;

        if (Reposition)
            Reposition.OnCooldownStarted += HandleCooldownStarted;

        if (bossCoreHealth != null)
        {
            bossCoreHealth.CurrentHPChanged += HandleCoreHpChanged;
            // Multicast delegates run in subscription order, so the controller is notified of
            // defeat before the UI push and explosion in HandleBossCoreDestroyed.
            bossCoreHealth.OnDeath += HandleBossCoreDefeated;
            bossCoreHealth.OnDeath += HandleBossCoreDestroyed;
            bossCoreHealth.OnSpawn += HandleCoreStateChanged;
        }
    }

    /// <summary>
    /// Removes exactly the delegate instances stored by WireEvents, then clears the maps, then
    /// detaches the named method handlers.
    /// </summary>
    private void UnwireEvents()
    {
        foreach (var kvp in hpHandlers)
        {
            var health = kvp.Key;
            var handler = kvp.Value;
            if (health == null) continue;

            health.CurrentHPChanged -= handler;
        }

        foreach (var kvp in deathHandlers)
        {
            var health = kvp.Key;
            var handler = kvp.Value;
            if (health == null) continue;

            health.OnDeath -= handler;
        }

        foreach (var kvp in spawnHandlers)
        {
            var health = kvp.Key;
            var handler = kvp.Value;
            if (health == null) continue;

            health.OnSpawn -= handler;
        }

        hpHandlers.Clear();
        deathHandlers.Clear();
        spawnHandlers.Clear();

        if (mainCannon != null)
            mainCannon.OnCooldownStarted -= HandleCooldownStarted;

        if (OrbitBreaker)
            OrbitBreaker.OnCooldownStarted -= HandleCooldownStarted;

        if (Reposition)
            Reposition.OnCooldownStarted -= HandleCooldownStarted;

        if (bossCoreHealth != null)
        {
            bossCoreHealth.CurrentHPChanged -= HandleCoreHpChanged;
            bossCoreHealth.OnDeath -= HandleBossCoreDefeated;
            bossCoreHealth.OnDeath -= HandleBossCoreDestroyed;
            bossCoreHealth.OnSpawn -= HandleCoreStateChanged;
        }
    }

    //Event Handlers
    private void HandleSubsystemHpChanged(TestHealthComponent h)
    {
        // Ignores health components that have no binding.
        if (h == null)
            return;

        if (!subsystemBindings.TryGetValue(h, out var b))
            return;

        switch (b.Kind)
        {
            // Only the movement axis that the changed thruster group feeds is recomputed before
            // exposure is re-evaluated.
            case SubsystemKind.Thruster:
                RecomputeThrusterMultipliersFor(b.ThrusterGroupKind);
                EvaluateFullyExposed();
                break;

            // Heat sink changes update its damage VFX and the weapon multipliers, then exposure.
            case SubsystemKind.HeatSink:
                RefreshHeatSinkDamageVfx();
                RecomputeWeaponMultipliers();
                EvaluateFullyExposed();
                break;
        }
    }

    /// <summary>
    /// Gives the same responses as an HP change. It runs for spawn events and after a subsystem is
    /// destroyed.
    /// </summary>
    private void HandleSubsystemStateChanged(TestHealthComponent h)
    {
        if (h == null)
            return;

        if (!subsystemBindings.TryGetValue(h, out var b))
            return;

        switch (b.Kind)
        {
            case SubsystemKind.Thruster:
                RecomputeThrusterMultipliersFor(b.ThrusterGroupKind);
                EvaluateFullyExposed();
                break;

            case SubsystemKind.HeatSink:
                RefreshHeatSinkDamageVfx();
                RecomputeWeaponMultipliers();
                EvaluateFullyExposed();
                break;
        }
    }

    /// <summary>
    /// Core damage is applied first, then the multipliers and exposure are refreshed, then an
    /// explosion plays at the subsystem.
    /// </summary>
    private void HandleSubsystemDestroyed(TestHealthComponent h)
    {
        ApplySubsystemCoreDamage(h);
        HandleSubsystemStateChanged(h);
        TryPlayHealthExplosion(h);
    }

    /// <summary>
    /// The event's old and new values are ignored; PushCoreHpUi reads the current fraction from the
    /// component.
    /// </summary>
    private void HandleCoreHpChanged(int oldValue, int newValue)
        => PushCoreHpUi();

    private void HandleCoreStateChanged()
        => PushCoreHpUi();

    private void HandleBossCoreDestroyed()
    {
        PushCoreHpUi();
        TryPlayHealthExplosion(bossCoreHealth);
    }

    private void HandleBossCoreDefeated()
    {
        if (bossController == null)
            return;

        bossController.NotifyDefeated();
    }

    /// <summary>
    /// Every skill cooldown start asks the coordinator to rebound; without a coordinator nothing
    /// happens.
    /// </summary>
    private void HandleCooldownStarted()
    {
        if (chargerCoordinator == null)
            return;

        chargerCoordinator.TriggerRebound();
    }

    private void TryPlayHealthExplosion(TestHealthComponent health)
    {
        if (health == null)
            return;

        TryPlayPooledExplosion(health.transform.position);
    }

    /// <summary>
    /// Deals true damage to the core equal to 25% of the subsystem's MaxHP, rounded. For example,
    /// MaxHP 1200 gives 300. Nothing happens when the core is missing or already dead.
    /// </summary>
    public void ApplySubsystemCoreDamage(TestHealthComponent subsystemHealth)
    {
        if (subsystemHealth == null || bossCoreHealth == null || bossCoreHealth.IsDead)
            return;

        var damage = Mathf.RoundToInt(subsystemHealth.MaxHP * 0.25f);
        // Small subsystems can round to 0 and deal nothing. For example, MaxHP 1 gives 0.25, which
        // rounds to 0, and Mathf.RoundToInt rounds halves to even, so MaxHP 2 gives 0.5, which
        // also rounds to 0.
        if (damage <= 0)
            return;

        // The subsystem's position and GameObject name are passed with the request; the fourth
        // argument is null.
        bossCoreHealth.ModifyHealth(new TestHealthModificationRequest(
            HealthModificationType.TrueDamage,
            damage,
            subsystemHealth.transform.position,
            null,
            subsystemHealth.gameObject.name));
    }

    /// <summary>
    /// Re-registers combat targets so markers match the new roster, then refreshes the regen
    /// multiplier and exposure, which counts the dead-charger ratio.
    /// </summary>
    private void HandleChargerRosterChanged()
    {
        if (bossController != null)
            RegisterCombatTargets(bossController);

        RecomputeEnergyRegenMultiplierFromCoordinator();
        EvaluateFullyExposed();
    }

    /// <summary>
    /// Forwards non-null modifiers from the boss's StatusHandler to subscribers of this class.
    /// </summary>
    private void HandleStatusModifierApplied(StatModifier modifier)
    {
        if (modifier == null)
            return;

        OnStatusModifierApplied?.Invoke(modifier);
    }

    private void HandleStatusModifierRemoved(StatModifier modifier)
    {
        if (modifier == null)
            return;

        OnStatusModifierRemoved?.Invoke(modifier);
    }

    //Multipliers
    private void RecomputeThrusterMultipliersAll()
    {
        // Forward: average of 4 back thrusters; all dead => 0
        float bcl = GetGroupOutput01(backCenterLeft);
        float bcr = GetGroupOutput01(backCenterRight);
        float bl = GetGroupOutput01(backLeft);
        float br = GetGroupOutput01(backRight);
        // For example, back outputs of 1, 1, 0.5 and 0 give a forward multiplier of 0.625.
        ForwardSpeedMultiplier = 0.25f * (bcl + bcr + bl + br);

        // Pitch Up: underside
        PitchUpMultiplier = GetGroupOutput01(underside);

        // Pitch Down: average of upper-sides
        float ul = GetGroupOutput01(leftUpperSide);
        float ur = GetGroupOutput01(rightUpperSide);
        // For example, upper-side outputs of 1 and 0 give a pitch-down multiplier of 0.5.
        PitchDownMultiplier = 0.5f * (ul + ur);

        // Yaw: ONLY the two control-group thrusters
        // Yaw Right multiplier uses SideLeft thruster
        // Yaw Left multiplier uses SideRight thruster
        YawRightMultiplier = GetGroupOutput01(sideLeft);
        YawLeftMultiplier = GetGroupOutput01(sideRight);
    }

    /// <summary>
    /// Recomputes only the axis that the given group feeds, with the same formulas as
    /// RecomputeThrusterMultipliersAll. None and any unlisted kind leave every multiplier
    /// unchanged.
    /// </summary>
    private void RecomputeThrusterMultipliersFor(ThrusterGroupKind kind)
    {
        switch (kind)
        {
            case ThrusterGroupKind.BackCenterLeft:
            case ThrusterGroupKind.BackCenterRight:
            case ThrusterGroupKind.BackLeft:
            case ThrusterGroupKind.BackRight:
            {
                float bcl = GetGroupOutput01(backCenterLeft);
                float bcr = GetGroupOutput01(backCenterRight);
                float bl = GetGroupOutput01(backLeft);
                float br = GetGroupOutput01(backRight);
                ForwardSpeedMultiplier = 0.25f * (bcl + bcr + bl + br);
            }
                break;

            case ThrusterGroupKind.Underside:
                PitchUpMultiplier = GetGroupOutput01(underside);
                break;

            case ThrusterGroupKind.LeftUpperSide:
            case ThrusterGroupKind.RightUpperSide:
            {
                float ul = GetGroupOutput01(leftUpperSide);
                float ur = GetGroupOutput01(rightUpperSide);
                PitchDownMultiplier = 0.5f * (ul + ur);
            }
                break;

            case ThrusterGroupKind.SideLeft:
            case ThrusterGroupKind.SideRight:
                YawRightMultiplier = GetGroupOutput01(sideLeft);
                YawLeftMultiplier = GetGroupOutput01(sideRight);
                break;
        }
    }

    /// <summary>
    /// Falls back to 1 when there is no coordinator; TickEnergy then returns before reading it.
    /// </summary>
    private void RecomputeEnergyRegenMultiplierFromCoordinator()
        => EnergyRegenMultiplier = (chargerCoordinator != null) ? chargerCoordinator.EnergyRegenMultiplier : 1.0f;

    private void SyncCoordinatorChargingStateFromEnergy()
    {
        if (chargerCoordinator == null)
            return;

        // Passes both the current and the maximum energy so the coordinator can tell when the pool
        // is full.
        chargerCoordinator.SyncChargingStateFromEnergy(CurrentEnergy, maxEnergy);
    }

    private bool IsEnergyRegenActive()
    {
        if (chargerCoordinator == null)
            return false;

        // Regeneration runs only in the Charging and Rebound states.
        return chargerCoordinator.CurrentState is SpearOfEternityChargerUnit.ChargerState.Charging or SpearOfEternityChargerUnit.ChargerState.Rebound;
    }

    private void RecomputeWeaponMultipliers()
    {
        var previousAllWeapons = AllWeaponsFireRateMultiplier;
        // A missing heat sink reads as full health (1), so no weapon penalty applies.
        var heat01 = GetHealth01(heatSinkHealth);

        // Main cannon cooldown penalty lerps with heat sink loss
        float cdPenalty = mainCannonCooldownPenalty * (1f - heat01);
        // For example, at 40% heat sink health the multiplier is 1 + 0.75 × 0.6 = 1.45.
        MainCannonCooldownMultiplier = 1f + cdPenalty;

        // All weapons fire rate penalty lerps with heat sink loss (only turrets use this modifier)
        float fireRatePenalty = allWeaponsFireRatePenalty * (1f - heat01);
        // For example, at 40% heat sink health this is 1 − 0.35 × 0.6 = 0.79.
        AllWeaponsFireRateMultiplier = 1f - fireRatePenalty;
        // Keeps the multiplier at or above 0.05. This matters only when the configured penalty
        // exceeds 0.95 and the heat sink is nearly destroyed.
        if (AllWeaponsFireRateMultiplier < 0.05f) AllWeaponsFireRateMultiplier = 0.05f;

        // The turret coordinator is updated only when the fire rate multiplier actually changed.
        // MainCannonCooldownMultiplier is only exposed as a property.
        if (!Mathf.Approximately(previousAllWeapons, AllWeaponsFireRateMultiplier))
            RefreshTurretFireRateStatusEffect();
    }

    private void RefreshTurretFireRateStatusEffect()
    {
        if (turretCoordinator == null)
            return;

        turretCoordinator.SetFireRateStatusEffect(AllWeaponsFireRateMultiplier);
    }

    /// <summary>
    /// Scores damage on a 0..5.5 scale: up to 1 for heat sink loss, up to 2 for dead chargers and
    /// up to 2.5 for lost thrust. The boss is exposed at 3 or more. For example, a dead heat sink
    /// (1) plus half the chargers dead (1) plus two of five axes fully lost (2.5 × 0.4 = 1) gives
    /// exactly 3. A respawn can drop the score back below 3 and clear the exposure.
    /// </summary>
    private void EvaluateFullyExposed()
    {
        float score = 0f;

        float heatDmg = 1f - GetHealth01(heatSinkHealth);
        score += heatDmg;

        float chargersDead = (chargerCoordinator != null) ? chargerCoordinator.ChargersDeadRatio01 : 0f;
        score += 2f * Mathf.Clamp01(chargersDead);

        float deadThrusters =
            (1f - Mathf.Clamp01(ForwardSpeedMultiplier)) +
            (1f - Mathf.Clamp01(PitchUpMultiplier)) +
            (1f - Mathf.Clamp01(PitchDownMultiplier)) +
            (1f - Mathf.Clamp01(YawLeftMultiplier)) +
            (1f - Mathf.Clamp01(YawRightMultiplier));

        // The five axis losses add up to at most 5, so dividing by 5 gives a 0..1 fraction before
        // weighting.
        float thrusterComponent = 2.5f * Mathf.Clamp01(deadThrusters / 5f);
        score += thrusterComponent;

        var nowExposed = score >= 3f;
        // Modifiers are refreshed only when the exposed state flips.
        if (nowExposed == FullyExposed) return;

        FullyExposed = nowExposed;
        RefreshBossStateModifiers();
    }

    private void RefreshBossStateModifiers()
    {
        RefreshDamageTakenModifiers();
        RefreshEnergyRecoveryModifier();
    }

    /// <summary>
    /// The charger intercept is active in DownHold or Rebound. Guarded (−90% damage taken) applies
    /// only when the boss is neither exposed nor intercepting, and Overload (+100%) applies during
    /// the intercept. When the boss is exposed and no intercept is running, neither modifier is
    /// present.
    /// </summary>
    private void RefreshDamageTakenModifiers()
    {
        var chargerInterceptActive = chargerCoordinator != null
            && chargerCoordinator.CurrentState is SpearOfEternityChargerUnit.ChargerState.DownHold or SpearOfEternityChargerUnit.ChargerState.Rebound;
        var guardedActive = !FullyExposed && !chargerInterceptActive;

        SetModifierActive(statusHandler, StatType.DamageTaken, -0.90f, true, GuardedBuffName, guardedActive);
        SetModifierActive(statusHandler, StatType.DamageTaken, +1.00f, false, OverloadDebuffName, chargerInterceptActive);
        // The same overload state is mirrored onto every subsystem's StatusHandler.
        RefreshSubsystemOverloadModifiers(chargerInterceptActive);
    }

    private void RefreshEnergyRecoveryModifier()
    {
        if (statusHandler == null)
            return;

        // Only the coordinator's Rebound state counts here, unlike the damage intercept, which
        // also includes DownHold.
        var reboundActive = chargerCoordinator != null
            && chargerCoordinator.CurrentState == SpearOfEternityChargerUnit.ChargerState.Rebound;

        // -60% EnergyRecovery while ANY charger is rebounding.
        SetModifierActive(statusHandler, StatType.EnergyRecovery, -0.60f, false, ReboundDebuffName, reboundActive);
    }

    /// <summary>
    /// When inactive, removes the modifier by name if it is present. When active, applies a
    /// modifier with only the percent slot filled, carrying buffName and this boss as its source. A
    /// null handler is ignored.
    /// </summary>
    private void SetModifierActive(
        StatusHandler targetStatus,
        StatType statType,
        float percentBonus,
        bool isBuff,
        string buffName,
        bool active)
    {
        if (targetStatus == null)
            return;

        if (!active)
        {
            if (targetStatus.HasModifier(buffName))
                targetStatus.RemoveByBuffName(buffName);

            return;
        }

        targetStatus.ApplyModifier(new StatModifier(
            statType,
            0f,
            percentBonus,
            0f,
            isBuff,
            buffName,
            this));
    }

    private void RefreshSubsystemOverloadModifiers(bool overloadActive)
    {
        // The visited set keeps a StatusHandler shared by several subsystems from being processed
        // twice. Handlers are visited in this order: heat sink, thrusters, chargers, turrets.
        var visited = new HashSet<StatusHandler>();
        AddSubsystemOverloadModifier(visited, heatSinkHealth != null ? heatSinkHealth.StatusHandler : null, overloadActive);

        foreach (var group in EnumerateThrusterGroups())
            AddSubsystemOverloadModifier(visited, group != null ? group.StatusHandler : null, overloadActive);

        if (chargerCoordinator != null && chargerCoordinator.Chargers != null)
        {
            foreach (var charger in chargerCoordinator.Chargers)
                AddSubsystemOverloadModifier(visited, charger != null ? charger.StatusHandler : null, overloadActive);
        }

        if (turretCoordinator == null || turretCoordinator.Turrets == null)
            return;

        foreach (var turret in turretCoordinator.Turrets)
            AddSubsystemOverloadModifier(visited, turret != null ? turret.StatusHandler : null, overloadActive);
    }

    private void AddSubsystemOverloadModifier(HashSet<StatusHandler> visited, StatusHandler targetStatus, bool overloadActive)
    {
        // Skips the boss's own handler, which RefreshDamageTakenModifiers already set, along with
        // nulls and repeats.
        if (targetStatus == null || targetStatus == statusHandler || !visited.Add(targetStatus))
            return;

        SetModifierActive(targetStatus, StatType.DamageTaken, +1.00f, false, OverloadDebuffName, overloadActive);
    }

    /// <summary>
    /// Currently refreshes only the heat sink VFX.
    /// </summary>
    private void RefreshSubsystemVfxAll()
        => RefreshHeatSinkDamageVfx();

    /// <summary>
    /// Without a heat sink, both effects are set to zero emission.
    /// </summary>
    private void RefreshHeatSinkDamageVfx()
    {
        // Smoke scales with damage up to 25 particles; sparks start below 50% HP and scale up to 35 particles.
        if (heatSinkHealth == null)
        {
            SetVfxRate01(heatSinkSmokeVfx, 0f, 25f);
            SetVfxRate01(heatSinkSparksVfx, 0f, 35f);
            return;
        }

        var hp = GetHealth01(heatSinkHealth);
        var dmg = 1f - hp; // 0..1

        var smokeT = Mathf.Clamp01(dmg * 1.25f); // reaches 1.0 at hp=0.2 (dmg=0.8)
        var sparksT = Mathf.Clamp01((dmg - 0.5f) * 2f); // 0 until hp<=0.5, reaches 1.0 at hp=0 (dmg=1.0)

        // For example, at 30% health, damage is 0.7: smoke is 0.875 × 25 ≈ 21.9 particles/s and
        // sparks are 0.4 × 35 = 14 particles/s.
        SetVfxRate01(heatSinkSmokeVfx, smokeT, 25f);
        SetVfxRate01(heatSinkSparksVfx, sparksT, 35f);
    }

    /// <summary>
    /// Writing through the emission module, which Unity returns as a struct, changes the particle
    /// system itself. Mathf.Lerp clamps t01 to 0..1.
    /// </summary>
    private static void SetVfxRate01(ParticleSystem ps, float t01, float maxRate)
    {
        if (ps == null)
            return;

        var e = ps.emission;
        e.rateOverTime = Mathf.Lerp(0f, maxRate, t01);
    }

    /// <summary>
    /// The core HP fraction is always pushed; force applies only to the energy and cooldown pushes.
    /// </summary>
    private void PushAllUi(bool force)
    {
        PushCoreHpUi();
        PushEnergyUiIfChanged(force);
        PushCooldownUiIfChanged(force);
    }

    private void PushCoreHpUi()
    {
        if (bossCoreHealth == null)
            return;

        var max = bossCoreHealth.MaxHP;
        // A core MaxHP of 0 or less reports 0 rather than dividing by zero.
        var hp01 = max > 0 ? (float)bossCoreHealth.CurrentHP / (float)max : 0f;
        if (hp01 < 0f) hp01 = 0f;
        if (hp01 > 1f) hp01 = 1f;

        OnCoreHp01Changed?.Invoke(hp01);
    }

    private void PushEnergyUiIfChanged(bool force)
    {
        // For example, with a maximum of 1000, a move from 500 to 500.4 is a 0.0004 change and is
        // skipped. lastEnergy01 is not updated on a skip, so small steps add up until they pass
        // 0.0005.
        var energy01 = maxEnergy > 0f ? CurrentEnergy / maxEnergy : 0f;

        if (!force)
        {
            var delta = energy01 - lastEnergy01;
            if (delta < 0f) delta = -delta;
            if (delta < 0.0005f)
                return;
        }

        lastEnergy01 = energy01;
        OnEnergy01Changed?.Invoke(energy01);
    }

    private void PushCooldownUiIfChanged(bool force)
    {
        var ob = OrbitBreaker;
        var rep = Reposition;

        var mainCd01 = mainCannon ? Cooldown01(mainCannon.CooldownTimeRemaining, mainCannon.CooldownDuration) : 0f;
        var breakerCd01 = ob ? Cooldown01(ob.CooldownTimeRemaining, ob.CooldownDuration) : 0f;
        var repCd01 = rep ? Cooldown01(rep.CooldownTimeRemaining, rep.CooldownDuration) : 0f;

        // If any one of the three fractions moved by 0.001 or more, all three are cached and sent
        // together.
        if (!force)
        {
            if (!DidChange01(mainCd01, lastMainCannonCd01) &&
                !DidChange01(breakerCd01, lastBreakerCd01) &&
                !DidChange01(repCd01, lastRepositionCd01))
                return;
        }

        lastMainCannonCd01 = mainCd01;
        lastBreakerCd01 = breakerCd01;
        lastRepositionCd01 = repCd01;

        OnMainCannonCooldown01Changed?.Invoke(mainCd01);
        OnOrbitBreakerCooldown01Changed?.Invoke(breakerCd01);
        OnRepositionCooldown01Changed?.Invoke(repCd01);
    }

    /// <summary>
    /// True when the values differ by 0.001 or more.
    /// </summary>
    private static bool DidChange01(float a, float b)
    {
        var d = a - b;
        if (d < 0f) d = -d;
        return d >= 0.001f;
    }

    /// <summary>
    /// Returns the remaining share of the cooldown, clamped to 0..1, and 0 when the duration is not
    /// positive. For example, 3 s left of 12 s gives 0.25.
    /// </summary>
    private static float Cooldown01(float remaining, float total)
    {
        if (total <= 0f) return 0f;
        var v = remaining / total;
        if (v < 0f) v = 0f;
        if (v > 1f) v = 1f;
        return v;
    }

    /// <summary>
    /// A missing group outputs 0, so it counts as fully lost in the multipliers and the exposure
    /// score.
    /// </summary>
    private static float GetGroupOutput01(ThrusterGroupSubsystem group)
        => group == null ? 0f : group.Output01;

    /// <summary>
    /// A null group counts as dead, while a group without a Health component counts as alive.
    /// </summary>
    private static bool IsDeadThrusterGroup(ThrusterGroupSubsystem group)
    {
        if (group == null) return true;
        var h = group.Health;
        return h != null && h.IsDead;
    }

    /// <summary>
    /// A missing component reads as 1 (undamaged), but a MaxHP of 0 or less reads as 0.
    /// </summary>
    private static float GetHealth01(TestHealthComponent h)
    {
        if (h == null) return 1f;
        var max = h.MaxHP;
        if (max <= 0) return 0f;
        var v = (float)h.CurrentHP / (float)max;
        if (v < 0f) v = 0f;
        if (v > 1f) v = 1f;
        return v;
    }

    /// <summary>
    /// Chooses which branch the subsystem HP and state handlers take for a bound health component.
    /// </summary>
    private enum SubsystemKind
    {
        Thruster = 0,
        HeatSink = 1
    }

    /// <summary>
    /// Tells RecomputeThrusterMultipliersFor which axis to recompute.
    /// </summary>
    private enum ThrusterGroupKind
    {
        /// <summary>
        /// Used for the heat sink binding, which has no thruster axis.
        /// </summary>
        None = 0,

        // Back Center (Main Thrusters)
        BackCenterLeft = 1,
        BackCenterRight = 2,

        // Back (Flanks)
        BackLeft = 3,
        BackRight = 4,

        // Side (Control Thrusters)
        SideLeft = 5,
        SideRight = 6,

        // Underside (Pitch Up)
        Underside = 7,

        // Upper Sides (Pitch Down)
        LeftUpperSide = 8,
        RightUpperSide = 9
    }

    /// <summary>
    /// The value stored in subsystemBindings for each bound health component, pairing the subsystem
    /// kind with its thruster group.
    /// </summary>
    private readonly struct SubsystemBinding
    {
        public readonly SubsystemKind Kind;
        public readonly ThrusterGroupKind ThrusterGroupKind;

        public SubsystemBinding(SubsystemKind kind, ThrusterGroupKind thrusterGroupKind)
        {
            Kind = kind;
            ThrusterGroupKind = thrusterGroupKind;
        }
    }
}
