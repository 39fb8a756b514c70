/// <summary>
/// Kinds of pickup, with Undefined as the default value.
/// </summary>
public enum PickUpType
{
	Undefined,
	Ammo,
	HP,
	Overshield,
	Resonance,
	Aether,
	Weapon
}
