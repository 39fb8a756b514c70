/// <summary>
/// Kinds of object a radar can show as a contact.
/// </summary>
public enum RadarContactType
{
  Controller,
  Lifeline,
  Missile,
  ArcadeEnemy
}
