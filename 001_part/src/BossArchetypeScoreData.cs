/// <summary>
/// Per-archetype boss score tally that counts spawns and defeats and sums defeat points; losses are
/// fixed at zero, so SumPoints equals GainPoints.
/// </summary>
public struct BossArchetypeScoreData
{
    public BossArchetypeData Archetype { get; }
    public int TotalSpawned { get; private set; }
    public int DefeatedCount { get; private set; }
    public int GainPoints { get; private set; }
    public int LossPoints => 0;
    public int SumPoints => GainPoints;

    public BossArchetypeScoreData(BossArchetypeData archetype)
    {
        Archetype = archetype;
        TotalSpawned = 0;
        DefeatedCount = 0;
        GainPoints = 0;
    }

    public void RegisterSpawned()
    {
        TotalSpawned++;
    }

    public void RegisterDefeated(int points)
    {
        DefeatedCount++;
        GainPoints += points;
    }

    /// <summary>
    /// Keeps TotalSpawned, so spawn counts survive a run reset while defeats and points return to
    /// zero.
    /// </summary>
    public void ResetRunStatsPreservingSpawns()
    {
        DefeatedCount = 0;
        GainPoints = 0;
    }
}
