/// <summary>
/// Loadout entries are either a plane or a weapon.
/// </summary>
public enum LoadoutItemType
{
	Plane,
	Weapon
}
