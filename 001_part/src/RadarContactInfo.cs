using UnityEngine;

/// <summary>
/// One radar contact seen in a scan: where it is, how it faces, its squared distance to the local
/// player, its kind and team, and the component it was read from (a TestController, TestLifeline,
/// TestMissile or ArcadeEnemyController, matching <see cref="Type"/>).
/// </summary>
public readonly struct RadarContactInfo
{
    public Vector3 Position { get; }
    public Quaternion Rotation { get; }
    public float SqrDistanceToPlayer { get; }
    public RadarContactType Type { get; }
    public Team Team { get; }
    public Component Source { get; }

    public RadarContactInfo(Vector3 position, Quaternion rotation, float sqrDistanceToPlayer, RadarContactType type, Team team, Component source)
    {
        Position = position;
        Rotation = rotation;
        SqrDistanceToPlayer = sqrDistanceToPlayer;
        Type = type;
        Team = team;
        Source = source;
    }
}
