/*
 * Holds a match's rules (player and bot caps, map, level range, mode, teams and limits) as a value
 * Netcode can send. NetworkSerialize reads or writes all ten fields in declaration order, so a new
 * field must sit in the same place on both sides. Equality and hashing cover every field, and
 * IsNull flags settings that lack a mode or a map.
 */
using System;
using Unity.Collections;
using Unity.Netcode;

[Serializable]
public struct MatchSettings : INetworkSerializable, IEquatable<MatchSettings>
{
    public int maxPlayers;
    public int maxBots;
    public FixedString32Bytes selectedMap;
    public int minPlayerLevel;
    public int maxPlayerLevel;
    public GameMode gameMode;
    public int lifelinesPerTeam;
    public int teams;
    public int scoreLimit;
    public int timeLimit;

    public static readonly MatchSettings Null = new()
    {
        gameMode = GameMode.Undefined,
        selectedMap = default
    };

    public void NetworkSerialize<T>(BufferSerializer<T> serializer) where T : IReaderWriter
    {
        serializer.SerializeValue(ref maxPlayers);
        serializer.SerializeValue(ref maxBots);
        serializer.SerializeValue(ref selectedMap);
        serializer.SerializeValue(ref minPlayerLevel);
        serializer.SerializeValue(ref maxPlayerLevel);
        serializer.SerializeValue(ref gameMode);
        serializer.SerializeValue(ref lifelinesPerTeam);
        serializer.SerializeValue(ref teams);
        serializer.SerializeValue(ref scoreLimit);
        serializer.SerializeValue(ref timeLimit);
    }

    /// <summary>
    /// Every field takes part, so two settings that differ only in timeLimit, say 10 against 15,
    /// are unequal.
    /// </summary>
    public readonly bool Equals(MatchSettings other)
    {
        return maxPlayers == other.maxPlayers &&
               maxBots == other.maxBots &&
               selectedMap.Equals(other.selectedMap) &&
               minPlayerLevel == other.minPlayerLevel &&
               maxPlayerLevel == other.maxPlayerLevel &&
               gameMode == other.gameMode &&
               lifelinesPerTeam == other.lifelinesPerTeam &&
               teams == other.teams &&
               scoreLimit == other.scoreLimit &&
               timeLimit == other.timeLimit;
    }

    public override readonly bool Equals(object obj) => obj is MatchSettings other && Equals(other);
    public static bool operator ==(MatchSettings left, MatchSettings right) => left.Equals(right);
    public static bool operator !=(MatchSettings left, MatchSettings right) => !left.Equals(right);

    public override readonly int GetHashCode()
    {
        // HashCode.Combine accepts at most eight values, so the ten fields are hashed in two
        // groups of five and those two results combined.
        int part1 = HashCode.Combine(
            maxPlayers,
            maxBots,
            selectedMap.GetHashCode(),
            minPlayerLevel,
            maxPlayerLevel
        );

        int part2 = HashCode.Combine(
            (int)gameMode,
            lifelinesPerTeam,
            teams,
            scoreLimit,
            timeLimit
        );

        return HashCode.Combine(part1, part2);
    }

    /// <summary>
    /// Wider than the Null value: settings with a map but GameMode.Undefined, or with a known mode
    /// but an empty map, also count as null.
    /// </summary>
    public readonly bool IsNull => gameMode == GameMode.Undefined || selectedMap.Length == 0;

    /// <summary>
    /// Replaces every field at once by assigning the whole struct.
    /// </summary>
    public void CopyFrom(MatchSettings other) => this = other;

    public override readonly string ToString()
    {
        string part1 = $"[MatchSettings] Map: {selectedMap}, Mode: {gameMode}, Teams: {teams}, ";
        string part2 = $"Players: {maxPlayers}, Bots: {maxBots}, Lifelines/ControllerTeam: {lifelinesPerTeam}, ";
        string part3 = $"ScoreLimit: {scoreLimit}, TimeLimit: {timeLimit}min, LevelRange: {minPlayerLevel}-{maxPlayerLevel}";

        return part1 + part2 + part3;
    }
}
