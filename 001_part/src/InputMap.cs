/// <summary>
/// Names of input maps: base controls, UI, and plane selection.
/// </summary>
public enum InputMap
{
  Base,
  UI,
  PlaneSelection
}
