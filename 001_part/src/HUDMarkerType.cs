/// <summary>
/// What a HUD marker points at: something damageable or a pickup.
/// </summary>
public enum HUDMarkerType
{
	Undefined,
	Damageable,
	PickUp
}
