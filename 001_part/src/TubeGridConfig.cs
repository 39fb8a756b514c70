/*
 * Maps lane indices on a square grid of lanes to grid coordinates and to local 2D offsets on a
 * 300-unit cross section. It also maps them back, with clamping that turns out-of-range input into
 * the nearest edge lane.
 */
using UnityEngine;

public static class TubeGridConfig
{
    /// <summary>
    /// The board grows left-to-right first, then wraps upward by row.
    /// </summary>
    public const int LaneColumns = 6;
    public const int LaneRows = 6;
    public const int LaneCount = LaneColumns * LaneRows;
    public const int Columns = LaneColumns;
    public const int Rows = LaneRows;
    public const int GridSize = LaneColumns; // the board is square
    public const float CellSize = 50f;
    /// <summary>
    /// Six cells of 50 units span exactly 300, so the lane grid fills the cross section edge to
    /// edge.
    /// </summary>
    public const float CrossSectionSize = 300f;

    public static Vector2Int GetLaneGridCoordinate(int laneIndex)
    {
        // Out-of-range indices clamp rather than fail: -3 gives lane 0 and 40 gives lane 35.
        int clampedIndex = Mathf.Clamp(laneIndex, 0, LaneCount - 1);
        int column = clampedIndex % LaneColumns;
        int row = clampedIndex / LaneColumns;
        return new Vector2Int(column, row);
    }

    public static int GetLaneIndex(Vector2Int gridCoordinate)
    {
        int clampedColumn = Mathf.Clamp(gridCoordinate.x, 0, LaneColumns - 1);
        int clampedRow = Mathf.Clamp(gridCoordinate.y, 0, LaneRows - 1);
        return clampedRow * LaneColumns + clampedColumn;
    }

    public static bool TryGetLaneIndex(Vector2Int gridCoordinate, out int laneIndex)
    {
        // The out value is -1 whenever the coordinate is rejected.
        laneIndex = -1;
        if (gridCoordinate.x < 0 || gridCoordinate.x >= LaneColumns)
        {
            return false;
        }

        if (gridCoordinate.y < 0 || gridCoordinate.y >= LaneRows)
        {
            return false;
        }

        laneIndex = GetLaneIndex(gridCoordinate);
        return true;
    }

    public static Vector2 GetLaneLocalOffset(int laneIndex)
    {
        Vector2Int gridCoordinate = GetLaneGridCoordinate(laneIndex);
        float offsetBase = CrossSectionSize * 0.5f;
        // Adding 0.5 targets the cell centre; lane 8 is column 2, row 1, giving x = -150 + 125 =
        // -25 and z = -75.
        float localX = -offsetBase + (CellSize * (gridCoordinate.x + 0.5f));
        float localZ = -offsetBase + (CellSize * (gridCoordinate.y + 0.5f));
        return new Vector2(localX, localZ);
    }

    public static int GetNearestLaneIndex(Vector2 localPosition)
    {
        float offsetBase = CrossSectionSize * 0.5f;
        // The Vector2's y component carries the local Z axis.
        float normalizedX = (localPosition.x + offsetBase) / CellSize;
        float normalizedZ = (localPosition.y + offsetBase) / CellSize;

        // Subtracting 0.5 undoes the centring, so (-25, -75) maps back to (2, 1), which is lane 8.
        int gridX = Mathf.Clamp(Mathf.RoundToInt(normalizedX - 0.5f), 0, LaneColumns - 1);
        int gridY = Mathf.Clamp(Mathf.RoundToInt(normalizedZ - 0.5f), 0, LaneRows - 1);
        return GetLaneIndex(new Vector2Int(gridX, gridY));
    }
}
