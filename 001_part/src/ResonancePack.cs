/*
 * Resonance pickup that adds a fraction of max charge, allowed only when the full amount fits
 * under the cap.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Resonance Pack", menuName = "Scriptable/Pickup/Resonance Pack")]
public class ResonancePack : PickUpData
{
    public override PickUpType PickUpType => PickUpType.Resonance;

    [Range(0f, 1f)]
    public float chargePercent = 0.25f;

    public override bool CanUsePickup(PickUpHandler handler)
    {
        if (handler.ResonanceHandler == null) return false;
        // The gain is a share of max charge in floats, with no rounding; with 100 max and 0.25,
        // the gain is 25, so 80 current would reach 105 and be refused.
        float amountToGain = handler.ResonanceHandler.MaxCharge * chargePercent;
        float targetValue = handler.ResonanceHandler.CurrentCharge + amountToGain;
        return targetValue <= handler.ResonanceHandler.MaxCharge;
    }

    public override void TriggerUse(PickUpHandler handler)
    {
        if (handler.ResonanceHandler == null) return;
        float amountToGain = handler.ResonanceHandler.MaxCharge * chargePercent;
        handler.ResonanceHandler.GainCharge(amountToGain);
    }
}
