/// <summary>
/// Payload kinds a game event can carry, with Undefined as the default.
/// </summary>
public enum GameEventType
{
  Undefined,
  NoParams,
  Toggle,
  GameObject,
  StatUpdate,
  TeamStatUpdate,
  HealthModified,
  Location,
  Weapon,
  Color,
  Item,
  TestWeapon,
}
