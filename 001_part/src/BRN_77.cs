/*
 * Tracks a heat value between 0 and 100 that rises while the plane's weapons fire and when the
 * plane takes damage, and falls while it is idle below the cap. Heat above set levels adds passive
 * stat modifiers. At full heat the next hit this plane deals burns its target, or, after an idle
 * delay, the heat vents as area damage. Firing and health events are subscribed in EnablePassive
 * and removed in DisablePassive, and they set the flags and timers that Update reads each frame.
 * The skills and the ultimate spend or add heat, and the ultimate pauses decay, venting and burn
 * arming for as long as its timer runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BRN_77 : PlaneAbilitySet, IStatModSource
{
    [Header("Heat Settings")]
    public float heatDecayRate = 1f;
    public float heatGainPerSecondFiring = 5f;
    /// <summary>
    /// Multiplied by the damage taken: 12 damage at the default of 1 adds 12 heat.
    /// </summary>
    public float heatGainOnDamage = 1f;
    /// <summary>
    /// Seconds without firing and without taking damage before a full heat bar vents.
    /// </summary>
    public float idleVentDelay = 5f;
    public float ventRadius = 100f;

    /// <summary>
    /// Kept within [0, MaxHeat] by GainHeat. It is reset to 0 by venting, by a consumed burn hit,
    /// by Skill 1 outside the ultimate, and by EnablePassive.
    /// </summary>
    private float currentHeat = 0f;
    /// <summary>
    /// Armed when heat reaches MaxHeat outside the ultimate, and consumed by the next damage this
    /// controller deals to another health component.
    /// </summary>
    private bool applyBurnNextHit = false;
    private float idleTimer = 0f;
    private bool isFiring = false;

    [Header("Overburn Directive Passive")]
    public int extraPacks = 6;
    public AmmoClass ammoClass = AmmoClass.MediumCaliber;

    private bool ultimateActive = false;
    private float ultimateTimer = 0f;

    private WeaponHandler weaponHandler;
    private StatusHandler statMods;
    private Controller controller;
    private StorageHandler storage;

    /// <summary>
    /// One buffer is shared by every overlap query here, so each query reports at most 10
    /// colliders.
    /// </summary>
    private readonly Collider[] colliders = new Collider[10];

    private const float MaxHeat = 100f;
    private const float FireRateThreshold = 40f;
    private const float ResistThreshold = 70f;

    [Header("Relentless Protocol Passive")]
    public float relentlessBuildUpTime = 2f;
    public float relentlessMaxBonus = 0.2f;
    private float relentlessFiringTimer = 0f;
    /// <summary>
    /// Holds each weapon's fireRate as first seen, so each frame scales from that value and the
    /// bonus does not compound.
    /// </summary>
    private readonly Dictionary<Weapon, float> relentlessBaseFireRates = new Dictionary<Weapon, float>();

    #region Stat Source Id's

    private string sourcePassive;
    private string sourcePassiveFR;
    private string sourcePassiveDR;

    private string sourceRelentlessFR;
    private string sourceRelentlessDT;
    private string sourceRelentlessDD;


    private string sourceS1;
    private string sourceS2;
    private string sourceS2DR;

    private string sourceUlt;

    public string SourceId => "BRN_77";

    /// <summary>
    /// Gives each modifier its own name, so one can be checked or removed by name without touching
    /// the others.
    /// </summary>
    void Awake()
    {
        sourcePassive = SourceId + "_Passive";
        sourcePassiveFR = sourcePassive + "_FR";
        sourcePassiveDR = sourcePassive + "_DR";

        sourceRelentlessFR = SourceId + "_Relentless_FR";
        sourceRelentlessDT = SourceId + "_Relentless_DT";
        sourceRelentlessDD = SourceId + "_Relentless_DD";

        sourceS1 = SourceId + "_S1";
        sourceS2 = SourceId + "_S2";
        sourceS2DR = sourceS2 + "_DR";

        sourceUlt = SourceId + "_Ult";
    }
    #endregion


    protected override void Update()
    {
        if (!enabled) return;
        base.Update();

        if (ultimateActive)
        {
            // The ultimate lasts until this countdown reaches zero, and then decay, venting and
            // burn arming resume.
            ultimateTimer -= Time.deltaTime;
            if (ultimateTimer <= 0f) ultimateActive = false;
        }

        if (isFiring)
        {
            // Heat rises linearly while firing: at 5 per second, 20 seconds of steady fire takes
            // heat from 0 to 100.
            GainHeat(heatGainPerSecondFiring * Time.deltaTime);
            idleTimer = 0f;
        }
        else
        {
            idleTimer += Time.deltaTime;

            // Heat at the cap never decays (the next line requires less than MaxHeat). It stays at
            // 100 until it vents here or a burn hit uses it up.
            if (!ultimateActive && idleTimer >= idleVentDelay && currentHeat >= MaxHeat)
            {
                VentHeat();
                currentHeat = 0f;
            }
            if (!ultimateActive && currentHeat > 0f && currentHeat < MaxHeat) currentHeat = Mathf.Max(0f, currentHeat - heatDecayRate * Time.deltaTime);
        }

        // Modifiers are checked again every frame after heat has changed this frame.
        ApplyPassiveBuffs();
        UpdateRelentlessProtocol();
        // Re-arms the burn while heat sits at the cap, for example when the ultimate ends with
        // heat still at 100. GainHeat arms it only when heat crosses the cap.
        if (!ultimateActive && currentHeat >= MaxHeat && !applyBurnNextHit) applyBurnNextHit = true;
    }

    public override void Initialize(bool isBot)
    {
        base.Initialize(isBot);

        weaponHandler = GetComponent<WeaponHandler>();
        statMods = GetComponent<StatusHandler>();
        controller = GetComponent<Controller>();
        storage = GetComponent<StorageHandler>();
    }

    public override void EnablePassive()
    {
        enabled = true;
        currentHeat = 0f;
        idleTimer = 0f;
        relentlessFiringTimer = 0f;
        isFiring = false;
        applyBurnNextHit = false;

        // Only the server adds the ammo, and only when ammoClass has an entry in the pack map.
        if (storage != null && Unity.Netcode.NetworkManager.Singleton.IsServer && AssetUtility.ammoPackMap.TryGetValue(ammoClass, out var ammoPack))
        {
            int typeAmmoIncrease = extraPacks * ammoPack.ammoAmountInPack;
            storage.UpdateAmmoInStorage(ammoClass, typeAmmoIncrease);
        }

        if (weaponHandler != null)
        {
            // Each += adds another delegate entry, so EnablePassive and DisablePassive must
            // alternate to keep a single subscription.
            weaponHandler.OnStartFiring += StartFiring;
            weaponHandler.OnStopFiring += StopFiring;
        }
        if (health != null) health.healthEvent.OnHealthModifiedEventRaised += OnHealthModified;

        // This event reports health changes on every destructible, and OnAnyHealthModified filters
        // them.
        if (DestructibleNetworkManager.Instance != null) DestructibleNetworkManager.Instance.HealthModificationEvent.OnHealthModifiedEventRaised += OnAnyHealthModified;
    }

    public override void DisablePassive()
    {
        enabled = false;

        if (weaponHandler != null)
        {
            weaponHandler.OnStartFiring -= StartFiring;
            weaponHandler.OnStopFiring -= StopFiring;
        }
        if (health != null) health.healthEvent.OnHealthModifiedEventRaised -= OnHealthModified;

        if (DestructibleNetworkManager.Instance != null) DestructibleNetworkManager.Instance.HealthModificationEvent.OnHealthModifiedEventRaised -= OnAnyHealthModified;

        applyBurnNextHit = false;
        // Removes the heat modifiers, then restores the weapons' base fire rates and removes the
        // Relentless modifiers.
        RemoveBuffs();

        ResetRelentlessWeapons();
        RemoveRelentlessBuffs();
    }

    void StartFiring()
    {
        isFiring = true;
        idleTimer = 0f;
    }
    void StopFiring()
    {
        isFiring = false;
        // Stopping fire ends the Relentless build-up and puts the weapons back to their recorded
        // base rates at once.
        relentlessFiringTimer = 0f;
        ResetRelentlessWeapons();
    }

    void OnAnyHealthModified(HealthComponent comp, HealthModificationType type, int amount, int prevAmount, Controller source, string weaponName)
    {
        // Only damage that this plane's controller deals to something other than itself passes.
        if (type != HealthModificationType.Damage || source != controller || comp == health) return;

        // During the ultimate every hit burns its target and uses up neither heat nor the armed
        // flag.
        if (ultimateActive)
        {
            if (comp != null && comp.TryGetComponent(out StatusHandler targetStatus))
            {
                targetStatus.AddStatusEffect(new Burn(targetStatus, 5f, controller));
            }
            return;
        }

        if (!applyBurnNextHit) return;

        if (comp != null && comp.TryGetComponent(out StatusHandler status))
        {
            status.AddStatusEffect(new Burn(status, 5f, controller));
        }

        // Using the burn costs the whole heat bar, so there is one burn hit for each time heat
        // reaches the cap.
        currentHeat = 0f;
        applyBurnNextHit = false;
    }

    void OnHealthModified(HealthComponent comp, HealthModificationType type, int amount, int previousAmount, Controller source, string weaponName)
    {
        // Only damage to this plane's own health adds heat, and it restarts the idle count, which
        // delays venting.
        if (comp != health || type != HealthModificationType.Damage) return;
        GainHeat(amount * heatGainOnDamage);
        idleTimer = 0f;
    }

    void GainHeat(float amount)
    {
        // Arms only when heat crosses from below the cap: 98 + 5 arms the burn, and the next line
        // clamps heat to 100.
        if (!ultimateActive && currentHeat < MaxHeat && currentHeat + amount >= MaxHeat && !applyBurnNextHit) applyBurnNextHit = true;
        currentHeat = Mathf.Min(MaxHeat, currentHeat + amount);
    }

    void ApplyPassiveBuffs()
    {
        if (statMods == null) return;

        if (currentHeat >= FireRateThreshold)
        {
            // The HasModifier check stops a new copy of the modifier from being added every frame.
            // Once heat drops below the level, the else branch removes it.
            if (!statMods.HasModifier(sourcePassiveFR)) statMods.ApplyModifier(new StatModifier(StatType.FireRate, 0, -0.1f, 0, true, sourcePassiveFR, this));
        }
        else statMods.RemoveByBuffName(sourcePassiveFR);

        if (currentHeat >= ResistThreshold)
        {
            if (!statMods.HasModifier(sourcePassiveDR)) statMods.ApplyModifier(new StatModifier(StatType.DamageTaken, 0, -0.15f, 0, true, sourcePassiveDR, this));
        }
        else statMods.RemoveByBuffName(sourcePassiveDR);
    }
    void RemoveBuffs()
    {
        if (statMods == null) return;

        statMods.RemoveByBuffName(sourcePassiveFR);
        statMods.RemoveByBuffName(sourcePassiveDR);
    }

    private void UpdateRelentlessProtocol()
    {
        if (weaponHandler == null || statMods == null) return;

        // The damage-dealt modifier is rebuilt each frame from missing health: 300 of 400 HP gives
        // 1 - 0.75 = 0.25.
        statMods.RemoveByBuffName(sourceRelentlessDD);
        float healthMissingRatio = 0f;
        if (health != null && health.MaxHP.Value > 0) healthMissingRatio = 1f - ((float)health.CurrentHP.Value / health.MaxHP.Value);

        statMods.ApplyModifier(new StatModifier(
            StatType.DamageDealt,
            0,
            healthMissingRatio,
            Time.deltaTime,
            true,
            sourceRelentlessDD,
            this
        ));


        // The build-up time grows only while firing, and StopFiring resets it.
        if (isFiring) relentlessFiringTimer += Time.deltaTime;

        statMods.RemoveByBuffName(sourceRelentlessFR);
        statMods.RemoveByBuffName(sourceRelentlessDT);

        // Example: 1 second into a 2 second build-up with a maximum of 0.2 gives progress 0.5 and
        // a bonus of 0.1, so each weapon runs at its base fireRate times 0.9.
        float progress = Mathf.Clamp01(relentlessFiringTimer / relentlessBuildUpTime);
        float currentBonus = progress * relentlessMaxBonus;

        foreach (var weapon in weaponHandler.weapons)
        {
            if (weapon == null)
            {
                continue;
            }

            // Records the base rate once per weapon, before the first change.
            if (!relentlessBaseFireRates.ContainsKey(weapon)) relentlessBaseFireRates[weapon] = weapon.fireRate;

            weapon.fireRate = relentlessBaseFireRates[weapon] * (1f - currentBonus);
        }

        // Both modifiers last one frame's deltaTime, and they are removed by name and added again
        // on every call.
        statMods.ApplyModifier(new StatModifier(
            StatType.DamageTaken,
            0f, -currentBonus,
            Time.deltaTime, // Lasts until next update
            true,
            sourceRelentlessDT,
            this
        ));
        statMods.ApplyModifier(new StatModifier(
            StatType.FireRate,
            0f, -currentBonus,
            Time.deltaTime, // Lasts until next update
            true,
            sourceRelentlessFR,
            this
        ));
    }

    void RemoveRelentlessBuffs()
    {
        if (statMods == null) return;

        statMods.RemoveByBuffName(sourceRelentlessFR);
        statMods.RemoveByBuffName(sourceRelentlessDT);
        statMods.RemoveByBuffName(sourceRelentlessDD);
    }

    private void ResetRelentlessWeapons()
    {
        // Restores the recorded rates but keeps the entries, so the next build-up scales from the
        // same base values.
        foreach (var kvp in relentlessBaseFireRates)
            if (kvp.Key != null)
                kvp.Key.fireRate = kvp.Value;
    }


    /// <summary>
    /// Deals 15 damage and a burn to each health component within ventRadius on the destructible
    /// mask, and clears the armed flag. The caller sets heat back to 0.
    /// </summary>
    void VentHeat()
    {
        int hitCount = Physics.OverlapSphereNonAlloc(transform.position, ventRadius, colliders, controller.destructibleLayerMask);
        for (int i = 0; i < hitCount; ++i)
        {
            Collider col = colliders[i];
            if (!col.TryGetComponent(out HealthComponent hp)) continue;
            hp.ModifyHealth(HealthModificationType.Damage, 15, controller, sourcePassive);


            if (col.TryGetComponent(out StatusHandler status))
            {
                status.AddStatusEffect(new Burn(status, 5f, controller));
            }
        }
        applyBurnNextHit = false;
    }

    void BurnNearby(float radius)
    {
        int hitCount = Physics.OverlapSphereNonAlloc(transform.position, radius, colliders, controller.destructibleLayerMask);
        for (int i = 0; i < hitCount; ++i)
        {
            Collider col = colliders[i];

            if (col.TryGetComponent(out StatusHandler status))
            {
                status.AddStatusEffect(new Burn(status, 5f, controller));
            }
        }
    }

    /// <summary>
    /// Damage is half the current heat (heat 60 gives 30 damage). It hits targets within 6 units
    /// and no more than 45 degrees off the plane's forward direction. At 80 heat or more the hit
    /// also burns. Every weapon's overheat count is reset.
    /// </summary>
    public override bool UseSkill1()
    {
        float heatForThisUse = currentHeat;
        float damage = heatForThisUse * 0.5f;

        int hitCount = Physics.OverlapSphereNonAlloc(transform.position, 6f, colliders, controller.destructibleLayerMask);
        for (int i = 0; i < hitCount; ++i)
        {
            Collider col = colliders[i];
            Vector3 dir = col.transform.position - transform.position;

            if (Vector3.Angle(transform.forward, dir) > 45f) continue;

            if (col.TryGetComponent(out HealthComponent hp)) hp.ModifyHealth(HealthModificationType.Damage, Mathf.RoundToInt(damage), controller, sourceS1);

            if (col.attachedRigidbody != null) KnockbackUtility.ApplyForce(col.attachedRigidbody, dir, KnockbackStrength.Light);

            if (heatForThisUse >= 80f)
            {
                if (col.TryGetComponent(out StatusHandler status))
                {
                    status.AddStatusEffect(new Burn(status, 5f, controller));
                }
            }
        }

        if (weaponHandler != null)
        {
            foreach (var w in weaponHandler.weapons)
            {
                w.currentOverHeatCount = 0;
            }
        }

        // During the ultimate, heat and the armed flag are kept.
        if (ultimateActive) return true;

        currentHeat = 0f;
        applyBurnNextHit = false;

        return true;
    }

    public override bool UseSkill2()
    {
        StartCoroutine(IgnitionSurge());
        return true;
    }

    /// <summary>
    /// Runs for about 5 seconds. Above 30 heat it costs 20 self damage and halves damage taken for
    /// the duration. It burns everything within 600 units and the plane itself. Each frame it adds
    /// 10 heat per second, about 50 in total, and keeps weapon overheat counts at zero.
    /// </summary>
    IEnumerator IgnitionSurge()
    {
        float duration = 5f;
        float time = 0f;
        bool appliedResist = false;

        if (currentHeat > 30f && statMods != null)
        {
            // The modifier has its own duration and is also removed by name after the loop.
            statMods.ApplyModifier(new StatModifier(StatType.DamageTaken, 0f, -0.5f, duration, true, sourceS2DR, this));

            health.ModifyHealth(HealthModificationType.Damage, 20, controller, sourceS2);

            appliedResist = true;
        }

        if (weaponHandler != null)
        {
            foreach (var w in weaponHandler.weapons)
            {
                w.currentOverHeatCount = 0;
            }
        }
        BurnNearby(600f);

        if (statMods != null) statMods.AddStatusEffect(new Burn(statMods, 5f, controller));

        // Yields once per frame, and time adds up each frame's deltaTime, so the loop ends after
        // about 5 seconds of game time.
        while (time < duration)
        {
            GainHeat(10f * Time.deltaTime);
            if (weaponHandler != null)
            {
                foreach (var w in weaponHandler.weapons)
                {
                    w.currentOverHeatCount = 0;
                }
            }
            time += Time.deltaTime;
            yield return null;
        }

        if (appliedResist && statMods != null) statMods.RemoveByBuffName(sourceS2DR);
    }

    /// <summary>
    /// ultimateActive is set before GainHeat, so filling heat to the cap does not arm the burn.
    /// Targets within 4 units take 40 damage, a medium knockback and a burn. The ultimate state
    /// then lasts 6 seconds.
    /// </summary>
    public override bool UseUltimate()
    {
        ultimateActive = true;
        GainHeat(MaxHeat);

        int hitCount = Physics.OverlapSphereNonAlloc(transform.position, 4f, colliders, controller.destructibleLayerMask);
        for (int i = 0; i < hitCount; ++i)
        {
            Collider col = colliders[i];
            Vector3 dir = col.transform.position - transform.position;

            if (col.TryGetComponent(out HealthComponent hp)) hp.ModifyHealth(HealthModificationType.Damage, 40, controller, sourceUlt);

            if (col.attachedRigidbody != null) KnockbackUtility.ApplyForce(col.attachedRigidbody, dir, KnockbackStrength.Medium);

            if (col.TryGetComponent(out StatusHandler status))
            {
                status.AddStatusEffect(new Burn(status, 5f, controller));
            }
        }

        ultimateTimer = 6f;
        applyBurnNextHit = false;

        return true;
    }
}
