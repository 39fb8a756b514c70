/*
 * Gives one plane a damage aura, three area abilities and a passive that reshapes its heavy
 * weapons. While the component is enabled, Update ticks the aura; the base class calls
 * EnablePassive and DisablePassive around spawn and death, and these apply and undo the weapon
 * changes and the damage modifier together. Each ability asks the base class for hostile targets
 * and filters them by squared distance, so no square roots are taken. Weapon stats that the
 * passive changes are recorded first so they can be written back exactly.
 */
using System.Collections.Generic;
using UnityEngine;

public class TestHZ_V4 : TestPlaneAbilitySet, IStatModSource
{
    [Header("Passive Settings")]
    public float passiveRadius = 5f;
    public int passiveDamage = 1;
    public float passiveTickRate = 1f;

    [Header("Bombardier's Creed Passive")]
    public float weightMultiplier = 0.5f;
    public float reloadMultiplier = 0.5f;
    public float rangeMultiplier = 1.2f;
    public float longRangeBonus = 1.25f;

    [Header("Ability Settings")]
    public float skill1Radius = 6f;
    public int skill1Damage = 15;
    public float skill2Radius = 8f;
    public float ultimateRadius = 8f;
    public int ultimateDamage = 40;
    public float ultimateBurnDuration = 5f;

    public string SourceId => "TestHZ_V4";

    private float passiveTimer;
    private StatModifier bombardierDamageBuff;
    /// <summary>
    /// Holds the original weight, fire rate and range of each weapon the passive changed. It is
    /// emptied on every restore, so it has entries only while the passive is applied.
    /// </summary>
    private readonly Dictionary<TestWeapon, (int weaponWeight, float fireRate, float range)> bombardierWeaponStats = new Dictionary<TestWeapon, (int weaponWeight, float fireRate, float range)>();
    private string sourcePassive;
    private string sourceBombardier;
    private string sourceSkill1;
    private string sourceSkill2;
    private string sourceUlt;

    /// <summary>
    /// Source tags are built once here and passed to ModifyHealth and the stat modifier, so each
    /// effect is attributed to its own id, such as TestHZ_V4_S1.
    /// </summary>
    private void Awake()
    {
        sourcePassive = SourceId + "_Passive";
        sourceBombardier = SourceId + "_Bombardier";
        sourceSkill1 = SourceId + "_S1";
        sourceSkill2 = SourceId + "_S2";
        sourceUlt = SourceId + "_Ult";
    }

    protected override void Update()
    {
        base.Update();
        if (!enabled)
            return;

        // The timer resets to zero rather than subtracting the tick rate, so leftover frame time
        // is dropped. With a 1 s tick and 0.3 s frames, damage lands at 1.2 s and then at 2.4 s.
        passiveTimer += Time.deltaTime;
        if (passiveTimer >= passiveTickRate)
        {
            passiveTimer = 0f;
            ApplyPassiveDamage();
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
        RemoveBombardiersCreed();
        enabled = false;
    }

    private void ApplyBombardiersCreed()
    {
        TestWeaponHandler weaponHandler = Controller.WeaponHandler;
        StatusHandler statusHandler = Controller.StatusHandler;
        if (!weaponHandler || !statusHandler)
            return;

        // Restoring first means a repeated apply scales from the stored originals instead of
        // compounding on stats that are already scaled.
        RemoveBombardiersCreed();

        foreach (var weapon in weaponHandler.weapons)
        {
            if (!weapon)
                continue;
            // Only high-caliber and rocket weapons are changed; all others keep their stats.
            if (weapon.ammoClass != AmmoClass.HighCaliber && weapon.ammoClass != AmmoClass.Rocket)
                continue;

            if (!bombardierWeaponStats.ContainsKey(weapon))
                bombardierWeaponStats[weapon] = (weapon.weaponWeight, weapon.fireRate, weapon.range);

            // Example with the defaults: weight 10 becomes 5, fire rate 2 becomes 1 and range 100
            // becomes 120. Weight 3 gives 1.5, which Mathf.RoundToInt rounds to 2.
            weapon.weaponWeight = Mathf.RoundToInt(weapon.weaponWeight * weightMultiplier);
            weapon.fireRate *= reloadMultiplier;
            weapon.range *= rangeMultiplier;
        }

        // With longRangeBonus at 1.25, the modifier is built with 0.25 as its third argument.
        bombardierDamageBuff = new StatModifier(
            StatType.DamageDealt,
            0f,
            longRangeBonus - 1f,
            0f,
            true,
            sourceBombardier,
            this);

        statusHandler.ApplyModifier(bombardierDamageBuff);
    }

    private void RemoveBombardiersCreed()
    {
        StatusHandler statusHandler = Controller.StatusHandler;

        foreach (var kvp in bombardierWeaponStats)
        {
            // Destroyed weapons are skipped; their entries are still dropped by the Clear below.
            if (!kvp.Key)
                continue;
            kvp.Key.weaponWeight = kvp.Value.weaponWeight;
            kvp.Key.fireRate = kvp.Value.fireRate;
            kvp.Key.range = kvp.Value.range;
        }
        bombardierWeaponStats.Clear();

        if (bombardierDamageBuff != null && statusHandler)
            statusHandler.RemoveModifier(bombardierDamageBuff);
        // The field is cleared even when there is no status handler, so the next removal skips it.
        bombardierDamageBuff = null;
    }

    private void ApplyPassiveDamage()
    {
        float radiusSqr = passiveRadius * passiveRadius;
        var hostiles = GetHostileTargets();
        foreach (var hostile in hostiles)
        {
            if ((hostile.transform.position - transform.position).sqrMagnitude > radiusSqr)
                continue;

            hostile.ModifyHealth(HealthModificationType.Damage, passiveDamage, transform.position, Controller, sourcePassive);
        }
    }

    public override bool UseSkill1()
    {
        float radiusSqr = skill1Radius * skill1Radius;
        var hostiles = GetHostileTargets();
        foreach (var hostile in hostiles)
        {
            Vector3 offset = hostile.transform.position - transform.position;
            if (offset.sqrMagnitude > radiusSqr)
                continue;

            hostile.ModifyHealth(HealthModificationType.Damage, skill1Damage, transform.position, Controller, sourceSkill1);
            // The knockback pushes along offset, away from this plane; targets without a Rigidbody
            // take damage only.
            if (hostile.TryGetComponent(out Rigidbody rb))
                KnockbackUtility.ApplyForce(rb, offset, KnockbackStrength.Medium);
        }

        // This always reports success, so TryUseSkill1 spends the aether whenever the cost check
        // passes.
        return true;
    }

    public override bool UseSkill2()
    {
        float radiusSqr = skill2Radius * skill2Radius;
        var hostiles = GetHostileTargets();
        foreach (var hostile in hostiles)
        {
            // Hostiles without a Rigidbody are skipped entirely, and the range test uses the
            // Rigidbody position rather than the transform position.
            Rigidbody rb = hostile.GetComponent<Rigidbody>();
            if (!rb)
                continue;

            // The vector points from the target to this plane, so the force pulls targets inward.
            Vector3 pullDirection = transform.position - rb.position;
            if (pullDirection.sqrMagnitude > radiusSqr)
                continue;

            KnockbackUtility.ApplyForce(rb, pullDirection, KnockbackStrength.Medium);
        }

        return true;
    }

    public override bool UseUltimate()
    {
        float radiusSqr = ultimateRadius * ultimateRadius;
        var hostiles = GetHostileTargets();
        foreach (var hostile in hostiles)
        {
            Vector3 offset = hostile.transform.position - transform.position;
            if (offset.sqrMagnitude > radiusSqr)
                continue;

            hostile.ModifyHealth(HealthModificationType.Damage, ultimateDamage, transform.position, Controller, sourceUlt);
            if (hostile.TryGetComponent(out Rigidbody rb))
                KnockbackUtility.ApplyForce(rb, offset, KnockbackStrength.Heavy);

            // Burn is added only to hostiles that carry a StatusHandler, after their damage and
            // knockback.
            if (hostile.TryGetComponent(out StatusHandler statusHandler))
            {
                statusHandler.AddStatusEffect(new TestBurn(statusHandler, ultimateBurnDuration, Controller, 5, "Burn"));
            }
        }

        return true;
    }
}
