/// <summary>
/// Immutable value pairing a raw level id with an area key and stage number, set only through the
/// constructor.
/// </summary>
public readonly struct ArcadeParsedLevelId
{
    public string RawId { get; }
    public string AreaKey { get; }
    public int StageNumber { get; }

    public ArcadeParsedLevelId(string rawId, string areaKey, int stageNumber)
    {
        RawId = rawId;
        AreaKey = areaKey;
        StageNumber = stageNumber;
    }
}
