/// <summary>
/// Slots a plane mod can fit: engine, frame, storage, system or signature.
/// </summary>
public enum PlaneModSlotType
{
  Engine,
  Frame,
  Storage,
  System,
  Signature
}
