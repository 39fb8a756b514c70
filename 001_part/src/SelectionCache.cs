/// <summary>
/// Static holders for the selected plane, level and progress save data, shared process-wide.
/// </summary>
public static class SelectionCache
{
  public static PlaneData SelectedPlaneData;
  public static ArcadeLevelData SelectedLevelData;
  public static ArcadeProgressSaveData ProgressSaveData;
}
