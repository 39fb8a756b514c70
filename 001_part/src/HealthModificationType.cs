/// <summary>
/// Ways a health change can apply, covering damage, healing, caps and shields.
/// </summary>
public enum HealthModificationType
{
	Damage,
	Heal,
	MaxHPIncrease,
	MaxHPDecrease,
	SetHP,
	ShieldRegen,
	MaxShieldIncrease,
	MaxShieldDecrease,
	TrueDamage
}
