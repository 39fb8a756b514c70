/*
 * A MonoBehaviour gun that decides whether a shot can fire from a shot timer and an optional heat
 * meter. A fired shot either goes to a pool manager as a missile or applies hitscan damage with a
 * muzzle flare and a tracer. Stats are copied from the WeaponData asset, and base fire rate,
 * damage and cooldown are kept apart so that status-effect multipliers are reapplied to them
 * without compounding. Update advances the shot timer, decays heat after a delay and drives the
 * fill bar. Reaching the heat cap starts a coroutine that blocks Fire for the cooldown penalty and
 * raises the overheat and cooled-down events. Spawn points are cycled round-robin over the
 * non-null entries of spawnTransforms, and the older single and paired transform fields are folded
 * into that array.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TestWeapon : MonoBehaviour
{
    /// <summary>
    /// Used by HandleHit to pick the shooter object and team, and by LaunchMissile to find the
    /// missile's controller; TestWeaponHandler assigns it.
    /// </summary>
    public IWeaponUser owner;
    /// <summary>
    /// When assigned, CacheWeaponDataStats overwrites most fields below from this asset, so their
    /// inspector values only matter while it is null.
    /// </summary>
    public WeaponData weaponData;
    [Header("General Stats")]
    public string weaponName = "Test Weapon";
    public AmmoClass ammoClass;
    public int weaponWeight = 10;
    public float ADSTime = 0.25f;

    /// <summary>
    /// Minimum seconds between shots, compared against timeSinceLastShot; it is derived as
    /// baseFireRate divided by the fire-rate multiplier, so direct edits are lost on the next
    /// status-effect change.
    /// </summary>
    public float fireRate = 0.2f;
    public float range = 1000f;
    /// <summary>
    /// Effective damage: baseDamage times the damage multiplier, rounded.
    /// </summary>
    public int damage = 20;

    [Header("Audio Clips")]
    public AudioClip fireSFX;
    public AudioClip overheatSFX;

    [Header("Projectile")]
    public GameObject projectilePrefab;
    /// <summary>
    /// Shots rotate through the non-null entries in order; null slots are skipped rather than
    /// breaking the cycle.
    /// </summary>
    public Transform[] spawnTransforms;
    /// <summary>
    /// Folded into spawnTransforms only when that array has no non-null entry, and still used as
    /// the fallback spawn point after that.
    /// </summary>
    [SerializeField, HideInInspector] private Transform spawnTransform;

    [Header("Visuals")]
    public GameObject muzzleVFX;
    public ParticleSystem[] muzzleFlares;
    [Header("Tracer Settings")]
    private float tracerSpeed = 600f;
    private float tracerLifetime = 0.2f;
    private float tracerWidth = 0.05f;
    private float tracerLength = 2f;
    /// <summary>
    /// A tracer is drawn on every Nth hitscan shot; a value of zero or less disables tracers
    /// through CanUseTracer.
    /// </summary>
    private int tracerEveryNthRound = 3;
    private MinMaxColor tracerColorGradient = new MinMaxColor(Color.white);
    [SerializeField] private DemoFlightSceneManager demoFlightManager;
    [SerializeField] private ArcadePoolManager arcadePoolManager;
    [SerializeField, HideInInspector] private bool isPairedWeapon;
    /// <summary>
    /// Cleared by MigrateLegacySpawnTransforms once its value has been moved into spawnTransforms.
    /// </summary>
    [SerializeField, HideInInspector] private Transform pairedWeaponSpawnTransform;
    /// <summary>
    /// Unmodified values that the status-effect multipliers are applied to.
    /// </summary>
    float baseFireRate = 0.2f;
    int baseDamage = 20;
    /// <summary>
    /// Counts down once per hitscan shot; a tracer plays when it reaches zero.
    /// </summary>
    int tracerShotCounter = 1;

    [Header("OverHeat Stats")]
    public bool canOverHeat;
    /// <summary>
    /// Heat added per fired shot; with the defaults, 13 shots reach the cap of 100.
    /// </summary>
    public float heatGainPerShot = 8f;
    public int maxOverHeatCount = 100;
    public float overHeatDecayRate = 5f;
    /// <summary>
    /// Seconds without a shot before heat starts to decay.
    /// </summary>
    public float overHeatDecayDelay = 1f;
    /// <summary>
    /// Length of the overheat lockout in seconds, after the cooldown multiplier.
    /// </summary>
    public float cooldownPenalty = 2f;
    /// <summary>
    /// While true, Fire returns false and heat does not decay; only OverheatCooldown or OnEnable
    /// clear it.
    /// </summary>
    public bool isOverheated = false;

    public float currentOverHeatCount = 0;
    [Header("UI Bars")]
    public Image overheatFillImage;
    /// <summary>
    /// min is the colour when cold and after cooling, max the colour while overheated, with a blend
    /// in between.
    /// </summary>
    public MinMaxColor overheatColorGradient = new(Color.blue, Color.red);

    /// <summary>
    /// Seeded with fireRate so the first shot after enabling is not delayed.
    /// </summary>
    private float timeSinceLastShot;
    private Coroutine overheatRoutine;
    /// <summary>
    /// Position among the non-null spawn transforms, not an index into the raw array.
    /// </summary>
    private int nextSpawnTransformIndex;
    /// <summary>
    /// Kept at 0.01 or more for fire rate and cooldown, because fire rate divides the base
    /// interval.
    /// </summary>
    float statusEffectFireRateMultiplier = 1f;
    float statusEffectDamageMultiplier = 1f;
    float statusEffectCooldownMultiplier = 1f;
    float baseCooldownPenalty = 2f;

    /// <summary>
    /// Optional events so other systems can react (e.g. screen damage effects).
    /// </summary>
    public event System.Action OnOverheated;
    /// <summary>
    /// Raised when the lockout ends and heat has been reset to zero.
    /// </summary>
    public event System.Action OnCooledDown;
    /// <summary>
    /// Reads the spawn point the next shot will use without advancing the cycle.
    /// </summary>
    public Transform CurrentSpawnTransform => GetCurrentSpawnTransform();

    /// <summary>
    /// Resetting the counter makes the first tracer with a new pool appear on the Nth shot.
    /// </summary>
    public void InitializeTracerPool(DemoFlightSceneManager manager)
    {
        demoFlightManager = manager;
        ResetTracerShotCounter();
    }

    public void InitializeTracerPool(ArcadePoolManager manager)
    {
        arcadePoolManager = manager;
        ResetTracerShotCounter();
    }

    /// <summary>
    /// Stats are cached before the timer is seeded, so the timer starts at the status-adjusted fire
    /// rate.
    /// </summary>
    void Start()
    {
        MigrateLegacySpawnTransforms();
        CacheWeaponDataStats();
        ResetSpawnTransformCycle();
        timeSinceLastShot = fireRate;
        if (overheatFillImage == null) return;
        overheatFillImage.fillAmount = 0f;
        overheatFillImage.color = overheatColorGradient.min;
    }

    /// <summary>
    /// OnDisable stops the cooldown coroutine before it can clear the lock, so enabling again
    /// resets heat, the lock and the bar here.
    /// </summary>
    void OnEnable()
    {
        MigrateLegacySpawnTransforms();
        timeSinceLastShot = fireRate;
        ResetSpawnTransformCycle();

        if (overheatFillImage != null)
        {
            overheatFillImage.fillAmount = 0f;
            overheatFillImage.color = overheatColorGradient.min;
        }

        isOverheated = false;
        currentOverHeatCount = 0f;
        ResetTracerShotCounter();
    }

    void OnDisable()
    {
        // Any running lockout is abandoned; the stale handle is cleared so TriggerOverheat does
        // not stop a dead coroutine.
        StopAllCoroutines();
        overheatRoutine = null;
    }

    private void CacheWeaponDataStats()
    {
        MigrateLegacySpawnTransforms();

        // With no asset, the current field values are taken as the base values so that the
        // multipliers still apply.
        if (weaponData == null)
        {
            Debug.LogError("Weapon data is not set for " + gameObject.name);
            baseFireRate = fireRate;
            baseDamage = damage;
            baseCooldownPenalty = cooldownPenalty;
            ApplyFireRateStatusEffect();
            ApplyCooldownStatusEffect();
            ApplyDamageStatusEffect();

            return;
        }

        weaponName = weaponData.weaponName;
        baseFireRate = weaponData.fireRate;
        range = weaponData.range;
        baseDamage = weaponData.damage;
        ammoClass = weaponData.ammoClass;
        ADSTime = weaponData.ADSTime;
        weaponWeight = weaponData.weaponWeight;
        canOverHeat = weaponData.canOverHeat;
        maxOverHeatCount = weaponData.maxOverHeatCount;
        overHeatDecayRate = weaponData.overHeatDecayRate;
        overHeatDecayDelay = weaponData.overHeatDecayDelay;
        heatGainPerShot = weaponData.heatGainPerShot;
        cooldownPenalty = weaponData.cooldownPenalty;
        baseCooldownPenalty = weaponData.cooldownPenalty;
        fireSFX = weaponData.fireSFX;
        overheatSFX = weaponData.overheatSFX;
        projectilePrefab = weaponData.projectilePrefab;
        muzzleVFX = weaponData.VFXObject;
        tracerSpeed = weaponData.tracerSpeed;
        tracerLifetime = weaponData.tracerLifetime;
        tracerWidth = weaponData.tracerWidth;
        tracerLength = weaponData.tracerLength;
        tracerEveryNthRound = weaponData.tracerEveryNthRound;
        tracerColorGradient = weaponData.tracerColorGradient;
        ApplyFireRateStatusEffect();
        ApplyCooldownStatusEffect();
        ApplyDamageStatusEffect();
        ResetTracerShotCounter();
    }
    /// <summary>
    /// Runs in the editor when inspector values change, so the inspector shows the asset's values
    /// and the derived stats.
    /// </summary>
    private void OnValidate()
    {
        MigrateLegacySpawnTransforms();
        CacheWeaponDataStats();
    }
    void Update()
    {
        timeSinceLastShot += Time.deltaTime;

        if (!canOverHeat) return;
        // Example: decay rate 5 and delay 1 — after the last shot, heat of 40 stays put for 1
        // second and then falls 5 per second, reaching 0 after 8 more seconds.
        if (!isOverheated && currentOverHeatCount > 0f && timeSinceLastShot >= overHeatDecayDelay)
            currentOverHeatCount = Mathf.MoveTowards(currentOverHeatCount, 0f, overHeatDecayRate * Time.deltaTime);

        if (!(overheatFillImage)) return;
        // Example: heat 60 of 100 gives a fill of 0.6 and a colour 60% of the way along the
        // gradient.
        float normalized = Mathf.Clamp01(currentOverHeatCount / maxOverHeatCount);
        overheatFillImage.fillAmount = normalized;
        // While overheated, this writes a full bar, but coroutines that yield null resume after
        // Update, so the draining value from OverheatCooldown is what shows.
        overheatFillImage.color = isOverheated ? overheatColorGradient.max : overheatColorGradient.Lerp01(normalized);
    }

    /// <summary>
    /// Tries to fire this weapon while respecting fire rate and overheat state.
    /// Returns true if the shot was actually fired.
    /// </summary>
    public bool Fire(Vector3 targetPosition, TestHealthComponent targetHealth = null)
    {
        if (timeSinceLastShot < fireRate || isOverheated)
            return false;

        // Advances the round-robin; spawnIndex is the index among the non-null spawn points, used
        // for the matching flare.
        Transform spawnTransform = GetNextSpawnTransform(out int spawnIndex);
        Vector3 spawnPosition = spawnTransform.position;
        Transform targetTransform = targetHealth != null ? targetHealth.transform : null;

        // Missile shots leave damage and visuals to the pool manager, so no flare or tracer is
        // played here.
        if (projectilePrefab != null)
            LaunchMissile(spawnPosition, Quaternion.LookRotation((targetPosition - spawnPosition).normalized), targetTransform, targetPosition);
        else
        {
            // Without a health target, the shot is still fired and shown, but nothing is damaged.
            if (targetHealth != null)
            {
                HandleHit(targetHealth, targetPosition);
            }
            HandleMuzzleFlare(spawnIndex);
            PlayTracer(spawnPosition, targetPosition);
        }

        // The timer restarts only for a shot that was actually fired.
        timeSinceLastShot = 0f;

        if (canOverHeat)
            ApplyHeat();

        return true;
    }

    /// <summary>
    /// The fire-rate multiplier divides the interval: 2 turns a base of 0.2 s into 0.1 s. Damage
    /// 1.5 turns 20 into 30, and zero is allowed. Cooldown 0.5 turns a 2 s lockout into 1 s.
    /// </summary>
    public void SetStatusEffectModifiers(float fireRateMultiplier, float damageMultiplier, float cooldownMultiplier = 1f)
    {
        statusEffectFireRateMultiplier = Mathf.Max(0.01f, fireRateMultiplier);
        statusEffectDamageMultiplier = Mathf.Max(0f, damageMultiplier);
        statusEffectCooldownMultiplier = Mathf.Max(0.01f, cooldownMultiplier);
        ApplyFireRateStatusEffect();
        ApplyCooldownStatusEffect();
        ApplyDamageStatusEffect();
    }

    public void SetFireRateStatusEffect(float fireRateMultiplier)
    {
        statusEffectFireRateMultiplier = Mathf.Max(0.01f, fireRateMultiplier);
        ApplyFireRateStatusEffect();
    }

    public void SetCooldownStatusEffect(float cooldownMultiplier)
    {
        statusEffectCooldownMultiplier = Mathf.Max(0.01f, cooldownMultiplier);
        ApplyCooldownStatusEffect();
    }

    public void SetDamageStatusEffect(float damageMultiplier)
    {
        statusEffectDamageMultiplier = Mathf.Max(0f, damageMultiplier);
        ApplyDamageStatusEffect();
    }
    private void HandleHit(TestHealthComponent targetHealth, Vector3 targetPoint)
    {
        // Without an owner, the weapon's own GameObject and Team.Undefined are used for the shield
        // check.
        GameObject shooter = owner != null ? owner.Transform.gameObject : gameObject;
        Team shooterTeam = owner != null ? owner.Team : Team.Undefined;
        TestShieldHitResult shieldHitResult = ShieldUtility.CheckTestShieldBlock(shooter, targetPoint, range, shooterTeam);
        // A blocking shield takes the hit: its impact effect plays and the target takes no damage.
        if (shieldHitResult.Blocked)
        {
            shieldHitResult.TestHealthComponent.GetComponent<TestLifeline>().PlayShieldImpact(targetPoint);
            return;
        }

        // Null when the owner is not a TestController; the request is still sent, but without a
        // controller attached.
        TestController shooterController = owner as TestController;
        targetHealth.ModifyHealth(new TestHealthModificationRequest(
            HealthModificationType.Damage,
            damage,
            transform.position,
            shooterController,
            weaponKey: weaponData.modelName,
            weaponIcon: weaponData.icon));
    }

    private void LaunchMissile(Vector3 spawnPosition, Quaternion rotation, Transform targetTransform, Vector3 fallbackTarget)
    {
        // An emplacement's missiles fly for its owner, and so for the owner's team.
        TestController missileOwner = owner as TestController ?? (owner as TestEmplacement)?.Owner;
        MissileLaunchData launchData = new MissileLaunchData
        {
            Target = targetTransform,
            TargetPoint = fallbackTarget,
            Owner = missileOwner,
            WeaponKey = weaponData.modelName,
            WeaponIcon = weaponData.icon
        };

        // The demo flight manager takes precedence; with neither manager set, nothing is launched.
        if (demoFlightManager != null)
            demoFlightManager.LaunchMissile(spawnPosition, rotation, launchData);
        else if (arcadePoolManager != null)
            arcadePoolManager.LaunchMissile(spawnPosition, rotation, launchData);
    }

    private void HandleMuzzleFlare(int spawnTransformIndex)
    {
        if (muzzleFlares == null || muzzleFlares.Length == 0)
            return;

        // One flare is shared by all spawn points; otherwise the spawn index picks a flare,
        // clamped so that three spawn points with two flares send index 2 to flare 1.
        int flareIndex = muzzleFlares.Length == 1
            ? 0
            : Mathf.Clamp(spawnTransformIndex, 0, muzzleFlares.Length - 1);

        // Stopping and clearing first restarts the flare on every shot instead of letting an
        // earlier burst run on.
        muzzleFlares[flareIndex].Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
        muzzleFlares[flareIndex].Play();
    }

    private void ApplyHeat()
    {
        // Example: gain 8 and max 100 — the 13th shot brings heat to 104 and triggers the
        // overheat.
        currentOverHeatCount += heatGainPerShot;

        if (currentOverHeatCount >= maxOverHeatCount)
            TriggerOverheat();
    }

    private void TriggerOverheat()
    {
        if (isOverheated) return;

        isOverheated = true;
        // Clamps any overshoot so the bar and the Readiness check see exactly the maximum.
        currentOverHeatCount = maxOverHeatCount;

        if (overheatFillImage != null)
        {
            overheatFillImage.fillAmount = 1f;
            overheatFillImage.color = overheatColorGradient.max;
        }

        if (overheatRoutine != null)
            StopCoroutine(overheatRoutine);

        // An inactive object cannot run the coroutine, so the weapon stays locked until OnEnable
        // resets it.
        if (isActiveAndEnabled)
            overheatRoutine = StartCoroutine(OverheatCooldown());
    }

    private IEnumerator OverheatCooldown()
    {
        float elapsed = 0f;

        // Waits one frame before raising OnOverheated.
        yield return null;
        OnOverheated?.Invoke();

        while (elapsed < cooldownPenalty)
        {
            elapsed += Time.deltaTime;
            // Drains the bar linearly: with a 2 s penalty, 0.5 s elapsed gives a fill of 0.75.
            float t = Mathf.InverseLerp(0f, cooldownPenalty, elapsed);

            if (overheatFillImage)
                overheatFillImage.fillAmount = 1f - t;

            yield return null;
        }

        // Heat stays at its maximum for the whole lockout, because Update's decay is skipped while
        // overheated.
        currentOverHeatCount = 0f;
        isOverheated = false;

        OnCooledDown?.Invoke();

        if (overheatFillImage)
        {
            overheatFillImage.fillAmount = 0f;
            overheatFillImage.color = overheatColorGradient.min;
        }

        overheatRoutine = null;
    }
    /// <summary>
    /// Is this weapon ready to fire?
    /// </summary>
    public WeaponReadiness Readiness =>
        isOverheated
            ? WeaponReadiness.NotReady                    // fully locked
            : (canOverHeat && currentOverHeatCount > maxOverHeatCount * 0.75f)
                ? WeaponReadiness.UsableButCautious       // warning stage
                : WeaponReadiness.FullyReady;
    private void PlayTracer(Vector3 startPosition, Vector3 endPosition)
    {
        if (!CanUseTracer) return;
        // With N = 3 and the counter reset to 3, tracers appear on hitscan shots 3, 6, 9 and so
        // on.
        tracerShotCounter--;
        if (tracerShotCounter > 0) return;
        // The count is reset before a pool is asked, so a shot whose pool has no free tracer still
        // uses up its turn.
        ResetTracerShotCounter();
        Tracer tracer = null;
        if (demoFlightManager != null)
            if (!demoFlightManager.TryGetTracer(out tracer)) return;
        if (arcadePoolManager != null)
            if (!arcadePoolManager.TryGetTracer(out tracer)) return;
        if (tracer == null) return;
        tracer.Play(startPosition, endPosition, tracerSpeed, tracerLifetime, tracerWidth, tracerLength, tracerColorGradient);
    }
    private bool CanUseTracer => tracerEveryNthRound > 0 && tracerSpeed > 0f && tracerLifetime > 0f && tracerWidth > 0f;
    /// <summary>
    /// Kept at 1 or more so a non-positive N never leaves the counter at zero.
    /// </summary>
    private void ResetTracerShotCounter() => tracerShotCounter = Mathf.Max(1, tracerEveryNthRound);
    /// <summary>
    /// The floors keep the interval and the lockout positive.
    /// </summary>
    private void ApplyFireRateStatusEffect() => fireRate = Mathf.Max(0.0001f, baseFireRate / statusEffectFireRateMultiplier);
    private void ApplyCooldownStatusEffect() => cooldownPenalty = Mathf.Max(0.0001f, baseCooldownPenalty * statusEffectCooldownMultiplier);
    private void ApplyDamageStatusEffect() => damage = Mathf.Max(0, Mathf.RoundToInt(baseDamage * statusEffectDamageMultiplier));
    /// <summary>
    /// Builds the array from the legacy fields, primary first and paired second, only when the
    /// array has no usable entry; afterwards the paired field is cleared.
    /// </summary>
    private void MigrateLegacySpawnTransforms()
    {
        if (HasConfiguredSpawnTransforms()) return;
        if (spawnTransform == null && pairedWeaponSpawnTransform == null) return;

        if (spawnTransform != null && pairedWeaponSpawnTransform != null)
            spawnTransforms = new[] { spawnTransform, pairedWeaponSpawnTransform };
        else if (spawnTransform != null)
            spawnTransforms = new[] { spawnTransform };
        else
            spawnTransforms = new[] { pairedWeaponSpawnTransform };

        isPairedWeapon = false;
        pairedWeaponSpawnTransform = null;
    }

    private bool HasConfiguredSpawnTransforms()
    {
        if (spawnTransforms == null || spawnTransforms.Length == 0) return false;
        foreach (Transform transform in spawnTransforms)
            if (transform != null) return true;
        return false;
    }

    /// <summary>
    /// Same selection as GetNextSpawnTransform but leaves the index unchanged; falls back to the
    /// legacy spawnTransform, then to this weapon's own transform.
    /// </summary>
    private Transform GetCurrentSpawnTransform()
    {
        if (spawnTransforms != null)
        {
            int configuredCount = 0;
            foreach (Transform transform in spawnTransforms)
                if (transform != null) configuredCount++;

            if (configuredCount > 0)
            {
                int targetIndex = nextSpawnTransformIndex % configuredCount;
                int configuredIndex = 0;
                foreach (Transform transform in spawnTransforms)
                {
                    if (transform == null) continue;
                    if (configuredIndex == targetIndex) return transform;
                    configuredIndex++;
                }
            }
        }

        return spawnTransform != null ? spawnTransform : transform;
    }

    /// <summary>
    /// Example: the array [A, null, B] has 2 usable entries, so shots go A (index 0), B (index 1),
    /// A, and so on.
    /// </summary>
    private Transform GetNextSpawnTransform(out int spawnIndex)
    {
        if (spawnTransforms != null)
        {
            int configuredCount = 0;
            foreach (Transform transform in spawnTransforms)
                if (transform != null) configuredCount++;

            if (configuredCount > 0)
            {
                int targetIndex = nextSpawnTransformIndex % configuredCount;
                int configuredIndex = 0;
                foreach (Transform transform in spawnTransforms)
                {
                    if (transform == null) continue;
                    if (configuredIndex == targetIndex)
                    {
                        // Wrapping with the current count keeps the stored index in range even
                        // when entries are nulled between shots.
                        nextSpawnTransformIndex = (targetIndex + 1) % configuredCount;
                        spawnIndex = targetIndex;
                        return transform;
                    }

                    configuredIndex++;
                }
            }
        }

        // The fallback spawn point reports index 0 so that a single flare still plays.
        spawnIndex = 0;
        return spawnTransform != null ? spawnTransform : transform;
    }

    private void ResetSpawnTransformCycle() => nextSpawnTransformIndex = 0;
}
