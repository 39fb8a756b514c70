/*
 * Per-obstacle score tally: dodges add to GainPoints, penalty destructions add to LossPoints,
 * SumPoints is their difference, and a run reset keeps TotalSpawned.
 */
using UnityEngine;

public struct ObstacleScoreData
{
    public ArcadeObstacleData ObstacleData { get; }
    /// <summary>
    /// Yields an empty string when ObstacleData tests false, such as when it is null.
    /// </summary>
    public string ObstacleId => ObstacleData ? ObstacleData.ObstacleId : string.Empty;
    public int TotalSpawned { get; private set; }
    public int DodgedCount { get; private set; }
    public int PenaltyDestroyedCount { get; private set; }
    public int GainPoints { get; private set; }
    public int LossPoints { get; private set; }

    public int SumPoints => GainPoints - LossPoints;

    public ObstacleScoreData(ArcadeObstacleData obstacleData)
    {
        ObstacleData = obstacleData;
        TotalSpawned = 0;
        DodgedCount = 0;
        PenaltyDestroyedCount = 0;
        GainPoints = 0;
        LossPoints = 0;
    }

    public void RegisterSpawned()
    {
        TotalSpawned++;
    }

    public void RegisterDodged(int points)
    {
        DodgedCount++;
        // Negative points count as zero: RegisterDodged(-5) still raises DodgedCount but adds
        // nothing.
        GainPoints += Mathf.Max(0, points);
    }

    public void RegisterPenaltyDestroyed(int penaltyPoints)
    {
        PenaltyDestroyedCount++;
        // Penalties get the same floor, so LossPoints never decreases.
        LossPoints += Mathf.Max(0, penaltyPoints);
    }

    public void ResetRunStatsPreservingSpawns()
    {
        DodgedCount = 0;
        PenaltyDestroyedCount = 0;
        GainPoints = 0;
        LossPoints = 0;
    }
}
