/*
 * Clamps level and bot settings so the local player still qualifies, and splits a "map|mode"
 * session name.
 */
using UnityEngine;

public static class MatchSettingsValidator
{
    /// <summary>
    /// Example: min 10, max 30 and local level 5 give 5, so the local player is never below the
    /// minimum.
    /// </summary>
    public static int ClampMinLevel(int minLevel, int maxLevel)
    {
        int localPlayerLevel = MultiplayerManager.PlayerLevel;
        return Mathf.Clamp(minLevel, 1, Mathf.Min(maxLevel, localPlayerLevel));
    }

    /// <summary>
    /// Example: max 3, min 1 and local level 8 give 8; the upper bound is 50.
    /// </summary>
    public static int ClampMaxLevel(int maxLevel, int minLevel)
    {
        int localPlayerLevel = MultiplayerManager.PlayerLevel;
        return Mathf.Clamp(maxLevel, Mathf.Max(minLevel, localPlayerLevel), 50);
    }

    public static int ClampMaxBots(int maxBots, int maxPlayers)
    {
        return Mathf.Clamp(maxBots, 0, maxPlayers);
    }

    public static void ParseSessionName(string sessionName, out string map, out string gameMode)
    {
        map = "Unknown";
        gameMode = "Unknown";

        if (string.IsNullOrWhiteSpace(sessionName))
            return;

        // Split always yields at least one part, and any text after a second '|' is ignored.
        string[] parts = sessionName.Split('|');
        if(parts.Length >= 2)
        {
            map = parts[0].Trim();
            gameMode = parts[1].Trim();
        }
        else if(parts.Length == 1)
        {
            map = parts[0].Trim();
        }
    }
}
