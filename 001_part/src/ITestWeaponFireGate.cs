/// <summary>
/// Lets an implementer block firing a given TestWeapon by returning false.
/// </summary>
public interface ITestWeaponFireGate
{
	bool CanFireWeapon(TestWeapon weapon);
}
