/// <summary>
/// Movement roles for a unit: escort or hunter.
/// </summary>
public enum MobilityType
{
  Escort,
  Hunter
}
