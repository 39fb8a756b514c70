/*
 * Drives the turrets mounted on a SpearOfEternity from one place. Initialise drops destroyed
 * turret references and pushes the weapon user, status scales and target to every turret. It also
 * subscribes to each turret's death so that turret explodes and is deactivated. Difficulty ranks
 * switch which turrets are active and set max-HP, fire-rate and damage stat modifiers, each under
 * a fixed name with the boss as source. The status-effect setters reapply the rate and damage
 * modifiers with the stored difficulty bonus added.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[DisallowMultipleComponent]
public sealed class SpearOfEternityTurretCoordinator : MonoBehaviour
{
    [Header("Turrets")]
    [SerializeField] private EnemyTurretController[] turrets;
    /// <summary>
    /// Turrets left active at rank F and below. When this array is null or empty, no turret is
    /// switched off.
    /// </summary>
    [SerializeField] private EnemyTurretController[] fRankTurretBucket;

    [Header("Status Effects")]
    [Min(0.01f)]
    [SerializeField] private float fireRateScale = 1f;
    [Min(0f)]
    [SerializeField] private float damageMultiplier = 1f;

    /// <summary>
    /// Fixed modifier names, one per stat, passed with the boss as source on every application.
    /// </summary>
    private const string BossTurretFireRateModifierName = "SpearOfEternity_TurretFireRate";
    private const string BossTurretDamageModifierName = "SpearOfEternity_TurretDamage";
    private const string BossTurretMaxHpModifierName = "SpearOfEternity_TurretMaxHp";

    /// <summary>
    /// Null unless the weapon user override is a SpearOfEternity; without it, turret deaths play no
    /// explosion.
    /// </summary>
    private SpearOfEternity boss;
    private IWeaponUser weaponUserOverride;
    private Transform targetTransform;
    private TestHealthComponent targetHealth;
    private float presetFireRateBonus;
    private float presetDamageBonus;
    /// <summary>
    /// Keeps each subscribed death handler so the same delegate can be removed later.
    /// </summary>
    private readonly Dictionary<TestHealthComponent, Action> deathHandlers = new Dictionary<TestHealthComponent, Action>();

    private enum SoETurretArchetype
    {
        Unknown,
        AutoCannon,
        PlasmaCannon,
        MissileLauncher
    }

    public EnemyTurretController[] Turrets => turrets;

    /// <summary>
    /// Prunes the arrays, stores the target and override, initialises every turret with them, then
    /// rebinds the death handlers. A repeat call unbinds the old handlers first.
    /// </summary>
    public void Initialise(Transform player = null, TestHealthComponent health = null, IWeaponUser overrideWeaponUser = null)
    {
        PruneMissingTurrets();

        boss = overrideWeaponUser as SpearOfEternity;
        weaponUserOverride = overrideWeaponUser;
        targetTransform = player;
        targetHealth = health;

        ApplyCoordinatorState();
        BindTurretHealthEvents();
    }

    /// <summary>
    /// Reruns each turret's Initialise as well as its SetTarget, so the current override and status
    /// scales are pushed again.
    /// </summary>
    public void SetTarget(Transform player, TestHealthComponent health)
    {
        targetTransform = player;
        targetHealth = health;
        ApplyCoordinatorState();
    }

    public void ApplyDifficultyBucketOverrides(DifficultyRank presetDifficultyRank)
    {
        PruneMissingTurrets();
        if (turrets == null || turrets.Length == 0)
        {
            return;
        }

        // Ranks compare by enum order. Above F every turret is made active; at F or below only
        // bucket members are, unless the bucket is empty.
        bool useFRankBucket = presetDifficultyRank <= DifficultyRank.F;
        HashSet<EnemyTurretController> fBucketSet = null;
        if (useFRankBucket && fRankTurretBucket != null && fRankTurretBucket.Length > 0)
        {
            fBucketSet = new HashSet<EnemyTurretController>(fRankTurretBucket);
        }

        foreach (EnemyTurretController turret in turrets)
        {
            if (!turret)
            {
                continue;
            }

            // Only turrets whose active state differs from the wanted one are toggled.
            bool shouldBeActive = !useFRankBucket || fBucketSet == null || fBucketSet.Contains(turret);
            if (turret.gameObject.activeSelf == shouldBeActive)
            {
                continue;
            }

            turret.gameObject.SetActive(shouldBeActive);
        }
    }

    /// <summary>
    /// Stores the rank's fire-rate and damage bonuses for later status-effect changes, then sets
    /// each turret's max HP, fire rate and damage modifiers. At S, a plasma turret targets 100 HP
    /// with fire rate 1.2 and damage 1.1 when both status scales are 1.
    /// </summary>
    public void ApplyDifficultyScaling(DifficultyRank presetDifficultyRank)
    {
        presetFireRateBonus = ResolvePresetFireRateBonus(presetDifficultyRank);
        presetDamageBonus = ResolvePresetDamageBonus(presetDifficultyRank);

        foreach (EnemyTurretController turret in turrets)
        {
            if (!turret)
            {
                continue;
            }

            ApplyTurretDifficultyScaling(turret, presetDifficultyRank);
        }
    }

    public void SetWeaponUserOverride(IWeaponUser overrideWeaponUser)
    {
        boss = overrideWeaponUser as SpearOfEternity;
        weaponUserOverride = overrideWeaponUser;
        foreach (EnemyTurretController turret in turrets)
        {
            if (turret) turret.SetWeaponUserOverride(weaponUserOverride);
        }
    }

    /// <summary>
    /// Non-positive rates are raised to 0.01 before the modifier is reapplied to every turret.
    /// </summary>
    public void SetFireRateStatusEffect(float fireRate)
    {
        fireRateScale = Mathf.Max(0.01f, fireRate);
        foreach (EnemyTurretController turret in turrets)
        {
            ApplyTurretFireRateModifier(turret);
        }
    }

    public void SetDamageStatusEffect(float damageMult)
    {
        damageMultiplier = Mathf.Max(0f, damageMult);
        foreach (EnemyTurretController turret in turrets)
        {
            ApplyTurretDamageModifier(turret, presetDamageBonus);
        }
    }

    private void OnDestroy()
    {
        UnbindTurretHealthEvents();
    }

    private void ApplyCoordinatorState()
    {
        if (turrets == null || turrets.Length == 0)
        {
            return;
        }

        foreach (EnemyTurretController turret in turrets)
        {
            if (!turret)
            {
                continue;
            }

            turret.Initialise(weaponUserOverride, fireRateScale, damageMultiplier);
            turret.SetTarget(targetTransform, targetHealth);
        }
    }

    private void ApplyTurretDifficultyScaling(EnemyTurretController turret, DifficultyRank presetDifficultyRank)
    {
        if (!turret)
        {
            return;
        }

        int targetHp = ResolveTargetHp(turret, presetDifficultyRank);
        ApplyTurretMaxHpModifier(turret, targetHp);
        ApplyTurretFireRateModifier(turret);
        ApplyTurretDamageModifier(turret, ResolvePresetDamageBonus(presetDifficultyRank));
    }

    private void ApplyTurretMaxHpModifier(EnemyTurretController turret, int targetHp)
    {
        if (!turret)
        {
            return;
        }

        TestHealthComponent health = turret.Health;
        StatusHandler statusHandler = turret.StatusHandler;
        if (health == null || statusHandler == null)
        {
            return;
        }

        // The flat delta moves max HP from the base to the target. A plasma turret with a base of
        // 50 at rank A (target 80) gets +30, and unknown turrets target their base, giving 0.
        int flatDelta = targetHp - health.BaseMaxHP;
        statusHandler.ApplyModifier(new StatModifier(
            StatType.MaxHP,
            flatDelta,
            0f,
            0f,
            true,
            BossTurretMaxHpModifierName,
            boss));
    }

    private void ApplyTurretFireRateModifier(EnemyTurretController turret)
    {
        if (!turret)
        {
            return;
        }

        StatusHandler statusHandler = turret.StatusHandler;
        if (statusHandler == null)
        {
            return;
        }

        // Rank B (bonus 0.1) with a scale of 1 gives 1.1 and a +0.1 percent modifier; a scale of
        // 0.5 gives 0.6 and -0.4.
        float effectiveFireRateMult = presetFireRateBonus + fireRateScale;
        statusHandler.ApplyModifier(new StatModifier(
            StatType.FireRate,
            0f,
            effectiveFireRateMult - 1f,
            0f,
            true,
            BossTurretFireRateModifierName,
            boss));
    }

    private void ApplyTurretDamageModifier(EnemyTurretController turret, float damageBonus)
    {
        if (!turret)
        {
            return;
        }

        StatusHandler statusHandler = turret.StatusHandler;
        if (statusHandler == null)
        {
            return;
        }

        // Damage uses the same form: rank A or above adds 0.10, so a multiplier of 1 gives +0.1. A
        // multiplier of 0 below A gives -1.
        float effectiveDamageMult = damageBonus + damageMultiplier;
        statusHandler.ApplyModifier(new StatModifier(
            StatType.DamageDealt,
            0f,
            effectiveDamageMult - 1f,
            0f,
            true,
            BossTurretDamageModifierName,
            boss));
    }

    private static float ResolvePresetDamageBonus(DifficultyRank presetDifficultyRank)
    {
        if (presetDifficultyRank >= DifficultyRank.A)
        {
            return 0.10f;
        }

        return 0f;
    }

    /// <summary>
    /// Fire-rate bonus steps are 0.2 at S and above, 0.1 from B up to below S, and 0 otherwise.
    /// </summary>
    private static float ResolvePresetFireRateBonus(DifficultyRank presetDifficultyRank)
    {
        if (presetDifficultyRank >= DifficultyRank.S)
        {
            return 0.20f;
        }

        if (presetDifficultyRank >= DifficultyRank.B)
        {
            return 0.10f;
        }

        return 0f;
    }

    /// <summary>
    /// Picks a fixed HP for each archetype by rank band. The default keeps the turret's base max
    /// HP, or 1 when it has no health component.
    /// </summary>
    private static int ResolveTargetHp(EnemyTurretController turret, DifficultyRank presetDifficultyRank)
    {
        SoETurretArchetype archetype = ResolveTurretArchetype(turret);
        switch (archetype)
        {
            case SoETurretArchetype.AutoCannon:
                return presetDifficultyRank >= DifficultyRank.S ? 60
                    : (presetDifficultyRank >= DifficultyRank.A ? 50
                        : (presetDifficultyRank >= DifficultyRank.B ? 40 : 30));
            case SoETurretArchetype.PlasmaCannon:
                return presetDifficultyRank >= DifficultyRank.S ? 100
                    : (presetDifficultyRank >= DifficultyRank.A ? 80
                        : (presetDifficultyRank >= DifficultyRank.B ? 65 : 50));
            case SoETurretArchetype.MissileLauncher:
                return presetDifficultyRank >= DifficultyRank.S ? 150
                    : (presetDifficultyRank >= DifficultyRank.A ? 120
                        : (presetDifficultyRank >= DifficultyRank.B ? 100 : 80));
            default:
                return turret != null && turret.Health != null
                    ? turret.Health.BaseMaxHP
                    : 1;
        }
    }

    /// <summary>
    /// Checks the object name before the primary weapon name, and within each checks missile, then
    /// plasma, then auto. A name containing both missile and auto therefore counts as a missile
    /// launcher.
    /// </summary>
    private static SoETurretArchetype ResolveTurretArchetype(EnemyTurretController turret)
    {
        if (!turret)
        {
            return SoETurretArchetype.Unknown;
        }

        string nameToken = turret.name.ToLowerInvariant();
        if (nameToken.Contains("missile"))
        {
            return SoETurretArchetype.MissileLauncher;
        }

        if (nameToken.Contains("plasma"))
        {
            return SoETurretArchetype.PlasmaCannon;
        }

        if (nameToken.Contains("auto"))
        {
            return SoETurretArchetype.AutoCannon;
        }

        string primaryWeaponName = turret.GetPrimaryWeaponName().ToLowerInvariant();
        if (primaryWeaponName.Contains("alpha zero") || primaryWeaponName.Contains("missile"))
        {
            return SoETurretArchetype.MissileLauncher;
        }

        if (primaryWeaponName.Contains("plasma"))
        {
            return SoETurretArchetype.PlasmaCannon;
        }

        if (primaryWeaponName.Contains("nano") || primaryWeaponName.Contains("auto"))
        {
            return SoETurretArchetype.AutoCannon;
        }

        return SoETurretArchetype.Unknown;
    }

    /// <summary>
    /// Unity's overloaded truth test also drops references to destroyed turrets, not only nulls.
    /// Both arrays are rebuilt without them.
    /// </summary>
    private void PruneMissingTurrets()
    {
        if (turrets != null && turrets.Length > 0)
        {
            List<EnemyTurretController> cleaned = new List<EnemyTurretController>(turrets.Length);
            foreach (EnemyTurretController turret in turrets)
            {
                if (!turret)
                {
                    continue;
                }

                cleaned.Add(turret);
            }

            turrets = cleaned.ToArray();
        }

        if (fRankTurretBucket == null || fRankTurretBucket.Length == 0)
        {
            return;
        }

        List<EnemyTurretController> fList = new List<EnemyTurretController>(fRankTurretBucket.Length);
        foreach (EnemyTurretController turret in fRankTurretBucket)
        {
            if (!turret)
            {
                continue;
            }

            fList.Add(turret);
        }

        fRankTurretBucket = fList.ToArray();
    }

    private void BindTurretHealthEvents()
    {
        // Unbinding first keeps a repeated call from subscribing a second handler to the same
        // health component.
        UnbindTurretHealthEvents();
        if (turrets == null || turrets.Length == 0)
        {
            return;
        }

        foreach (EnemyTurretController turret in turrets)
        {
            TestHealthComponent health = turret ? turret.Health : null;
            if (health == null)
            {
                continue;
            }

            // The lambda captures this iteration's turret, so each handler acts on its own turret.
            Action handler = () => HandleTurretDestroyed(turret);
            deathHandlers[health] = handler;
            health.OnDeath += handler;
        }
    }

    private void UnbindTurretHealthEvents()
    {
        foreach (KeyValuePair<TestHealthComponent, Action> kvp in deathHandlers)
        {
            TestHealthComponent health = kvp.Key;
            Action handler = kvp.Value;
            // Skips health components that are null or destroyed, since there is nothing to
            // unsubscribe from.
            if (health == null)
            {
                continue;
            }

            health.OnDeath -= handler;
        }

        deathHandlers.Clear();
    }

    /// <summary>
    /// On a turret's death, plays a pooled explosion at its position when the boss is known, then
    /// deactivates the turret.
    /// </summary>
    private void HandleTurretDestroyed(EnemyTurretController turret)
    {
        if (!turret)
        {
            return;
        }

        if (boss)
        {
            boss.TryPlayPooledExplosion(turret.transform.position);
        }

        turret.gameObject.SetActive(false);
    }
}
