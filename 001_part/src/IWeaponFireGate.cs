/// <summary>
/// Lets an implementer block firing a given Weapon by returning false.
/// </summary>
public interface IWeaponFireGate
{
	bool CanFireWeapon(Weapon weapon);
}
