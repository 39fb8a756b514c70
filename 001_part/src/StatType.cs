/// <summary>
/// Stat kinds such as speed, fire rate, resonance values and max HP.
/// </summary>
public enum StatType
{
	Heal,
	DamageDealt,
	Speed,
	FireRate,
	Cooldown,
	Range,
	ResonanceMax,
	ResonanceDrain,
	ResonanceCharge,
	ResonanceSpeed,
	DamageTaken,
	EnergyRecovery,
	MaxHP
}
