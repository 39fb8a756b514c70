/// <summary>
/// Missile threat summary of a radar scan. With no incoming missile the impact time is infinite.
/// </summary>
public readonly struct RadarScanResult
{
    /// <summary>Seconds until the most imminent hostile missile reaches the player.</summary>
    public float BestMissileImpactTime { get; }

    /// <summary>Current distance in metres to that missile; 0 when there is none.</summary>
    public float DistanceAtBestImpact { get; }

    public RadarScanResult(float bestMissileImpactTime, float distanceAtBestImpact)
    {
        BestMissileImpactTime = bestMissileImpactTime;
        DistanceAtBestImpact = distanceAtBestImpact;
    }

    public static RadarScanResult None => new RadarScanResult(float.PositiveInfinity, 0f);
}
