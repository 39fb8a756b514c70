/*
 * Defines an equippable plane modifier as an asset: display info, the slot types it may occupy, a
 * weight, and bonus values for flight, rotation, maneuvering, resonance boost, weight and storage,
 * and health. ApplyMod adds every bonus onto the matching field of a PlaneStatsHandler, so several
 * mods stack additively when each is applied in turn. Float bonuses and flat int bonuses are kept
 * in separate fields on both sides. Nothing here subtracts or resets values, so applying the same
 * mod twice counts it twice.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Plane Mod", menuName = "Scriptable/Plane Mod")]
public class PlaneMod : ScriptableObject
{
    [Header("Info")]
    public string modName;
    [TextArea] public string description;
    [TextArea] public string flavorText;
    public Sprite icon;
    public PlaneModSlotType[] allowedSlots;
    /// <summary>
    /// This weight is added to stats.modWeight, apart from weightBonus and flatWeightBonus, which
    /// go to their own fields.
    /// </summary>
    public int weight;

    [Header("Flight Performance")]
    //Speed
    public float speedBonus;
    public int flatSpeedBonus;
    //Acceleration
    public float accelerationBonus;
    public float decelerationBonus;
    public float accelerationLimitBonus;

    [Header("Rotation & Inertia")]
    //Inertia
    public float rollInertiaBonus;
    public float pitchInertiaBonus;
    public float yawInertiaBonus;
    //Acceleration
    public float rollAccelBonus;
    public float pitchAccelBonus;
    public float yawAccelBonus;

    [Header("Maneuvering")]
    public float autoLevelSpeedBonus;
    public float barrelRollSpeedBonus;
    public float brakeMultiplierBonus;
    public float quickTurnMultiplierBonus;

    [Header("Resonance (Boost)")]
    public float resonanceDrainBonus;
    public int flatResonanceDrainBonus;
    public float resonanceRechargeBonus;
    public int flatResonanceRechargeBonus;
    public float resonanceRechargeDelayBonus;
    public float resonanceTransitionBonus;

    [Header("Weight & Storage")]
    public float weightBonus;
    public int flatWeightBonus;
    public float storageBonus;
    public int flatStorageBonus;
    public float weightToleranceBonus;

    [Header("Health")]
    //Health
    public float hpBonus;
    public int flatHPBonus;
    public float hpRegenBonus;
    public int flatHPRegenBonus;

    /// <summary>
    /// Adds this mod's values onto whatever totals the handler already holds, since nothing is
    /// cleared here; two mods with speedBonus 0.1 and 0.05 leave stats.speedBonus 0.15 higher.
    /// </summary>
    public void ApplyMod(PlaneStatsHandler stats)
    {
        // The order of the steps does not change the result, because each step only adds to its
        // own distinct fields.
        stats.modWeight += weight;
        ApplySpeed(stats);
        ApplyRotation(stats);
        ApplyManeuvers(stats);
        ApplyResonance(stats);
        ApplyWeightAndStorage(stats);
        ApplyHP(stats);
    }
    /// <summary>
    /// Acceleration, deceleration and acceleration-limit bonuses are applied along with speed.
    /// </summary>
    private void ApplySpeed(PlaneStatsHandler stats)
    {
        stats.speedBonus += speedBonus;
        stats.flatSpeedBonus += flatSpeedBonus;
        stats.accelerationBonus += accelerationBonus;
        stats.decelerationBonus += decelerationBonus;
        stats.accelerationLimitBonus += accelerationLimitBonus;
    }

    private void ApplyRotation(PlaneStatsHandler stats)
    {
        stats.rollInertiaBonus += rollInertiaBonus;
        stats.pitchInertiaBonus += pitchInertiaBonus;
        stats.yawInertiaBonus += yawInertiaBonus;

        stats.rollAccelBonus += rollAccelBonus;
        stats.pitchAccelBonus += pitchAccelBonus;
        stats.yawAccelBonus += yawAccelBonus;
    }

    private void ApplyManeuvers(PlaneStatsHandler stats)
    {
        stats.autoLevelSpeedBonus += autoLevelSpeedBonus;
        stats.barrelRollSpeedBonus += barrelRollSpeedBonus;
        stats.brakeMultiplierBonus += brakeMultiplierBonus;
        stats.quickTurnMultiplierBonus += quickTurnMultiplierBonus;
    }

    /// <summary>
    /// Percentage and flat drain and recharge bonuses are added to separate fields, as are the
    /// delay and transition bonuses.
    /// </summary>
    private void ApplyResonance(PlaneStatsHandler stats)
    {
        stats.resonanceDrainBonus += resonanceDrainBonus;
        stats.flatResonanceDrainBonus += flatResonanceDrainBonus;
        stats.resonanceRechargeBonus += resonanceRechargeBonus;
        stats.flatResonanceRechargeBonus += flatResonanceRechargeBonus;
        stats.resonanceRechargeDelayBonus += resonanceRechargeDelayBonus;
        stats.resonanceTransitionBonus += resonanceTransitionBonus;
    }

    /// <summary>
    /// Weight tolerance is grouped here with weight and storage rather than with the maneuvering
    /// values.
    /// </summary>
    private void ApplyWeightAndStorage(PlaneStatsHandler stats)
    {
        stats.weightBonus += weightBonus;
        stats.flatWeightBonus += flatWeightBonus;
        stats.storageBonus += storageBonus;
        stats.flatStorageBonus += flatStorageBonus;
        stats.weightToleranceBonus += weightToleranceBonus;
    }
    private void ApplyHP(PlaneStatsHandler stats)
    {
        stats.hpBonus += hpBonus;
        stats.flatHPBonus += flatHPBonus;
        stats.hpRegenBonus += hpRegenBonus;
        stats.flatHPRegenBonus += flatHPRegenBonus;
    }

    /// <summary>
    /// Linear search over allowedSlots that returns true on the first entry equal to the slot; an
    /// empty array gives false.
    /// </summary>
    public bool IsValidForSlot(PlaneModSlotType slot)
    {
        foreach (PlaneModSlotType slots in allowedSlots)
            if (slots == slot) return true;

        return false;
    }
}
