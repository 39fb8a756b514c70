/// <summary>
/// Selection camera modes: orbit, free look or transition.
/// </summary>
public enum SelectionCameraMode
{
  Orbit,
  FreeLook,
  Transition
}
