/*
 * Heals a share of max HP, rounded to a whole number, and reports itself usable only when that
 * full heal would not push current HP past max.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "Health Pack", menuName = "Scriptable/Pickup/Health Pack")]
public class HealthPack : PickUpData
{
    public override PickUpType PickUpType => PickUpType.HP;

    [Range(0, 1)] public float healPercent = 0.25f;

    public override bool CanUsePickup(PickUpHandler handler)
    {
        if (handler.HealthComponent == null)
            return false;

        // For example, MaxHP 150 at 0.25 gives 37.5, which Mathf.RoundToInt rounds to 38; current
        // HP 113 plus 38 is 151, which exceeds 150, so the pickup is refused.
        int healAmount = Mathf.RoundToInt(handler.HealthComponent.MaxHP.Value * healPercent);
        return handler.HealthComponent.CurrentHP.Value + healAmount <= handler.HealthComponent.MaxHP.Value;
    }

    public override void TriggerUse(PickUpHandler handler)
    {
        if (handler.HealthComponent == null)
            return;

        int healAmount = Mathf.RoundToInt(handler.HealthComponent.MaxHP.Value * healPercent);
        handler.HealthComponent.ModifyHealth(HealthModificationType.Heal, healAmount, null, displayName);
    }
}
