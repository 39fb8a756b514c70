/*
 * Overshield pickup that adds shield equal to a fraction of the holder's max HP, allowed only when
 * the whole amount fits under max shield.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Overshield Pack", menuName = "Scriptable/Pickup/Overshield Pack")]
public class OvershieldPack : PickUpData
{
    public override PickUpType PickUpType => PickUpType.Overshield;

    [Range(0f, 1f)]
    public float shieldPercent = 0.25f;

    public override bool CanUsePickup(PickUpHandler handler)
    {
        if (handler.HealthComponent == null) return false;

        // The gain scales from max HP, not max shield, and is rounded to an int; with 200 max HP
        // and 0.25, the gain is 50.
        int amountToGain = Mathf.RoundToInt(handler.HealthComponent.MaxHP.Value * shieldPercent);

        int targetValue = handler.HealthComponent.CurrentShield.Value + amountToGain;

        // Use is refused whenever the full gain would pass the cap: 80 current plus 50 against a
        // max of 120 returns false.
        return targetValue <= handler.HealthComponent.MaxShield.Value;
    }

    public override void TriggerUse(PickUpHandler handler)
    {
        if (handler.HealthComponent == null) return;

        int amountToGain = Mathf.RoundToInt(handler.HealthComponent.MaxHP.Value * shieldPercent);
        int newShield = handler.HealthComponent.CurrentShield.Value + amountToGain;

        handler.HealthComponent.HandleShieldUpdate(newShield, handler.HealthComponent.MaxShield.Value);
    }
}
