using System;
using System.Globalization;

/// <summary>
/// Parses area-stage level IDs.
/// </summary>
public static class ArcadeLevelIdUtility
{
    /// <summary>
    /// Parses an area-stage ID while rejecting missing or ambiguous separators.
    /// </summary>
    public static bool TryParse(string levelId, out ArcadeParsedLevelId parsed, out string error)
    {
        parsed = default;
        error = null;

        // Reject missing identifiers directly.
        if (string.IsNullOrWhiteSpace(levelId))
        {
            error = "Level ID is empty.";
            return false;
        }

        // Split on the first separator.
        int separatorIndex = levelId.IndexOf('-', StringComparison.Ordinal);
        // Uses the first '-' only, and rejects a '-' at the start or end. "3-2-1" fails later
        // because "2-1" is not an integer.
        if (separatorIndex <= 0 || separatorIndex >= levelId.Length - 1)
        {
            error = $"Level ID '{levelId}' must contain an area and stage separated by '{'-'}'";
            return false;
        }

        // Trim both segments and validate the numeric stage index.
        string area = levelId[..separatorIndex].Trim();
        // " Forest - 3 " gives area "Forest" and stage 3.
        string stageSegment = levelId[(separatorIndex + 1)..].Trim();

        // Catches input like " -3", whose area is only whitespace.
        if (string.IsNullOrWhiteSpace(area))
        {
            error = $"Level ID '{levelId}' has an empty area segment.";
            return false;
        }

        // int.TryParse uses the invariant culture and accepts digits only, with no sign.
        if (!int.TryParse(stageSegment, NumberStyles.None, CultureInfo.InvariantCulture, out int stage))
        {
            error = $"Level ID '{levelId}' has a non-numeric stage segment.";
            return false;
        }

        // Keeps the untrimmed input as given.
        parsed = new ArcadeParsedLevelId(levelId, area, stage);
        return true;
    }
}
