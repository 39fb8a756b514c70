/*
 * Deals small damage on a fixed tick to destructibles near the plane. It also strengthens each
 * mine this plane owns once that mine has existed for buffDelay seconds, giving the mine its own
 * copy of its data with larger radius and damage. While the passive is on, high-caliber and rocket
 * weapons have their weight, reload and range scaled, and a damage-dealt modifier is applied. The
 * original values are stored and put back on disable. The skills and the ultimate are one-shot
 * area effects: a push with damage, a pull, and a heavy hit with burn.
 */
using System.Collections.Generic;
using UnityEngine;

public class HZ_V4 : PlaneAbilitySet, IStatModSource
{
    [Header("Passive Settings")]
    public float passiveRadius = 5f;
    public int passiveDamage = 1;
    /// <summary>
    /// Seconds between passive damage pulses.
    /// </summary>
    public float passiveTickRate = 1f;

    [Header("Targeted Solution Passive")]
    public float buffDelay = 10f;
    public float damageBonus = 0.1f;
    public float radiusBonus = 0.1f;
    /// <summary>
    /// Age in seconds of each owned mine since it was first seen.
    /// </summary>
    private readonly Dictionary<Mine, float> trackedMines = new();

    [Header("Bombardier's Creed Passive")]
    public float weightMultiplier = 0.5f;
    public float reloadMultiplier = 0.5f;
    public float rangeMultiplier = 1.2f;
    public float longRangeBonus = 1.25f;
    public float longRangeThreshold = 200f;

    /// <summary>
    /// Each weapon's weight, reload and range captured before the first change, so removal returns
    /// the base values.
    /// </summary>
    private readonly Dictionary<Weapon, (int weight, float reload, float range)>
        bombardierWeaponStats = new();

    [Header("Ability Settings")]
    public float skill1Radius = 6f;
    public int skill1Damage = 15;

    public float skill2Radius = 8f;
    public float pullForce = 25f;

    public float ultimateRadius = 8f;
    public int ultimateDamage = 40;
    public float ultimateBurnDuration = 5f;

    private Controller controller;
    private StatusHandler statusHandler;
    private WeaponHandler weaponHandler;

    /// <summary>
    /// One buffer is shared by all overlap queries, which caps each query at 32 colliders.
    /// </summary>
    private readonly Collider[] hitBuffer = new Collider[32];

    private float passiveTimer;

    private StatModifier bombardierDamageBuff;

    #region Stat Source Id's

    private string sourcePassive;
    private string sourceBombardier;
    private string sourceSkill1;
    private string sourceSkill2;
    private string sourceUlt;

    public string SourceId => "HZ_V4";

    private void Awake()
    {
        sourcePassive = SourceId + "_Passive";
        sourceBombardier = SourceId + "_Bombardier";
        sourceSkill1 = SourceId + "_S1";
        sourceSkill2 = SourceId + "_S2";
        sourceUlt = SourceId + "_Ult";

    }
    #endregion

    public override void Initialize(bool isBot)
    {
        base.Initialize(isBot);
        controller = GetComponent<Controller>();
        statusHandler = GetComponent<StatusHandler>();
        weaponHandler = GetComponent<WeaponHandler>();
    }

    protected override void Update()
    {
        if (!enabled) return;
        base.Update();

        passiveTimer += Time.deltaTime;

        if (passiveTimer >= passiveTickRate)
        {
            // Setting the timer to zero drops any time past the tick: a frame that reaches 1.02
            // against a 1 second tick starts the next count from 0.
            passiveTimer = 0f;
            ApplyPassiveDamage();
        }

        UpdateTargetedSolution();
    }

    private void UpdateTargetedSolution()
    {
        if (controller == null) return;

        // Find this plane's new mines
        Mine[] currentMines = Object.FindObjectsByType<Mine>();
        // Only mines owned by this controller and not yet tracked start at age 0.
        foreach (Mine mine in currentMines)
        {
            if (mine.owner == controller && !trackedMines.ContainsKey(mine)) trackedMines[mine] = 0f;
        }

        // Loops over a copy of the keys, because entries are removed during the loop.
        List<Mine> keys = new(trackedMines.Keys);
        foreach (Mine mine in keys)
        {
            // Destroyed Unity objects compare equal to null, so destroyed mines leave the
            // dictionary.
            if (mine == null)
            {
                trackedMines.Remove(mine);
                continue;
            }

            float newTime = trackedMines[mine] + Time.deltaTime;

            // True only on the frame the age crosses buffDelay. With a delay of 10, an age of 9.99
            // plus 0.02 applies the buff, and later frames skip because the old age is already 10
            // or more.
            if (newTime >= buffDelay && trackedMines[mine] < buffDelay)
            {
                // The mine's own copy: the MineData asset is shared by every mine of its type.
                mine.mineData = Instantiate(mine.mineData);
                // With both bonuses at 0.1, a radius of 5 becomes 5.5 and a damage of 40 becomes
                // 44.
                mine.mineData.explosionRadius *= (1 + radiusBonus);
                mine.mineData.damage = Mathf.RoundToInt(mine.mineData.damage * (1 + damageBonus));
            }

            trackedMines[mine] = newTime;
        }
    }

    public override void EnablePassive()
    {
        enabled = true;
        passiveTimer = 0f;
        ApplyBombardiersCreed();
    }

    public override void DisablePassive()
    {
        // Clearing the dictionary means mines that still exist are tracked again from age 0 on the
        // next enabled Update.
        trackedMines.Clear();
        RemoveBombardiersCreed();
        enabled = false;
    }

    private void ApplyBombardiersCreed()
    {
        if (weaponHandler == null || statusHandler == null) return;

        // Restores the base values first, so applying again scales from base and does not stack
        // the multipliers.
        RemoveBombardiersCreed();

        foreach (var weapon in weaponHandler.weapons)
        {
            if (weapon == null)
            {
                continue;
            }

            // All other ammo classes are left unchanged.
            if (weapon.ammoClass != AmmoClass.HighCaliber && weapon.ammoClass != AmmoClass.Rocket)
                continue;

            if (!bombardierWeaponStats.ContainsKey(weapon))
                bombardierWeaponStats[weapon] = (weapon.weaponWeight, weapon.reloadRate, weapon.range);

            // Weight is rounded to an int: 10 at a multiplier of 0.5 becomes 5.
            weapon.weaponWeight = Mathf.RoundToInt(weapon.weaponWeight * weightMultiplier);
            weapon.reloadRate *= reloadMultiplier;
            weapon.range *= rangeMultiplier;
        }

        // A longRangeBonus of 1.25 gives a modifier value of 0.25. The instance is kept so
        // RemoveModifier can remove exactly this one.
        bombardierDamageBuff = new StatModifier(
            StatType.DamageDealt,
            0f,
            longRangeBonus - 1f,
            0f,
            true,
            sourceBombardier,
            this
        );

        statusHandler.ApplyModifier(bombardierDamageBuff);
    }


    private void RemoveBombardiersCreed()
    {
        foreach (var pair in bombardierWeaponStats)
        {
            if (pair.Key == null)
            {
                continue;
            }

            pair.Key.weaponWeight = pair.Value.weight;
            pair.Key.reloadRate = pair.Value.reload;
            pair.Key.range = pair.Value.range;
        }

        // Cleared so the next apply records fresh base values.
        bombardierWeaponStats.Clear();

        if (bombardierDamageBuff != null && statusHandler != null)
            statusHandler.RemoveModifier(bombardierDamageBuff);

        bombardierDamageBuff = null;
    }


    void ApplyPassiveDamage()
    {
        // Every collider with a HealthComponent in passiveRadius on the destructible mask takes
        // passiveDamage once per tick.
        int count = Physics.OverlapSphereNonAlloc(
            transform.position,
            passiveRadius,
            hitBuffer,
            controller.destructibleLayerMask
        );

        for (int i = 0; i < count; i++)
        {
            Collider col = hitBuffer[i];

            if (col.TryGetComponent(out HealthComponent hp))
            {
                hp.ModifyHealth(
                    HealthModificationType.Damage,
                    passiveDamage,
                    controller,
                    sourcePassive
                );
            }
        }
    }

    /// <summary>
    /// Deals skill1Damage and a medium knockback pointing from the plane to each target within
    /// skill1Radius.
    /// </summary>
    public override bool UseSkill1()
    {
        int hitCount = Physics.OverlapSphereNonAlloc(transform.position, skill1Radius, hitBuffer, controller.destructibleLayerMask);

        for (int i = 0; i < hitCount; ++i)
        {
            Collider col = hitBuffer[i];

            Vector3 dir = col.transform.position - transform.position;

            if (col.TryGetComponent(out HealthComponent hp)) hp.ModifyHealth(HealthModificationType.Damage, skill1Damage, controller, sourceSkill1);

            KnockbackUtility.ApplyForce(col.attachedRigidbody, dir, KnockbackStrength.Medium);
        }

        return true;
    }

    public override bool UseSkill2()
    {
        int hitCount = Physics.OverlapSphereNonAlloc(transform.position, skill2Radius, hitBuffer, controller.destructibleLayerMask);

        for (int i = 0; i < hitCount; ++i)
        {
            Rigidbody rb = hitBuffer[i].attachedRigidbody;
            if (rb == null) continue;

            // The direction points from the target toward the plane, so the force pulls targets
            // in. Colliders without a rigidbody are skipped.
            Vector3 dir = transform.position - rb.position;

            KnockbackUtility.ApplyForce(rb, dir, KnockbackStrength.Medium);
        }

        return true;
    }

    public override bool UseUltimate()
    {
        // Returning false makes TryUseUltimate spend no aether and leave the cooldown unstarted.
        if (controller == null) return false;

        int hitCount = Physics.OverlapSphereNonAlloc(transform.position, ultimateRadius, hitBuffer, controller.destructibleLayerMask);

        for (int i = 0; i < hitCount; ++i)
        {
            Collider col = hitBuffer[i];

            Vector3 dir = col.transform.position - transform.position;

            if (col.TryGetComponent(out HealthComponent hp)) hp.ModifyHealth(HealthModificationType.Damage, ultimateDamage, controller, sourceUlt);

            if (col.attachedRigidbody != null) KnockbackUtility.ApplyForce(col.attachedRigidbody, dir, KnockbackStrength.Heavy);

            if (col.TryGetComponent(out StatusHandler status))
            {
                status.AddStatusEffect(new Burn(status, ultimateBurnDuration, controller));
            }
        }

        return true;
    }
}
