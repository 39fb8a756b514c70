/// <summary>
/// Plane roles such as scout or bomber, with Undefined as the default.
/// </summary>
public enum PlaneClass
{
	Undefined,
	Engineer,
	Scout,
	Gunner,
	Bomber,
	Specialist
}
