/// <summary>
/// Per-archetype enemy score tally. Spawns are counted, kills and overspeed events add to
/// GainPoints, penalty destructions add to LossPoints, and SumPoints is their difference. Because
/// this is a struct, each Register call changes only the copy it is called on.
/// </summary>
public struct EnemyArchetypeScoreData
{
    public EnemyArchetypeData Archetype { get; }
    public int TotalSpawned { get; private set; }
    public int KilledCount { get; private set; }
    public int OverspeedCount { get; private set; }
    public int PenaltyDestroyedCount { get; private set; }
    public int GainPoints { get; private set; }
    public int LossPoints { get; private set; }

    /// <summary>
    /// For example, two kills at 100 and one penalty of 50 give 200 - 50 = 150; the sum can go
    /// negative.
    /// </summary>
    public int SumPoints => GainPoints - LossPoints;

    public EnemyArchetypeScoreData(EnemyArchetypeData archetype)
    {
        Archetype = archetype;
        TotalSpawned = 0;
        KilledCount = 0;
        OverspeedCount = 0;
        PenaltyDestroyedCount = 0;
        GainPoints = 0;
        LossPoints = 0;
    }

    public void RegisterSpawned()
    {
        TotalSpawned++;
    }

    public void RegisterKilled(int points)
    {
        KilledCount++;
        GainPoints += points;
    }

    public void RegisterOverspeed(int points)
    {
        OverspeedCount++;
        GainPoints += points;
    }

    public void RegisterPenaltyDestroyed(int penaltyPoints)
    {
        PenaltyDestroyedCount++;
        LossPoints += penaltyPoints;
    }

    /// <summary>
    /// Clears every run counter except TotalSpawned.
    /// </summary>
    public void ResetRunStatsPreservingSpawns()
    {
        KilledCount = 0;
        OverspeedCount = 0;
        PenaltyDestroyedCount = 0;
        GainPoints = 0;
        LossPoints = 0;
    }
}
