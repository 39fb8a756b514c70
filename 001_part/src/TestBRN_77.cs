/*
 * Runs a stacking heat resource for a plane ability set. Stacks range from 0 to 99 and are gained
 * from damage the plane takes, from one-second ticks while firing, from the second skill and from
 * the ultimate. EnablePassive subscribes to the weapon handler's start/stop firing events, the
 * plane's own health event and the static all-health event. Update then counts idle time, fires an
 * automatic eruption that consumes the stacks, and reapplies weapon multipliers, damage resistance
 * and the idle warning effect each frame. AddOroina and ClearOroina are the two funnels that
 * change the stack count and refresh tier, aura and camera state. Particle start sizes and speeds
 * are cached on first use and restored when each effect ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Implements IStatModSource so that the modifiers created here can pass this object as their owner
/// alongside a source key.
/// </summary>
public class TestBRN_77 : TestPlaneAbilitySet, IStatModSource
{
    /// <summary>
    /// Root of every modifier, burn and damage key built in Awake, so changing it renames all of
    /// them at once.
    /// </summary>
    public string SourceId => "TestBRN_77";

    [Header("Oroina Settings")]
    [SerializeField] ParticleSystem auraVfx;
    /// <summary>
    /// Aura systems are only touched through UpdateAuraVfx, which returns early when auraVfx is
    /// unassigned, so the sparks are also skipped in that case.
    /// </summary>
    [SerializeField] ParticleSystem auraSparksVfx;
    [SerializeField] ParticleSystem eruptionVfx;
    [SerializeField] ParticleSystem eruptionSmokeVfx;
    [SerializeField] ParticleSystem eruptionFireEmbersVfx;
    /// <summary>
    /// Driven only by EruptionLightRoutine, and forced to zero intensity on DisablePassive.
    /// </summary>
    [SerializeField] Light eruptionPointLight;
    [SerializeField] ParticleSystem idleWarningVfx;
    /// <summary>
    /// Uniformly scaled between idleWarningScaleRange.min and max as the idle warning progresses;
    /// falls back to min on a full reset.
    /// </summary>
    [SerializeField] Transform idleWarningBaseTransform;
    /// <summary>
    /// Child systems receive the progress-based emission rate and colour, while idleWarningVfx
    /// itself keeps a fixed base rate.
    /// </summary>
    [SerializeField] ParticleSystem[] idleWarningChildVfx;

    [Header("Skill 1 - Pressure Spike")]
    [SerializeField] ParticleSystem pressureSpikeVfx;
    /// <summary>
    /// These children start two seconds into the first skill and get the plane's current speed
    /// added to their start speed.
    /// </summary>
    [SerializeField] ParticleSystem[] pressureSpikeChildVfx;

    [Header("Skill 2 - Ignition Surge")]
    [SerializeField] ParticleSystem ignitionSurgeVfx;

    [Header("Ultimate - Core Eruption")]
    [SerializeField] ParticleSystem coreEruptionVfx;
    /// <summary>
    /// Together with coreEruptionVfx, grown and shrunk in size over the ultimate's duration through
    /// the cached start-size list.
    /// </summary>
    [SerializeField] ParticleSystem[] coreEruptionChildVfx;
    /// <summary>
    /// Applied once per whole second of firing after Mathf.RoundToInt, so 3 gives 3 stacks per
    /// tick; a value of 2.5 rounds to even and gives 2.
    /// </summary>
    [SerializeField] float oroinaGainPerSecondFiring = 3f;
    /// <summary>
    /// Seconds without a stack gain before Update triggers a consuming eruption; the idle warning
    /// reaches its end colour at the same 9 seconds by default.
    /// </summary>
    [SerializeField] float eruptionDelaySeconds = 9f;
    /// <summary>
    /// Compared as a squared distance in TriggerEruption, so 198 becomes 39204 and no square root
    /// is taken per target.
    /// </summary>
    [SerializeField] float eruptionBaseRadius = 198f;
    [SerializeField] int eruptionBaseDamage = 25;
    [SerializeField] float passiveBurnDurationSeconds = 5f;
    [SerializeField] float maxStacksBurnDurationSeconds = 20f;
    /// <summary>
    /// Each eruption, consuming or not, cuts heat gain per shot by this fraction of the cached base
    /// value, capped by the next field.
    /// </summary>
    [SerializeField, Range(0f, 1f)] float weaponOverheatGainReductionPerEruption = 0.09f;
    /// <summary>
    /// With the defaults the cap is reached after seven eruptions (7 × 0.09 = 0.63), leaving heat
    /// gain at 37 percent of base.
    /// </summary>
    [SerializeField, Range(0f, 1f)] float weaponOverheatGainReductionMax = 0.63f;
    [SerializeField] MinMaxFloat auraEmissionRateRange = new MinMaxFloat(0f, 30f);
    [SerializeField] MinMaxFloat auraSparksEmissionRateRange = new MinMaxFloat(0f, 20f);
    [SerializeField] MinMaxFloat idleWarningEmissionRateRange = new MinMaxFloat(0f, 25f);
    [SerializeField] MinMaxFloat idleWarningScaleRange = new MinMaxFloat(1f, 5f);
    /// <summary>
    /// The idle warning stays hidden until this many seconds have passed without a gain; its min
    /// bounds the start and its max the end of the warning progress.
    /// </summary>
    [SerializeField] MinMaxFloat idleWarningTimeRangeSeconds = new MinMaxFloat(5f, 9f);
    [SerializeField] Color idleWarningStartColor = Color.yellow;
    [SerializeField] Color idleWarningEndColor = Color.red;
    /// <summary>
    /// Used for thresholdTier values of -1, 0 and 1; only tiers 2 and 3 pick the other two colours.
    /// </summary>
    [SerializeField] Color lowOroinaColor = new Color(1f, 0.45f, 0.1f, 1f);
    [SerializeField] Color midOroinaColor = new Color(1f, 0.1f, 0.05f, 1f);
    [SerializeField] Color maxOroinaColor = new Color(1f, 0.85f, 0.35f, 1f);
    /// <summary>
    /// Vignette scales linearly with the stack fraction up to this value at 99 stacks.
    /// </summary>
    [SerializeField, Range(0f, 1f)] float auraVignetteIntensityMax = 0.16f;
    [SerializeField, Range(-100f, 100f)] float auraSaturationOffsetMin = -8f;
    /// <summary>
    /// Serialized so the count can be set in the inspector; the Range attribute matches
    /// MaxOroinaStacks.
    /// </summary>
    [SerializeField, Range(0, 99)] int oroinaStacks;

    [Header("Threshold Buffs")]
    [SerializeField] int fireRateThreshold = 36;
    /// <summary>
    /// Tier 2 begins here and the passive damage-resistance modifier is kept on the plane while
    /// stacks stay at or above it.
    /// </summary>
    [SerializeField] int damageResistThreshold = 63;
    [SerializeField, Range(0f, 1f)] float fireRateBonus = 0.1f;
    [SerializeField, Range(0f, 1f)] float passiveDamageResistance = 0.15f;
    /// <summary>
    /// Cone reach of the first skill, again compared as a squared distance.
    /// </summary>
    [SerializeField] float pressureSpikeRangeMeters = 600f;
    /// <summary>
    /// A target counts as inside the cone when the angle between the plane's forward and the
    /// direction to it is at most this value.
    /// </summary>
    [SerializeField] float pressureSpikeHalfAngleDegrees = 45f;
    /// <summary>
    /// Tier 1 burn length; tier 2 doubles it and tier 3 triples it.
    /// </summary>
    [SerializeField] float pressureSpikeBaseBurnDurationSeconds = 5f;

    [SerializeField] float ignitionSurgeDurationSeconds = 9f;
    [SerializeField] float ignitionSurgeOroinaPerSecond = 3f;
    /// <summary>
    /// Capped so that it never takes the plane below one total point of HP plus shield.
    /// </summary>
    [SerializeField] int ignitionSurgeSelfDamage = 27;
    [SerializeField, Range(0f, 1f)] float ignitionSurgeDamageResistance = 0.45f;

    [SerializeField] float ultimateDurationSeconds = 6f;
    [SerializeField] float ultimateBurnDurationSeconds = 9f;
    /// <summary>
    /// Passed to AddOroina on cast, which clamps it to MaxOroinaStacks.
    /// </summary>
    [SerializeField] int ultimateGrantedStacks = 99;

    /// <summary>
    /// Hard cap of the stack count and the divisor for every stack-fraction calculation.
    /// </summary>
    const int MaxOroinaStacks = 99;
    const float OroinaTickIntervalSeconds = 1f;
    const float EruptionLightIntensityMin = 25f;
    const float EruptionLightIntensityMax = 50f;
    const float EruptionLightRiseDurationSeconds = 0.5f;
    const float EruptionLightDecayDurationSeconds = 1.5f;
    const float IdleWarningBaseEmissionRate = 1f;
    /// <summary>
    /// Timeline of the first skill: size grows over 0–2 s, children start at 2 s, damage lands at
    /// 2.5 s, children stop at 4 s, and size shrinks over 4–5 s.
    /// </summary>
    const float PressureSpikeSkillDurationSeconds = 5f;
    const float PressureSpikeGrowthDurationSeconds = 2f;
    const float PressureSpikeDamageDelaySeconds = 2.5f;
    const float PressureSpikeChildVfxEndSeconds = 4f;
    /// <summary>
    /// The second skill's effect grows over its first second, erupts at 1 s and shrinks over its
    /// last second.
    /// </summary>
    const float IgnitionSurgeGrowthDurationSeconds = 1f;
    const float IgnitionSurgeEruptionDelaySeconds = 1f;
    const float IgnitionSurgeShrinkDurationSeconds = 1f;
    const float CoreEruptionGrowthDurationSeconds = 1f;
    const float CoreEruptionShrinkDurationSeconds = 1f;

    /// <summary>
    /// Each weapon's heat gain per shot as it was before any reduction; reductions are always
    /// computed from these values, and RestoreWeaponState writes them back and then empties the
    /// map.
    /// </summary>
    readonly Dictionary<TestWeapon, float> baseWeaponHeatGainPerShot = new Dictionary<TestWeapon, float>();
    /// <summary>
    /// Authored start-speed curves for the three eruption systems, captured once so repeated
    /// eruptions scale from the original instead of the last scaled value.
    /// </summary>
    readonly List<ParticleStartSpeedState> eruptionParticleStartSpeeds = new List<ParticleStartSpeedState>();
    readonly List<ParticleStartSpeedState> pressureSpikeParticleStartSpeeds = new List<ParticleStartSpeedState>();
    readonly List<ParticleStartSizeState> coreEruptionBaseStartSizes = new List<ParticleStartSizeState>();
    /// <summary>
    /// A struct cannot be null, so the following bool records whether the base size has been
    /// captured yet.
    /// </summary>
    ParticleStartSizeState pressureSpikeBaseStartSize;
    bool pressureSpikeBaseStartSizeCached;
    ParticleStartSizeState ignitionSurgeBaseStartSize;
    bool ignitionSurgeBaseStartSizeCached;
    /// <summary>
    /// Reset by every real gain, by each eruption and by ClearOroina; drives both the automatic
    /// eruption and the idle warning progress.
    /// </summary>
    float timeSinceLastOroinaGain;
    float firingOroinaTickTimer;
    /// <summary>
    /// Reset to zero by EnablePassive and DisablePassive; the heat-gain reduction is derived from
    /// it.
    /// </summary>
    int eruptionTriggerCount;
    /// <summary>
    /// -1 means no stacks; the levels 0 to 3 come from GetThresholdTier and choose the aura and
    /// camera colour.
    /// </summary>
    int thresholdTier = -1;
    /// <summary>
    /// When set, the next qualifying hit on another target burns it and clears all stacks.
    /// </summary>
    bool applyBurnNextHit;
    bool isFiring;
    bool ultimateActive;
    float ultimateTimer;
    /// <summary>
    /// Each handle is null while its routine is not running; CanPassivelyGainAether and the restart
    /// logic test them.
    /// </summary>
    Coroutine ignitionSurgeRoutine;
    Coroutine eruptionLightRoutine;
    Coroutine idleWarningShutdownRoutine;
    Coroutine pressureSpikeVfxRoutine;
    bool idleWarningActive;
    /// <summary>
    /// Progress of the idle warning at its last update, handed to the shutdown routine so the fade
    /// starts from where the warning was.
    /// </summary>
    float idleWarningProgress01;

    string sourcePassive;
    string sourcePassiveDR;
    string sourceS1;
    string sourceS2;
    string sourceS2DR;
    string sourceUlt;

    /// <summary>
    /// Builds the derived keys once. The passive and second-skill resistance keys are separate so
    /// each modifier can be checked or removed on its own.
    /// </summary>
    void Awake()
    {
        sourcePassive = SourceId + "_Passive";
        sourcePassiveDR = sourcePassive + "_DR";
        sourceS1 = SourceId + "_S1";
        sourceS2 = SourceId + "_S2";
        sourceS2DR = sourceS2 + "_DR";
        sourceUlt = SourceId + "_Ult";
    }

    /// <summary>
    /// Per-frame order: ultimate countdown, stack ticks or idle time, automatic eruption, re-arming
    /// the burn at max stacks, then reapplying buffs and the idle warning from the updated count.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        // DisablePassive sets enabled to false; this check keeps the stack logic below from
        // running once that has happened.
        if (!enabled)
            return;

        if (ultimateActive)
        {
            ultimateTimer -= Time.deltaTime;
            // Elapsed ultimate time is derived from the remaining timer: with 6 s duration and 5.5
            // s left, elapsed is 0.5 s and the scale is 0.5.
            ApplyCoreEruptionBaseStartSize(EvaluateCoreEruptionBaseSizeScale(ultimateDurationSeconds - ultimateTimer));
            if (ultimateTimer <= 0f)
            {
                ultimateActive = false;
                TriggerEruption(false);
                timeSinceLastOroinaGain = 0f;
                StopCoreEruptionVfxPlayback();
            }
        }

        // Firing turns seconds into stacks, and each gain resets the idle time; only while not
        // firing and holding stacks does idle time grow.
        if (isFiring)
            UpdateFiringOroinaTicks(Time.deltaTime);
        else if (oroinaStacks > 0)
            timeSinceLastOroinaGain += Time.deltaTime;

        // Automatic eruption after eruptionDelaySeconds of idle time; it consumes the stacks,
        // which also stops this from firing again until new stacks arrive.
        if (oroinaStacks > 0 && timeSinceLastOroinaGain >= eruptionDelaySeconds)
            TriggerEruption(true);

        // Re-armed every frame at the cap, so stacks that reached 99 through any path still get
        // their one burn, but not while the ultimate runs.
        if (oroinaStacks >= MaxOroinaStacks && !ultimateActive)
            applyBurnNextHit = true;

        // Applied every frame, which is why AddOroina does not call these two itself.
        ApplyPassiveBuffs();
        ApplyWeaponBuffs();
        UpdateIdleWarningVfx();
    }

    /// <summary>
    /// The static event keeps a delegate to this instance, so it is detached here in addition to
    /// DisablePassive.
    /// </summary>
    void OnDestroy()
    {
        StopPressureSpikeVfxPlayback();
        TestHealthComponent.AnyHealthModified -= OnAnyHealthModified;
    }

    /// <summary>
    /// Blocks passive aether gain while the ultimate, the second skill's routine or the first
    /// skill's effect routine is active.
    /// </summary>
    protected override bool CanPassivelyGainAether() => !ultimateActive && ignitionSurgeRoutine == null && pressureSpikeVfxRoutine == null;

    /// <summary>
    /// Resets all stack state, then caches base heat gain before applying the reduction; with
    /// eruptionTriggerCount at zero the multiplier is 1, so weapons start at their base heat gain.
    /// </summary>
    public override void EnablePassive()
    {
        TestWeaponHandler weaponHandler = Controller.WeaponHandler;
        TestHealthComponent health = Controller.HealthComponent;

        enabled = true;
        oroinaStacks = 0;
        timeSinceLastOroinaGain = 0f;
        firingOroinaTickTimer = 0f;
        isFiring = false;
        eruptionTriggerCount = 0;
        applyBurnNextHit = false;
        ultimateActive = false;
        ultimateTimer = 0f;
        CacheWeaponHeatGainPerShot();
        ApplyWeaponOverheatGainReduction();
        ApplyWeaponBuffs();
        UpdateAuraVfx();
        UpdateIdleWarningVfx();
        UpdateCameraPostProcessing();

        if (weaponHandler)
        {
            weaponHandler.OnStartFiring += StartFiring;
            weaponHandler.OnStopFiring += StopFiring;
        }

        if (health)
            health.HealthModified += OnSelfHealthModified;

        // Removing before adding keeps a second EnablePassive from subscribing the static handler
        // twice.
        TestHealthComponent.AnyHealthModified -= OnAnyHealthModified;
        TestHealthComponent.AnyHealthModified += OnAnyHealthModified;
    }

    /// <summary>
    /// Unsubscribes every handler, stops the second skill routine and all effects, and restores
    /// weapon state from the cache before the cache is cleared.
    /// </summary>
    public override void DisablePassive()
    {
        TestWeaponHandler weaponHandler = Controller.WeaponHandler;
        TestHealthComponent health = Controller.HealthComponent;

        enabled = false;

        if (weaponHandler)
        {
            weaponHandler.OnStartFiring -= StartFiring;
            weaponHandler.OnStopFiring -= StopFiring;
        }

        if (health)
            health.HealthModified -= OnSelfHealthModified;

        TestHealthComponent.AnyHealthModified -= OnAnyHealthModified;

        if (ignitionSurgeRoutine != null)
        {
            StopCoroutine(ignitionSurgeRoutine);
            ignitionSurgeRoutine = null;
        }

        // Must run while baseWeaponHeatGainPerShot still holds the originals; it also clears the
        // map.
        RestoreWeaponState();
        RemovePassiveBuffs();
        eruptionTriggerCount = 0;
        ultimateActive = false;
        applyBurnNextHit = false;
        StopPressureSpikeVfxPlayback();
        StopIgnitionSurgeVfxPlayback();
        StopCoreEruptionVfxPlayback();
        StopSustainedVfx(auraVfx);
        StopSustainedVfx(auraSparksVfx);
        ForceResetIdleWarningVfx();

        if (eruptionLightRoutine != null)
        {
            StopCoroutine(eruptionLightRoutine);
            eruptionLightRoutine = null;
        }

        if (eruptionPointLight)
            eruptionPointLight.intensity = 0f;

        ClearCameraPostProcessing();
    }

    /// <summary>
    /// Resetting the tick timer on both start and stop means a partial second from an earlier burst
    /// never counts toward the next tick.
    /// </summary>
    void StartFiring()
    {
        isFiring = true;
        firingOroinaTickTimer = 0f;
    }

    void StopFiring()
    {
        isFiring = false;
        firingOroinaTickTimer = 0f;
    }

    /// <summary>
    /// Turns damage the plane itself takes into stacks, one per point of shield plus HP lost.
    /// Example: shield 10 → 0 and HP 50 → 45 give 15 stacks.
    /// </summary>
    void OnSelfHealthModified(TestHealthComponent _, TestHealthModificationRequest request, int previousHp, int previousShield)
    {
        TestHealthComponent health = Controller.HealthComponent;
        if (request.Type != HealthModificationType.Damage)
            return;

        // Both losses are clamped at zero, so a damage request that leaves values unchanged or
        // raises them adds nothing.
        var shieldLost = Mathf.Max(0, previousShield - health.CurrentShield);
        var hpLost = Mathf.Max(0, previousHp - health.CurrentHP);
        var totalLost = shieldLost + hpLost;
        if (totalLost <= 0)
            return;

        AddOroina(totalLost);
    }

    /// <summary>
    /// Listens to damage on every health component and keeps only damage this controller dealt to
    /// something other than itself.
    /// </summary>
    void OnAnyHealthModified(TestHealthComponent target, TestHealthModificationRequest request, int previousHp, int previousShield)
    {
        if (request.Type != HealthModificationType.Damage ||
            request.SourceController != Controller ||
            !target ||
            target == Controller.HealthComponent)
            return;

        var shieldLost = Mathf.Max(0, previousShield - target.CurrentShield);
        var hpLost = Mathf.Max(0, previousHp - target.CurrentHP);
        var totalLost = shieldLost + hpLost;
        if (totalLost <= 0)
            return;

        // During the ultimate every hit burns and the stacks are kept.
        if (ultimateActive)
        {
            ApplyBurn(target, ultimateBurnDurationSeconds, sourceUlt);
            return;
        }

        if (!applyBurnNextHit)
            return;

        // Outside the ultimate, a hit at max stacks spends them all on one long burn.
        ApplyBurn(target, maxStacksBurnDurationSeconds, sourcePassive);
        ClearOroina();
    }

    /// <summary>
    /// Only increases the count; non-positive amounts and gains at the cap change nothing. Example:
    /// 90 + 15 clamps to 99.
    /// </summary>
    void AddOroina(int amount)
    {
        if (amount <= 0)
            return;

        var previousStacks = oroinaStacks;
        oroinaStacks = Mathf.Clamp(oroinaStacks + amount, 0, MaxOroinaStacks);
        // At 99 stacks a further gain returns here without resetting the idle time, so the
        // automatic eruption still comes eruptionDelaySeconds after the last real gain.
        if (oroinaStacks <= previousStacks)
            return;

        timeSinceLastOroinaGain = 0f;
        // The ultimate check keeps the cast from arming the burn, since UseUltimate sets
        // ultimateActive before it adds stacks.
        if (oroinaStacks >= MaxOroinaStacks && !ultimateActive)
            applyBurnNextHit = true;

        RefreshThresholdTier();
        UpdateAuraVfx();
        UpdateIdleWarningVfx();
        UpdateCameraPostProcessing();
    }

    /// <summary>
    /// Called every frame, so HasModifier guards against stacking duplicate resistance modifiers;
    /// falling below the threshold removes it by key.
    /// </summary>
    void ApplyPassiveBuffs()
    {
        if (!Controller)
            return;

        StatusHandler status = Controller.StatusHandler;
        if (!status)
            return;

        if (oroinaStacks >= damageResistThreshold)
        {
            if (!status.HasModifier(sourcePassiveDR))
                status.ApplyModifier(new StatModifier(StatType.DamageTaken, 0f, -passiveDamageResistance, 0f, true, sourcePassiveDR, this));
        }
        else
        {
            status.RemoveByBuffName(sourcePassiveDR);
        }
    }

    /// <summary>
    /// Removes both resistance modifiers by key, including the one a second skill routine stopped
    /// early may have left.
    /// </summary>
    void RemovePassiveBuffs()
    {
        if (!Controller)
            return;

        StatusHandler status = Controller.StatusHandler;
        if (!status)
            return;

        status.RemoveByBuffName(sourcePassiveDR);
        status.RemoveByBuffName(sourceS2DR);
    }

    /// <summary>
    /// Damage grows one percent per stack: 50 stacks give 1.5 and 99 give 1.99. Fire rate jumps
    /// from 1 to 1.1 at 36 stacks.
    /// </summary>
    void ApplyWeaponBuffs()
    {
        if (!Controller)
            return;

        TestWeaponHandler weaponHandler = Controller.WeaponHandler;
        if (!weaponHandler)
            return;

        float fireRateMultiplier = oroinaStacks >= fireRateThreshold ? 1f + fireRateBonus : 1f;
        float damageMultiplier = 1f + oroinaStacks * 0.01f;

        foreach (TestWeapon weapon in weaponHandler.weapons)
        {
            if (!weapon)
                continue;

            weapon.SetFireRateStatusEffect(fireRateMultiplier);
            weapon.SetDamageStatusEffect(damageMultiplier);
        }
    }

    /// <summary>
    /// Writes neutral multipliers of 1 and the cached heat gain back to every weapon, then empties
    /// the cache so the next EnablePassive captures fresh values.
    /// </summary>
    void RestoreWeaponState()
    {
        if (!Controller)
            return;

        TestWeaponHandler weaponHandler = Controller.WeaponHandler;
        if (weaponHandler)
        {
            foreach (TestWeapon weapon in weaponHandler.weapons)
            {
                if (!weapon)
                    continue;

                weapon.SetFireRateStatusEffect(1f);
                weapon.SetDamageStatusEffect(1f);
                if (baseWeaponHeatGainPerShot.TryGetValue(weapon, out float baseHeatGainPerShot))
                    weapon.heatGainPerShot = baseHeatGainPerShot;
            }
        }

        baseWeaponHeatGainPerShot.Clear();
    }

    /// <summary>
    /// Only weapons not yet in the map are captured, so a weapon already reduced is never recorded
    /// with its reduced value.
    /// </summary>
    void CacheWeaponHeatGainPerShot()
    {
        if (!Controller)
            return;

        TestWeaponHandler weaponHandler = Controller.WeaponHandler;
        if (!weaponHandler)
            return;

        foreach (TestWeapon weapon in weaponHandler.weapons)
        {
            if (!weapon || baseWeaponHeatGainPerShot.ContainsKey(weapon))
                continue;

            baseWeaponHeatGainPerShot[weapon] = weapon.heatGainPerShot;
        }
    }

    /// <summary>
    /// Always computed from the cached base, so reductions replace each other instead of
    /// compounding. Example: base 2 after three eruptions gives 2 × (1 − 0.27) = 1.46.
    /// </summary>
    void ApplyWeaponOverheatGainReduction()
    {
        if (!Controller)
            return;

        TestWeaponHandler weaponHandler = Controller.WeaponHandler;
        if (!weaponHandler)
            return;

        float gainMultiplier = 1f - GetWeaponOverheatGainReduction();
        foreach (TestWeapon weapon in weaponHandler.weapons)
        {
            // Weapons not in the cache, such as ones added after EnablePassive, keep their current
            // heat gain.
            if (!weapon || !baseWeaponHeatGainPerShot.TryGetValue(weapon, out float baseHeatGainPerShot))
                continue;

            weapon.heatGainPerShot = baseHeatGainPerShot * gainMultiplier;
        }
    }

    /// <summary>
    /// Linear in eruptions and clamped. Example: eight eruptions give 0.72, clamped to 0.63.
    /// </summary>
    float GetWeaponOverheatGainReduction()
    {
        var reduction = eruptionTriggerCount * weaponOverheatGainReductionPerEruption;
        return Mathf.Clamp(reduction, 0f, weaponOverheatGainReductionMax);
    }

    /// <summary>
    /// Fails with no stacks. The count is recorded before clearing so the delayed damage uses the
    /// stacks held at cast time; during the ultimate the stacks are kept.
    /// </summary>
    public override bool UseSkill1()
    {
        var recordedStacks = oroinaStacks;
        if (recordedStacks <= 0)
            return false;

        PlayPressureSpikeVfx(recordedStacks);
        ResetWeaponHeat();
        if (!ultimateActive)
            ClearOroina();
        return true;
    }

    /// <summary>
    /// Restarts the routine on every use and always reports success; the effect is stopped and
    /// reset first so the new run grows from zero size.
    /// </summary>
    public override bool UseSkill2()
    {
        if (ignitionSurgeRoutine != null)
            StopCoroutine(ignitionSurgeRoutine);

        StopIgnitionSurgeVfxPlayback();
        ignitionSurgeRoutine = StartCoroutine(IgnitionSurgeRoutine());
        return true;
    }

    /// <summary>
    /// Fills the stacks, plays the growing core effect and fires a non-consuming eruption with
    /// full-strength visuals; the explicit reset removes a burn that was armed before the cast.
    /// </summary>
    public override bool UseUltimate()
    {
        ultimateActive = true;
        AddOroina(ultimateGrantedStacks);
        PlayCoreEruptionVfx();
        TriggerEruption(false, MaxOroinaStacks);
        timeSinceLastOroinaGain = 0f;
        ultimateTimer = ultimateDurationSeconds;
        applyBurnNextHit = false;
        return true;
    }

    /// <summary>
    /// Second skill. Above the fire rate threshold it adds timed damage resistance and takes
    /// non-lethal self-damage. It then holds weapon heat at zero for the whole duration, erupts
    /// once after one second without consuming, and adds stacks once per second.
    /// </summary>
    IEnumerator IgnitionSurgeRoutine()
    {
        StatusHandler statusHandler = Controller.StatusHandler;
        TestHealthComponent health = Controller.HealthComponent;
        bool appliedResist = false;
        bool eruptionTriggered = false;

        // Strictly greater than the threshold, so exactly 36 stacks do not qualify.
        if (oroinaStacks > fireRateThreshold && statusHandler)
        {
            statusHandler.ApplyModifier(new StatModifier(
                StatType.DamageTaken,
                0f,
                -ignitionSurgeDamageResistance,
                ignitionSurgeDurationSeconds,
                true,
                sourceS2DR,
                this));

            ApplyNonLethalSelfDamage(health, ignitionSurgeSelfDamage);
            appliedResist = true;
        }

        PlayIgnitionSurgeVfxOnly();
        ResetWeaponHeat();

        // The elapsed time and the one-second stack accumulator run separately so that the stack
        // ticks are counted in whole seconds.
        float durationTimer = 0f;
        float oroinaTickTimer = 0f;
        while (durationTimer < ignitionSurgeDurationSeconds)
        {
            float dt = Time.deltaTime;
            durationTimer += dt;
            oroinaTickTimer += dt;
            ApplyIgnitionSurgeBaseStartSize(EvaluateIgnitionSurgeBaseSizeScale(durationTimer));
            // One eruption per run, one second in, shown at full strength regardless of the
            // current stacks.
            if (!eruptionTriggered && durationTimer >= IgnitionSurgeEruptionDelaySeconds)
            {
                TriggerEruption(false, MaxOroinaStacks);
                timeSinceLastOroinaGain = 0f;
                eruptionTriggered = true;
            }

            // Ticks in whole seconds; with the defaults the frame that crosses 9 s also gives the
            // ninth tick, so 27 stacks in total (9 × 3).
            while (oroinaTickTimer >= 1f)
            {
                AddOroina(Mathf.RoundToInt(ignitionSurgeOroinaPerSecond));
                oroinaTickTimer -= 1f;
            }

            // Cleared every frame so the weapons cannot overheat during the surge, and once more
            // after the loop.
            ResetWeaponHeat();
            yield return null;
        }

        ResetWeaponHeat();
        StopIgnitionSurgeVfxPlayback();

        // Only removes the modifier if this run added it.
        if (appliedResist && statusHandler)
            statusHandler.RemoveByBuffName(sourceS2DR);

        ignitionSurgeRoutine = null;
    }

    /// <summary>
    /// Deals flat damage and a burn to hostile targets within the radius, shows the effect scaled
    /// by either the given count or the current stacks (-1), counts the eruption toward heat
    /// reduction and optionally clears the stacks.
    /// </summary>
    void TriggerEruption(bool consumeOroina = true, int eruptionStacks = -1)
    {
        float radius = eruptionBaseRadius;
        TriggerEruptionVfx(eruptionStacks < 0 ? oroinaStacks : eruptionStacks);

        float sqrRadius = radius * radius;
        foreach (TestHealthComponent target in GetHostileTargets())
        {
            if ((target.transform.position - transform.position).sqrMagnitude > sqrRadius)
                continue;

            target.ModifyHealth(
                HealthModificationType.Damage,
                eruptionBaseDamage,
                transform.position,
                Controller,
                sourcePassive);

            ApplyBurn(target, passiveBurnDurationSeconds, sourcePassive);
        }

        // Counted even when no target was in range, so the heat reduction grows with every
        // eruption.
        eruptionTriggerCount++;
        ApplyWeaponOverheatGainReduction();
        if (consumeOroina)
            ClearOroina();
    }

    /// <summary>
    /// Start speed scales from 1× at 0 stacks to 2× at 99. Example: 49 stacks give 49/99 ≈ 0.495,
    /// so about 1.49×.
    /// </summary>
    void TriggerEruptionVfx(int eruptionStacks)
    {
        float oroina01 = Mathf.Clamp01((float)eruptionStacks / MaxOroinaStacks);
        float eruptionStartSpeedMultiplier = Mathf.Lerp(1f, 2f, oroina01);

        ApplyEruptionParticleState(eruptionVfx, eruptionStartSpeedMultiplier);
        ApplyEruptionParticleState(eruptionSmokeVfx, eruptionStartSpeedMultiplier);
        ApplyEruptionParticleState(eruptionFireEmbersVfx, eruptionStartSpeedMultiplier);

        if (!eruptionPointLight)
        {
            eruptionLightRoutine = null;
            return;
        }

        // A new eruption restarts the light from zero instead of layering a second routine on the
        // same light.
        if (eruptionLightRoutine != null)
            StopCoroutine(eruptionLightRoutine);

        eruptionLightRoutine = StartCoroutine(EruptionLightRoutine(oroina01));
        // Speeds are restored only after all three eruption systems have no live particles, so the
        // scaled burst finishes at its scaled speed.
        StartCoroutine(RestoreEruptionParticleStateRoutine());
    }

    /// <summary>
    /// Needs a StatusHandler on the target's own GameObject; targets without one take the damage
    /// but no burn.
    /// </summary>
    void ApplyBurn(TestHealthComponent target, float durationSeconds, string sourceWeaponKey)
    {
        if (!target)
            return;

        if (!target.TryGetComponent(out StatusHandler statusHandler))
            return;

        statusHandler.AddStatusEffect(new TestBurn(statusHandler, durationSeconds, Controller, 5, sourceWeaponKey));
    }

    /// <summary>
    /// Clears the heat counter and the overheated flag on every weapon without changing heat gain
    /// per shot.
    /// </summary>
    void ResetWeaponHeat()
    {
        if (!Controller)
            return;

        TestWeaponHandler weaponHandler = Controller.WeaponHandler;
        if (!weaponHandler)
            return;

        foreach (TestWeapon weapon in weaponHandler.weapons)
        {
            if (!weapon)
                continue;

            weapon.currentOverHeatCount = 0f;
            weapon.isOverheated = false;
        }
    }

    /// <summary>
    /// Caps the self-damage at total HP plus shield minus one. Example: 20 HP, no shield and 27
    /// damage deal 19; at 1 HP with no shield nothing is dealt.
    /// </summary>
    void ApplyNonLethalSelfDamage(TestHealthComponent health, int damage)
    {
        if (!health || damage <= 0)
            return;

        int selfDamage = Mathf.Min(damage, Mathf.Max(0, health.CurrentHP + health.CurrentShield - 1));
        if (selfDamage <= 0)
            return;

        health.ModifyHealth(
            HealthModificationType.Damage,
            selfDamage,
            transform.position,
            Controller,
            sourceS2);
    }

    /// <summary>
    /// Unlike AddOroina, this applies weapon and passive buffs at once, so a consumed eruption or
    /// first skill drops the bonuses on the same frame.
    /// </summary>
    void ClearOroina()
    {
        oroinaStacks = 0;
        timeSinceLastOroinaGain = 0f;
        firingOroinaTickTimer = 0f;
        applyBurnNextHit = false;

        ApplyWeaponBuffs();
        ApplyPassiveBuffs();
        RefreshThresholdTier();
        UpdateAuraVfx();
        UpdateIdleWarningVfx();
        UpdateCameraPostProcessing();
    }

    /// <summary>
    /// The loop handles long frames: a 2.3 s frame gives two ticks and keeps 0.3 s for the next
    /// one.
    /// </summary>
    void UpdateFiringOroinaTicks(float deltaTime)
    {
        firingOroinaTickTimer += deltaTime;
        while (firingOroinaTickTimer >= OroinaTickIntervalSeconds)
        {
            AddOroina(Mathf.RoundToInt(oroinaGainPerSecondFiring));
            firingOroinaTickTimer -= OroinaTickIntervalSeconds;
        }
    }

    /// <summary>
    /// Only AddOroina and ClearOroina refresh the tier, so stacks edited directly in the inspector
    /// keep the old colour until the next change.
    /// </summary>
    void RefreshThresholdTier() => thresholdTier = GetThresholdTier(oroinaStacks);

    /// <summary>
    /// At zero stacks both aura systems stop emitting and their rates are zeroed; otherwise they
    /// play with emission scaled by the stack fraction and the tier colour.
    /// </summary>
    void UpdateAuraVfx()
    {
        if (!auraVfx)
            return;

        float oroina01 = Mathf.Clamp01((float)oroinaStacks / MaxOroinaStacks);
        if (oroinaStacks <= 0)
        {
            StopSustainedVfx(auraVfx);
            StopSustainedVfx(auraSparksVfx);
            SetParticleEmissionRate(auraVfx, 0f);
            SetParticleEmissionRate(auraSparksVfx, 0f);
            return;
        }

        Color tierColor = GetCurrentOroinaColor();
        PlaySustainedVfx(auraVfx);
        PlaySustainedVfx(auraSparksVfx);
        SetParticleEmissionRate(auraVfx, auraEmissionRateRange.Lerp01(oroina01));
        SetParticleEmissionRate(auraSparksVfx, auraSparksEmissionRateRange.Lerp01(oroina01));
        SetParticleColor(auraVfx, tierColor);
        SetParticleColor(auraSparksVfx, tierColor);
    }

    /// <summary>
    /// Shows nothing while firing, with no stacks, or before the idle minimum. After that, progress
    /// through the idle time range sets the child colour, child emission and base scale, while the
    /// main system stays at a fixed rate in an opaque copy of the colour.
    /// </summary>
    void UpdateIdleWarningVfx()
    {
        if (!idleWarningVfx)
            return;

        if (oroinaStacks <= 0 || isFiring)
        {
            ResetIdleWarningVfx();
            return;
        }

        if (timeSinceLastOroinaGain < idleWarningTimeRangeSeconds.min)
        {
            ResetIdleWarningVfx();
            return;
        }

        float progress01 = idleWarningTimeRangeSeconds.InverseLerp(timeSinceLastOroinaGain);
        Color currentColor = Color.Lerp(idleWarningStartColor, idleWarningEndColor, progress01);
        Color opaqueColor = currentColor;
        opaqueColor.a = 1f;
        float emissionRate = idleWarningEmissionRateRange.Lerp01(progress01);
        float scale = idleWarningScaleRange.Lerp01(progress01);

        // A fade from an earlier reset is cancelled so it does not fight the warning showing
        // again.
        StopIdleWarningShutdown();
        idleWarningProgress01 = progress01;
        PlaySustainedVfx(idleWarningVfx);
        SetParticleEmissionRate(idleWarningVfx, IdleWarningBaseEmissionRate);
        SetParticleColor(idleWarningVfx, opaqueColor);

        foreach (ParticleSystem childVfx in idleWarningChildVfx)
        {
            if (!childVfx)
                continue;

            PlaySustainedVfx(childVfx);
            SetParticleEmissionRate(childVfx, emissionRate);
            SetParticleColor(childVfx, currentColor);
        }

        SetIdleWarningScale(scale);
        idleWarningActive = true;
    }

    /// <summary>
    /// In play mode this starts a fade from the last progress instead of cutting off; it does
    /// nothing if the warning is not showing, so per-frame calls are cheap. Outside play mode it
    /// resets at once.
    /// </summary>
    void ResetIdleWarningVfx()
    {
        if (!Application.isPlaying)
        {
            ForceResetIdleWarningVfx();
            return;
        }

        if (!idleWarningActive)
            return;

        // Captured before the field is zeroed a few lines below, because the fade length and
        // starting emission come from it.
        float shutdownProgress01 = idleWarningProgress01;
        StopIdleWarningShutdown();
        StopSustainedVfx(idleWarningVfx);
        SetParticleEmissionRate(idleWarningVfx, 0f);
        SetParticleColor(idleWarningVfx, idleWarningStartColor);

        foreach (ParticleSystem childVfx in idleWarningChildVfx)
        {
            if (!childVfx)
                continue;

            // Children keep playing so the shutdown routine can fade their emission down.
            PlaySustainedVfx(childVfx);
        }

        idleWarningActive = false;
        idleWarningProgress01 = 0f;
        idleWarningShutdownRoutine = StartCoroutine(IdleWarningShutdownRoutine(shutdownProgress01));
    }

    void SetIdleWarningScale(float scale)
    {
        if (!idleWarningBaseTransform)
            return;

        idleWarningBaseTransform.localScale = Vector3.one * scale;
    }

    /// <summary>
    /// Cuts everything back to the stopped state with zero emission, the start colour and the
    /// minimum scale, cancelling any fade in progress.
    /// </summary>
    void ForceResetIdleWarningVfx()
    {
        StopIdleWarningShutdown();
        idleWarningActive = false;
        idleWarningProgress01 = 0f;
        StopSustainedVfx(idleWarningVfx);
        SetParticleEmissionRate(idleWarningVfx, 0f);
        SetParticleColor(idleWarningVfx, idleWarningStartColor);

        foreach (ParticleSystem childVfx in idleWarningChildVfx)
        {
            if (!childVfx)
                continue;

            StopSustainedVfx(childVfx);
            SetParticleEmissionRate(childVfx, 0f);
            SetParticleColor(childVfx, idleWarningStartColor);
        }

        SetIdleWarningScale(idleWarningScaleRange.min);
    }

    void StopIdleWarningShutdown()
    {
        if (idleWarningShutdownRoutine == null)
            return;

        StopCoroutine(idleWarningShutdownRoutine);
        idleWarningShutdownRoutine = null;
    }

    /// <summary>
    /// The fade lasts as many seconds as the progress value: progress 0.5 fades over 0.5 s and
    /// progress 1 over 1 s. Scale lerps to the minimum and child emission follows the progress back
    /// to 0.
    /// </summary>
    IEnumerator IdleWarningShutdownRoutine(float shutdownProgress01)
    {
        if (shutdownProgress01 <= 0f)
        {
            ForceResetIdleWarningVfx();
            yield break;
        }

        float shutdownDurationSeconds = shutdownProgress01;
        float elapsed = 0f;
        // Starts from the transform's actual scale when one exists; the fallback value is used
        // only if the transform is missing.
        Vector3 startScale = idleWarningBaseTransform ? idleWarningBaseTransform.localScale : Vector3.one * idleWarningScaleRange.Lerp01(shutdownProgress01);

        while (elapsed < shutdownDurationSeconds)
        {
            elapsed += Time.deltaTime;
            float shutdown01 = Mathf.Clamp01(elapsed / shutdownDurationSeconds);
            float currentProgress01 = Mathf.Lerp(shutdownProgress01, 0f, shutdown01);

            if (idleWarningBaseTransform)
                idleWarningBaseTransform.localScale = Vector3.Lerp(startScale, Vector3.one * idleWarningScaleRange.min, shutdown01);

            foreach (ParticleSystem childVfx in idleWarningChildVfx)
            {
                if (!childVfx)
                    continue;

                float emissionRate = idleWarningEmissionRateRange.Lerp01(currentProgress01);
                SetParticleEmissionRate(childVfx, emissionRate);
            }

            yield return null;
        }

        // The handle is cleared before the force reset so StopIdleWarningShutdown there does not
        // stop this routine while it is running.
        idleWarningShutdownRoutine = null;
        ForceResetIdleWarningVfx();
    }

    /// <summary>
    /// Vignette and desaturation follow the stack fraction. Example: 99 stacks give vignette 0.16
    /// and saturation −8; zero stacks clear the camera effect.
    /// </summary>
    void UpdateCameraPostProcessing()
    {
        if (!Controller)
            return;

        PrimaryCameraController cameraController = Controller.primaryCamera;
        if (!cameraController)
            return;

        if (oroinaStacks <= 0)
        {
            cameraController.ClearAbilityPostProcessing();
            return;
        }

        float oroina01 = Mathf.Clamp01((float)oroinaStacks / MaxOroinaStacks);
        float vignetteIntensity = auraVignetteIntensityMax * oroina01;
        float saturationOffset = Mathf.Lerp(0f, auraSaturationOffsetMin, oroina01);
        cameraController.SetAbilityPostProcessing(vignetteIntensity, GetCurrentOroinaColor(), saturationOffset);
    }

    void ClearCameraPostProcessing()
    {
        if (!Controller)
            return;

        PrimaryCameraController cameraController = Controller.primaryCamera;
        if (cameraController)
            cameraController.ClearAbilityPostProcessing();
    }

    /// <summary>
    /// Example with the defaults: 0 → -1, 1–35 → 0, 36–62 → 1, 63–98 → 2, 99 → 3. The order of the
    /// checks assumes the resistance threshold is above the fire rate threshold.
    /// </summary>
    int GetThresholdTier(int stackCount)
    {
        if (stackCount >= MaxOroinaStacks)
            return 3;

        if (stackCount >= damageResistThreshold)
            return 2;

        if (stackCount >= fireRateThreshold)
            return 1;

        return stackCount > 0 ? 0 : -1;
    }

    /// <summary>
    /// Tiers below 2, including -1, share the low colour.
    /// </summary>
    Color GetCurrentOroinaColor()
    {
        return thresholdTier switch
        {
            >= 3 => maxOroinaColor,
            >= 2 => midOroinaColor,
            _ => lowOroinaColor
        };
    }

    /// <summary>
    /// StopEmitting lets particles already alive finish while Play starts a fresh emission, so each
    /// eruption gives a new burst.
    /// </summary>
    static void PlayBurstVfx(ParticleSystem particleSystem)
    {
        if (!particleSystem)
            return;

        particleSystem.Stop(true, ParticleSystemStopBehavior.StopEmitting);
        particleSystem.Play(true);
    }

    /// <summary>
    /// Skips Play when already playing so repeated per-frame calls do not restart the system.
    /// </summary>
    static void PlaySustainedVfx(ParticleSystem particleSystem)
    {
        if (!particleSystem)
            return;

        if (!particleSystem.isPlaying)
            particleSystem.Play(true);
    }

    static void StopSustainedVfx(ParticleSystem particleSystem)
    {
        if (!particleSystem)
            return;

        particleSystem.Stop(true, ParticleSystemStopBehavior.StopEmitting);
    }

    /// <summary>
    /// The emission module is a struct wrapper, so setting it through the local copy changes the
    /// system itself; negative rates are clamped to zero.
    /// </summary>
    static void SetParticleEmissionRate(ParticleSystem particleSystem, float emissionRate)
    {
        ParticleSystem.EmissionModule emission = particleSystem.emission;
        emission.rateOverTimeMultiplier = Mathf.Max(0f, emissionRate);
    }

    static void SetParticleColor(ParticleSystem particleSystem, Color color)
    {
        ParticleSystem.MainModule main = particleSystem.main;
        main.startColor = color;
    }

    /// <summary>
    /// Restarts the first skill's effect: any running routine is stopped, child speeds are reset to
    /// base, and the main system starts again at zero size.
    /// </summary>
    void PlayPressureSpikeVfx(int recordedStacks)
    {
        if (!pressureSpikeVfx && (pressureSpikeChildVfx == null || pressureSpikeChildVfx.Length == 0))
            return;

        if (pressureSpikeVfxRoutine != null)
        {
            StopCoroutine(pressureSpikeVfxRoutine);
            pressureSpikeVfxRoutine = null;
        }

        RestorePressureSpikeParticleState();
        ApplyPressureSpikeParticleState();
        pressureSpikeVfxRoutine = StartCoroutine(PressureSpikeVfxRoutine(recordedStacks));
    }

    void ApplyPressureSpikeParticleState()
    {
        if (!pressureSpikeVfx)
            return;

        CachePressureSpikeBaseStartSize();
        ApplyPressureSpikeBaseStartSize(0f);
        PlaySustainedVfx(pressureSpikeVfx);
    }

    /// <summary>
    /// Captures the authored size only once, before any scaling, so every later restore returns to
    /// the original rather than a scaled value.
    /// </summary>
    void CachePressureSpikeBaseStartSize()
    {
        if (!pressureSpikeVfx || pressureSpikeBaseStartSizeCached)
            return;

        ParticleSystem.MainModule main = pressureSpikeVfx.main;
        pressureSpikeBaseStartSize = new ParticleStartSizeState(pressureSpikeVfx, main.startSize);
        pressureSpikeBaseStartSizeCached = true;
    }

    /// <summary>
    /// Scales from the cached base; a negative multiplier is clamped to zero.
    /// </summary>
    void ApplyPressureSpikeBaseStartSize(float scaleMultiplier)
    {
        if (!pressureSpikeVfx)
            return;

        CachePressureSpikeBaseStartSize();
        if (!pressureSpikeBaseStartSizeCached)
            return;

        ParticleSystem.MainModule main = pressureSpikeVfx.main;
        main.startSize = ScaleParticleStartSize(pressureSpikeBaseStartSize.baseStartSize, Mathf.Max(0f, scaleMultiplier));
    }

    void PlayIgnitionSurgeVfxOnly()
    {
        if (!ignitionSurgeVfx)
            return;

        CacheIgnitionSurgeBaseStartSize();
        ApplyIgnitionSurgeBaseStartSize(0f);
        PlaySustainedVfx(ignitionSurgeVfx);
    }

    void CacheIgnitionSurgeBaseStartSize()
    {
        if (!ignitionSurgeVfx || ignitionSurgeBaseStartSizeCached)
            return;

        ParticleSystem.MainModule main = ignitionSurgeVfx.main;
        ignitionSurgeBaseStartSize = new ParticleStartSizeState(ignitionSurgeVfx, main.startSize);
        ignitionSurgeBaseStartSizeCached = true;
    }

    void ApplyIgnitionSurgeBaseStartSize(float scaleMultiplier)
    {
        if (!ignitionSurgeVfx)
            return;

        CacheIgnitionSurgeBaseStartSize();
        if (!ignitionSurgeBaseStartSizeCached)
            return;

        ParticleSystem.MainModule main = ignitionSurgeVfx.main;
        main.startSize = ScaleParticleStartSize(ignitionSurgeBaseStartSize.baseStartSize, Mathf.Max(0f, scaleMultiplier));
    }

    /// <summary>
    /// Skipped if the size was never captured or the cached system no longer exists.
    /// </summary>
    void RestoreIgnitionSurgeBaseStartSize()
    {
        if (!ignitionSurgeBaseStartSizeCached || !ignitionSurgeBaseStartSize.ps)
            return;

        ParticleSystem.MainModule main = ignitionSurgeBaseStartSize.ps.main;
        main.startSize = ignitionSurgeBaseStartSize.baseStartSize;
    }

    void StopIgnitionSurgeVfxPlayback()
    {
        StopSustainedVfx(ignitionSurgeVfx);
        RestoreIgnitionSurgeBaseStartSize();
    }

    /// <summary>
    /// Sizes are cached before they are set to zero so the authored values are the ones recorded;
    /// Update then grows them.
    /// </summary>
    void PlayCoreEruptionVfx()
    {
        CacheCoreEruptionBaseStartSizes();
        ApplyCoreEruptionBaseStartSize(0f);
        foreach (ParticleSystem particleSystem in EnumerateCoreEruptionParticleSystems())
        {
            if (!particleSystem)
                continue;

            PlaySustainedVfx(particleSystem);
        }
    }

    /// <summary>
    /// Linear search per system to avoid duplicates; the list only grows, so systems stay recorded
    /// for later restores.
    /// </summary>
    void CacheCoreEruptionBaseStartSizes()
    {
        foreach (ParticleSystem particleSystem in EnumerateCoreEruptionParticleSystems())
        {
            if (!particleSystem)
                continue;

            bool alreadyCached = false;
            foreach (ParticleStartSizeState state in coreEruptionBaseStartSizes)
            {
                if (state.ps != particleSystem)
                    continue;

                alreadyCached = true;
                break;
            }

            if (alreadyCached)
                continue;

            ParticleSystem.MainModule main = particleSystem.main;
            coreEruptionBaseStartSizes.Add(new ParticleStartSizeState(particleSystem, main.startSize));
        }
    }

    /// <summary>
    /// Affects only systems already in the cache list.
    /// </summary>
    void ApplyCoreEruptionBaseStartSize(float scaleMultiplier)
    {
        float clampedMultiplier = Mathf.Max(0f, scaleMultiplier);
        foreach (ParticleStartSizeState state in coreEruptionBaseStartSizes)
        {
            if (!state.ps)
                continue;

            ParticleSystem.MainModule main = state.ps.main;
            main.startSize = ScaleParticleStartSize(state.baseStartSize, clampedMultiplier);
        }
    }

    void RestoreCoreEruptionBaseStartSizes()
    {
        foreach (ParticleStartSizeState state in coreEruptionBaseStartSizes)
        {
            if (!state.ps)
                continue;

            ParticleSystem.MainModule main = state.ps.main;
            main.startSize = state.baseStartSize;
        }
    }

    /// <summary>
    /// Stops all core systems, then restores their authored sizes so the next cast and any other
    /// use see the original values.
    /// </summary>
    void StopCoreEruptionVfxPlayback()
    {
        foreach (ParticleSystem particleSystem in EnumerateCoreEruptionParticleSystems())
        {
            if (!particleSystem)
                continue;

            StopSustainedVfx(particleSystem);
        }

        RestoreCoreEruptionBaseStartSizes();
    }

    /// <summary>
    /// Yields lazily and skips unassigned entries, including a missing root system.
    /// </summary>
    IEnumerable<ParticleSystem> EnumerateCoreEruptionParticleSystems()
    {
        if (coreEruptionVfx)
            yield return coreEruptionVfx;

        if (coreEruptionChildVfx == null)
            yield break;

        foreach (ParticleSystem particleSystem in coreEruptionChildVfx)
        {
            if (particleSystem)
                yield return particleSystem;
        }
    }

    /// <summary>
    /// Records a child system's authored start speed the first time it is seen.
    /// </summary>
    void CachePressureSpikeParticleStartSpeed(ParticleSystem ps)
    {
        foreach (ParticleStartSpeedState state in pressureSpikeParticleStartSpeeds)
        {
            if (state.ps == ps)
                return;
        }

        ParticleSystem.MainModule main = ps.main;
        pressureSpikeParticleStartSpeeds.Add(new ParticleStartSpeedState(ps, main.startSpeed));
    }

    /// <summary>
    /// Always adds to the cached base, so repeated casts do not pile speed on top of speed; systems
    /// without a cached entry are left unchanged.
    /// </summary>
    static void ApplyAddedParticleStartSpeed(
        ParticleSystem ps,
        IReadOnlyList<ParticleStartSpeedState> states,
        float speedToAdd)
    {
        foreach (ParticleStartSpeedState state in states)
        {
            if (state.ps != ps)
                continue;

            ParticleSystem.MainModule main = ps.main;
            main.startSpeed = AddParticleStartSpeed(state.baseStartSpeed, speedToAdd);
            return;
        }
    }

    /// <summary>
    /// Drives the first skill over five seconds, scaling the main system, starting and stopping
    /// children, and dealing damage once at 2.5 s with the count recorded at cast.
    /// </summary>
    IEnumerator PressureSpikeVfxRoutine(int recordedStacks)
    {
        float elapsed = 0f;
        bool childVfxStarted = false;
        bool damageApplied = false;
        while (elapsed < PressureSpikeSkillDurationSeconds)
        {
            elapsed += Time.deltaTime;
            ApplyPressureSpikeBaseStartSize(EvaluatePressureSpikeBaseSizeScale(elapsed));

            if (!childVfxStarted && elapsed >= PressureSpikeGrowthDurationSeconds)
            {
                StartPressureSpikeChildVfx();
                childVfxStarted = true;
            }

            if (!damageApplied && elapsed >= PressureSpikeDamageDelaySeconds)
            {
                ApplyPressureSpikeDamage(recordedStacks);
                damageApplied = true;
            }

            if (childVfxStarted && elapsed >= PressureSpikeChildVfxEndSeconds)
            {
                StopPressureSpikeChildVfx();
                childVfxStarted = false;
            }

            yield return null;
        }

        // Cleanup and clearing the handle happen only after the full five seconds; stopping the
        // routine early skips any damage not yet dealt.
        StopPressureSpikeVfx();
        pressureSpikeVfxRoutine = null;
    }

    /// <summary>
    /// Stops the main and child systems and restores both size and speed to their authored values.
    /// </summary>
    void StopPressureSpikeVfx()
    {
        if (pressureSpikeVfx)
            StopSustainedVfx(pressureSpikeVfx);

        StopPressureSpikeChildVfx();
        RestorePressureSpikeBaseStartSize();
        RestorePressureSpikeParticleState();
    }

    /// <summary>
    /// Used by OnDestroy and DisablePassive; stopping the routine first keeps it from changing
    /// effects after they are reset.
    /// </summary>
    void StopPressureSpikeVfxPlayback()
    {
        if (pressureSpikeVfxRoutine != null)
        {
            StopCoroutine(pressureSpikeVfxRoutine);
            pressureSpikeVfxRoutine = null;
        }

        StopPressureSpikeVfx();
    }

    void RestorePressureSpikeParticleState()
    {
        foreach (ParticleStartSpeedState state in pressureSpikeParticleStartSpeeds)
        {
            if (!state.ps)
                continue;

            ParticleSystem.MainModule main = state.ps.main;
            main.startSpeed = state.baseStartSpeed;
        }
    }

    void RestorePressureSpikeBaseStartSize()
    {
        if (!pressureSpikeBaseStartSizeCached || !pressureSpikeBaseStartSize.ps)
            return;

        ParticleSystem.MainModule main = pressureSpikeBaseStartSize.ps.main;
        main.startSize = pressureSpikeBaseStartSize.baseStartSize;
    }

    /// <summary>
    /// Adds the plane's current speed to each child's base start speed. Example: at 40 m/s a
    /// constant base speed of 10 becomes 50.
    /// </summary>
    void StartPressureSpikeChildVfx()
    {
        if (pressureSpikeChildVfx == null)
            return;

        var addedSpeed = 0f;
        if (Controller && Controller.PlaneRigidbody)
            addedSpeed = Controller.PlaneRigidbody.linearVelocity.magnitude;

        foreach (ParticleSystem ps in pressureSpikeChildVfx)
        {
            if (!ps)
                continue;

            CachePressureSpikeParticleStartSpeed(ps);
            ApplyAddedParticleStartSpeed(ps, pressureSpikeParticleStartSpeeds, addedSpeed);
            PlaySustainedVfx(ps);
        }
    }

    void StopPressureSpikeChildVfx()
    {
        if (pressureSpikeChildVfx == null)
            return;

        foreach (ParticleSystem ps in pressureSpikeChildVfx)
        {
            if (!ps)
                continue;

            StopSustainedVfx(ps);
        }
    }

    /// <summary>
    /// Tier from recorded stacks sets both damage and burn. Example: 20 stacks give 20 damage and a
    /// 5 s burn; 40 give 80 and 10 s; 70 give 210 and 15 s.
    /// </summary>
    void ApplyPressureSpikeDamage(int recordedStacks)
    {
        int burnTier = 1;
        float burnDurationSeconds = pressureSpikeBaseBurnDurationSeconds;
        if (recordedStacks >= damageResistThreshold)
        {
            burnTier = 3;
            burnDurationSeconds *= 3f;
        }
        else if (recordedStacks >= fireRateThreshold)
        {
            burnTier = 2;
            burnDurationSeconds *= 2f;
        }
        int damage = recordedStacks * burnTier;

        float sqrRadius = pressureSpikeRangeMeters * pressureSpikeRangeMeters;
        foreach (TestHealthComponent target in GetHostileTargets())
        {
            Vector3 offset = target.transform.position - transform.position;
            if (offset.sqrMagnitude > sqrRadius)
                continue;

            // Vector3.Angle returns 0–180 degrees, so with 45 the cone is 90 degrees wide around
            // the plane's forward.
            float angle = Vector3.Angle(transform.forward, offset);
            if (angle > pressureSpikeHalfAngleDegrees)
                continue;

            target.ModifyHealth(
                HealthModificationType.Damage,
                damage,
                transform.position,
                Controller,
                sourceS1);

            // Knockback pushes along the offset from the plane to the target.
            if (target.TryGetComponent(out Rigidbody rb))
                KnockbackUtility.ApplyForce(rb, offset, KnockbackStrength.Light);

            ApplyBurn(target, burnDurationSeconds, sourceS1);
        }
    }

    /// <summary>
    /// 0–2 s grows linearly (1 s gives 0.5), 2–4 s holds at 1, and 4–5 s shrinks (4.5 s gives 0.5);
    /// past 5 s the clamp keeps it at 0.
    /// </summary>
    float EvaluatePressureSpikeBaseSizeScale(float elapsedSeconds)
    {
        if (elapsedSeconds <= PressureSpikeGrowthDurationSeconds)
            return Mathf.Lerp(0f, 1f, Mathf.Clamp01(elapsedSeconds / PressureSpikeGrowthDurationSeconds));

        if (elapsedSeconds < PressureSpikeChildVfxEndSeconds)
            return 1f;

        return Mathf.Lerp(1f, 0f, Mathf.Clamp01((elapsedSeconds - PressureSpikeChildVfxEndSeconds) / (PressureSpikeSkillDurationSeconds - PressureSpikeChildVfxEndSeconds)));
    }

    float EvaluateIgnitionSurgeBaseSizeScale(float elapsedSeconds)
    {
        if (elapsedSeconds <= IgnitionSurgeGrowthDurationSeconds)
            return Mathf.Lerp(0f, 1f, Mathf.Clamp01(elapsedSeconds / IgnitionSurgeGrowthDurationSeconds));

        // Max keeps the shrink from starting before growth ends: with a 1.5 s duration the shrink
        // would start at 1 s instead of 0.5 s.
        float shrinkStartSeconds = Mathf.Max(
            IgnitionSurgeGrowthDurationSeconds,
            ignitionSurgeDurationSeconds - IgnitionSurgeShrinkDurationSeconds);
        if (elapsedSeconds < shrinkStartSeconds)
            return 1f;

        return Mathf.Lerp(1f, 0f, Mathf.Clamp01((elapsedSeconds - shrinkStartSeconds) / IgnitionSurgeShrinkDurationSeconds));
    }

    /// <summary>
    /// With the 6 s ultimate: 0–1 s grows, 1–5 s holds, 5–6 s shrinks.
    /// </summary>
    float EvaluateCoreEruptionBaseSizeScale(float elapsedSeconds)
    {
        if (elapsedSeconds <= CoreEruptionGrowthDurationSeconds)
            return Mathf.Lerp(0f, 1f, Mathf.Clamp01(elapsedSeconds / CoreEruptionGrowthDurationSeconds));

        float shrinkStartSeconds = Mathf.Max(
            CoreEruptionGrowthDurationSeconds,
            ultimateDurationSeconds - CoreEruptionShrinkDurationSeconds);
        if (elapsedSeconds < shrinkStartSeconds)
            return 1f;

        return Mathf.Lerp(1f, 0f, Mathf.Clamp01((elapsedSeconds - shrinkStartSeconds) / CoreEruptionShrinkDurationSeconds));
    }

    /// <summary>
    /// The speed is always rescaled from the cached base before the burst replays, so the
    /// multiplier never compounds across eruptions.
    /// </summary>
    void ApplyEruptionParticleState(ParticleSystem ps, float startSpeedMultiplier)
    {
        if (!ps)
            return;

        CacheEruptionParticleStartSpeed(ps);
        RestoreScaledParticleStartSpeed(ps, startSpeedMultiplier);
        PlayBurstVfx(ps);
    }

    void CacheEruptionParticleStartSpeed(ParticleSystem ps)
    {
        foreach (ParticleStartSpeedState state in eruptionParticleStartSpeeds)
        {
            if (state.ps == ps)
                return;
        }

        ParticleSystem.MainModule main = ps.main;
        eruptionParticleStartSpeeds.Add(new ParticleStartSpeedState(ps, main.startSpeed));
    }

    void RestoreScaledParticleStartSpeed(ParticleSystem ps, float multiplier)
    {
        foreach (ParticleStartSpeedState state in eruptionParticleStartSpeeds)
        {
            if (state.ps != ps)
                continue;

            ParticleSystem.MainModule main = ps.main;
            main.startSpeed = ScaleParticleStartSpeed(state.baseStartSpeed, multiplier);
            return;
        }
    }

    void RestoreEruptionParticleStartSpeed(ParticleSystem ps)
    {
        foreach (ParticleStartSpeedState state in eruptionParticleStartSpeeds)
        {
            if (state.ps != ps)
                continue;

            ParticleSystem.MainModule main = ps.main;
            main.startSpeed = state.baseStartSpeed;
            return;
        }
    }

    /// <summary>
    /// Waits one frame before polling so the burst just played can emit, then restores speeds once
    /// all three systems are empty.
    /// </summary>
    IEnumerator RestoreEruptionParticleStateRoutine()
    {
        yield return null;

        while (IsAnyEruptionParticleAlive())
            yield return null;

        RestoreEruptionParticleState();
    }

    void RestoreEruptionParticleState()
    {
        RestoreEruptionParticleStartSpeed(eruptionVfx);
        RestoreEruptionParticleStartSpeed(eruptionSmokeVfx);
        RestoreEruptionParticleStartSpeed(eruptionFireEmbersVfx);
    }

    bool IsAnyEruptionParticleAlive()
    {
        return IsParticleSystemAlive(eruptionVfx) ||
               IsParticleSystemAlive(eruptionSmokeVfx) ||
               IsParticleSystemAlive(eruptionFireEmbersVfx);
    }

    /// <summary>
    /// IsAlive(true) includes child systems, so a system counts as alive while any child still has
    /// particles.
    /// </summary>
    static bool IsParticleSystemAlive(ParticleSystem ps) => ps && ps.IsAlive(true);

    /// <summary>
    /// Peak intensity scales from 25 at 0 stacks to 50 at 99, rises over 0.5 s and decays over 1.5
    /// s, and ends at exactly zero.
    /// </summary>
    IEnumerator EruptionLightRoutine(float oroina01)
    {
        if (!eruptionPointLight)
            yield break;

        float peakIntensity = Mathf.Lerp(EruptionLightIntensityMin, EruptionLightIntensityMax, oroina01);

        eruptionPointLight.intensity = 0f;

        float timer = 0f;
        while (timer < EruptionLightRiseDurationSeconds)
        {
            timer += Time.deltaTime;
            float normalizedTime = Mathf.Clamp01(timer / EruptionLightRiseDurationSeconds);
            eruptionPointLight.intensity = Mathf.Lerp(0f, peakIntensity, normalizedTime);
            yield return null;
        }

        timer = 0f;
        while (timer < EruptionLightDecayDurationSeconds)
        {
            timer += Time.deltaTime;
            float normalizedTime = Mathf.Clamp01(timer / EruptionLightDecayDurationSeconds);
            eruptionPointLight.intensity = Mathf.Lerp(peakIntensity, 0f, normalizedTime);
            yield return null;
        }

        eruptionPointLight.intensity = 0f;
        eruptionLightRoutine = null;
    }

    /// <summary>
    /// Builds a new curve in the base mode, multiplying the constants and the curve multiplier
    /// while keeping the same curve shapes. Example: constant 10 × 1.5 gives 15, and a 5–8 range ×
    /// 2 gives 10–16.
    /// </summary>
    static ParticleSystem.MinMaxCurve ScaleParticleStartSpeed(ParticleSystem.MinMaxCurve baseCurve, float multiplier)
    {
        ParticleSystem.MinMaxCurve scaledCurve = new ParticleSystem.MinMaxCurve(baseCurve.constant * multiplier)
        {
            mode = baseCurve.mode,
            curveMultiplier = baseCurve.curveMultiplier * multiplier,
            constantMin = baseCurve.constantMin * multiplier,
            constantMax = baseCurve.constantMax * multiplier,
            curveMin = baseCurve.curveMin,
            curveMax = baseCurve.curveMax
        };

        return scaledCurve;
    }

    static ParticleSystem.MinMaxCurve ScaleParticleStartSize(ParticleSystem.MinMaxCurve baseCurve, float multiplier)
    {
        ParticleSystem.MinMaxCurve scaledCurve = new ParticleSystem.MinMaxCurve(baseCurve.constant * multiplier)
        {
            mode = baseCurve.mode,
            curveMultiplier = baseCurve.curveMultiplier * multiplier,
            constantMin = baseCurve.constantMin * multiplier,
            constantMax = baseCurve.constantMax * multiplier,
            curveMin = baseCurve.curveMin,
            curveMax = baseCurve.curveMax
        };

        return scaledCurve;
    }

    /// <summary>
    /// Adds the amount to every constant and to the curve multiplier. Example: a 5–8 range plus 40
    /// gives 45–48, and a curve multiplier of 2 becomes 42.
    /// </summary>
    static ParticleSystem.MinMaxCurve AddParticleStartSpeed(ParticleSystem.MinMaxCurve baseCurve, float amount)
    {
        ParticleSystem.MinMaxCurve addedCurve = new ParticleSystem.MinMaxCurve(baseCurve.constant + amount)
        {
            mode = baseCurve.mode,
            curveMultiplier = baseCurve.curveMultiplier + amount,
            constantMin = baseCurve.constantMin + amount,
            constantMax = baseCurve.constantMax + amount,
            curveMin = baseCurve.curveMin,
            curveMax = baseCurve.curveMax
        };

        return addedCurve;
    }

    /// <summary>
    /// Pairs a system with the start-speed curve captured from it, so lookups match by system
    /// reference.
    /// </summary>
    readonly struct ParticleStartSpeedState
    {
        public readonly ParticleSystem ps;
        public readonly ParticleSystem.MinMaxCurve baseStartSpeed;

        public ParticleStartSpeedState(ParticleSystem ps, ParticleSystem.MinMaxCurve baseStartSpeed)
        {
            this.ps = ps;
            this.baseStartSpeed = baseStartSpeed;
        }
    }

    /// <summary>
    /// Pairs a system with its authored start-size curve; the system reference may later be
    /// destroyed, which the restore methods check before use.
    /// </summary>
    readonly struct ParticleStartSizeState
    {
        public readonly ParticleSystem ps;
        public readonly ParticleSystem.MinMaxCurve baseStartSize;

        public ParticleStartSizeState(ParticleSystem ps, ParticleSystem.MinMaxCurve baseStartSize)
        {
            this.ps = ps;
            this.baseStartSize = baseStartSize;
        }
    }
}
