using System;
using UnityEngine;

/// <summary>
/// Identifies a single cell in the path grid by its band index along the
/// path and its lane index (0 to 35) around the spline.
/// </summary>
[Serializable]
public struct PathCellCoord
{
    public int bandIndex;
    public int laneIndex;

    public PathCellCoord(int bandIndex, int laneIndex)
    {
        this.bandIndex = bandIndex;
        this.laneIndex = laneIndex;
    }

    public bool IsValid(int bandCount)
    {
        return bandIndex >= 0 && bandIndex < bandCount &&
               laneIndex >= 0 && laneIndex < TubeGridConfig.LaneCount;
    }

    public int ToFlatIndex(int bandCount)
    {
        return bandIndex * TubeGridConfig.LaneCount + laneIndex;
    }

    public static PathCellCoord FromFlatIndex(int flatIndex, int bandCount)
    {
        int band = flatIndex / TubeGridConfig.LaneCount;
        int lane = flatIndex % TubeGridConfig.LaneCount;
        return new PathCellCoord(band, lane);
    }
}

/// <summary>
/// Stores the static geometry of a single cell along the path.
/// Per-cell mutable state lives separately in the occupancy map system.
/// </summary>
[Serializable]
public struct PathCellInfo
{
    /// <summary>
    /// Which band along the path this cell belongs to.
    /// </summary>
    public int bandIndex;

    /// <summary>
    /// Which lane around the circumference this cell belongs to.
    /// </summary>
    public int laneIndex;

    /// <summary>
    /// Row and column in the local 6x6 lane grid.
    /// </summary>
    public Vector2Int laneGridCoordinate;

    /// <summary>
    /// Local XY offset of this cell's lane relative to the tube center.
    /// </summary>
    public Vector2 laneLocalOffset;

    /// <summary>
    /// Path distance where this band starts.
    /// </summary>
    public float bandStartDistance;

    /// <summary>
    /// Path distance where this band ends.
    /// </summary>
    public float bandEndDistance;

    /// <summary>
    /// Midpoint distance of this band along the path.
    /// </summary>
    public float bandCenterDistance;

    public PathCellInfo(int bandIndex, int laneIndex, float bandStartDistance, float bandEndDistance)
    {
        this.bandIndex = bandIndex;
        this.laneIndex = laneIndex;
        this.laneGridCoordinate = TubeGridConfig.GetLaneGridCoordinate(laneIndex);
        this.laneLocalOffset = TubeGridConfig.GetLaneLocalOffset(laneIndex);
        this.bandStartDistance = bandStartDistance;
        this.bandEndDistance = bandEndDistance;
        this.bandCenterDistance = 0.5f * (bandStartDistance + bandEndDistance);
    }

    public PathCellCoord Coord => new PathCellCoord(bandIndex, laneIndex);
}

/// <summary>
/// Per-cell mutable state tracked by the grid system.
/// </summary>
[Serializable]
public struct CellState
{
    /// <summary>
    /// The object occupying this cell, or <see cref="EntityId.None"/>
    /// if the cell is currently free.
    /// </summary>
    public EntityId occupancyOwnerId;

    /// <summary>
    /// A soft claim for this cell during an in-flight spawn 
    /// and prevents two spawn attempts from choosing the same
    /// cell before the first one has actually settled.
    /// Will be <see cref="EntityId.None"/> if no reservation.
    /// </summary>
    public EntityId reservationOwnerId;

    public bool IsFree => occupancyOwnerId == EntityId.None && reservationOwnerId == EntityId.None;

    public bool IsOccupied => occupancyOwnerId != EntityId.None;

    public bool IsReserved => reservationOwnerId != EntityId.None;

    public void Clear()
    {
        occupancyOwnerId = EntityId.None;
        reservationOwnerId = EntityId.None;
    }
}

/// <summary>
/// Runtime structure that provides flat-array storage of the cells along the
/// path, together with occupancy and reservation helpers.
/// </summary>
public class PathCellGrid
{
    private int bandCount;
    private PathCellInfo[] cells;
    private CellState[] cellStates;

    public int BandCount => bandCount;

    public int CellCount => bandCount * TubeGridConfig.LaneCount;

    /*
        Performance: GetCell and GetCellStateRef are both O(1).
    */
    public PathCellGrid(int bandCount, float segmentSize)
    {
        this.bandCount = bandCount;
        int totalCells = bandCount * TubeGridConfig.LaneCount;
        cells = new PathCellInfo[totalCells];
        cellStates = new CellState[totalCells];
        BuildStaticCells(segmentSize);
    }

    private void BuildStaticCells(float segmentSize)
    {
        for (int band = 0; band < bandCount; band++)
        {
            float bandStart = segmentSize * band;
            float bandEnd = segmentSize * (band + 1);

            for (int lane = 0; lane < TubeGridConfig.LaneCount; lane++)
            {
                int flat = band * TubeGridConfig.LaneCount + lane;
                cells[flat] = new PathCellInfo(band, lane, bandStart, bandEnd);
                cellStates[flat].Clear();
            }
        }
    }

    public PathCellInfo GetCell(PathCellCoord coord)
    {
        int flat = coord.ToFlatIndex(bandCount);
        return cells[flat];
    }

    public ref CellState GetCellStateRef(PathCellCoord coord)
    {
        int flat = coord.ToFlatIndex(bandCount);
        return ref cellStates[flat];
    }

    /// <summary>
    /// Returns true when every cell in a square footprint centered on
    /// <paramref name="anchorCoord"/> exists and has no conflicting state.
    /// The footprint spans cells from -halfSize to +halfSize around the anchor,
    /// so a footprint of size 3 covers 1 ring of neighbors around the anchor.
    /// </summary>
    public bool IsAreaAvailable(
        PathCellCoord anchorCoord,
        CellFootprint footprint,
        EntityId requesterOwnerId = default,
        bool allowSelfOverlap = false)
    {
        if (!TryGetBandRange(anchorCoord, footprint, out int startBand, out int endBand))
        {
            return false;
        }

        int halfSize = footprint.HalfSize;

        Vector2Int anchorGridCoord = TubeGridConfig.GetLaneGridCoordinate(anchorCoord.laneIndex);

        for (int band = startBand; band <= endBand; band++)
        {
            for (int localY = -halfSize; localY <= halfSize; localY++)
            {
                for (int localX = -halfSize; localX <= halfSize; localX++)
                {
                    Vector2Int gridCoord = new Vector2Int(
                        anchorGridCoord.x + localX,
                        anchorGridCoord.y + localY);

                    if (!TubeGridConfig.TryGetLaneIndex(gridCoord, out int lane))
                    {
                        return false;
                    }

                    PathCellCoord targetCoord = new PathCellCoord(band, lane);
                    ref CellState state = ref GetCellStateRef(targetCoord);

                    bool isSelfOccupancy = allowSelfOverlap &&
                                           requesterOwnerId != EntityId.None &&
                                           state.occupancyOwnerId == requesterOwnerId;

                    if (state.occupancyOwnerId != EntityId.None && !isSelfOccupancy)
                    {
                        return false;
                    }

                    if (state.reservationOwnerId != EntityId.None &&
                        state.reservationOwnerId != requesterOwnerId)
                    {
                        return false;
                    }
                }
            }
        }

        return true;
    }

    public bool TryAddOccupancy(PathCellCoord anchorCoord, CellFootprint footprint, EntityId ownerId)
    {
        if (ownerId == EntityId.None)
        {
            return false;
        }

        if (!IsAreaAvailable(anchorCoord, footprint, ownerId, allowSelfOverlap: true))
        {
            return false;
        }

        SetOccupancy(anchorCoord, footprint, ownerId);
        ClearReservation(anchorCoord, footprint, ownerId);
        return true;
    }

    public void RemoveOccupancy(PathCellCoord anchorCoord, CellFootprint footprint, EntityId ownerId)
    {
        if (ownerId == EntityId.None || !TryGetBandRange(anchorCoord, footprint, out int startBand, out int endBand))
        {
            return;
        }

        int halfSize = footprint.HalfSize;

        Vector2Int anchorGridCoord = TubeGridConfig.GetLaneGridCoordinate(anchorCoord.laneIndex);
        for (int band = startBand; band <= endBand; band++)
        {
            for (int localY = -halfSize; localY <= halfSize; localY++)
            {
                for (int localX = -halfSize; localX <= halfSize; localX++)
                {
                    Vector2Int gridCoord = new Vector2Int(
                        anchorGridCoord.x + localX,
                        anchorGridCoord.y + localY);

                    if (!TubeGridConfig.TryGetLaneIndex(gridCoord, out int lane))
                    {
                        continue;
                    }

                    PathCellCoord targetCoord = new PathCellCoord(band, lane);
                    ref CellState state = ref GetCellStateRef(targetCoord);
                    if (state.occupancyOwnerId == ownerId)
                    {
                        state.occupancyOwnerId = EntityId.None;
                    }
                }
            }
        }
    }

    public bool TryReserveArea(PathCellCoord anchorCoord, CellFootprint footprint, EntityId ownerId, bool allowSelfOverlap = false)
    {
        if (ownerId == EntityId.None)
        {
            return false;
        }

        if (!IsAreaAvailable(anchorCoord, footprint, ownerId, allowSelfOverlap))
        {
            return false;
        }

        SetReservation(anchorCoord, footprint, ownerId);
        return true;
    }

    public void ClearReservation(PathCellCoord anchorCoord, CellFootprint footprint, EntityId ownerId)
    {
        if (ownerId == EntityId.None || !TryGetBandRange(anchorCoord, footprint, out int startBand, out int endBand))
        {
            return;
        }

        int halfSize = footprint.HalfSize;

        Vector2Int anchorGridCoord = TubeGridConfig.GetLaneGridCoordinate(anchorCoord.laneIndex);
        for (int band = startBand; band <= endBand; band++)
        {
            for (int localY = -halfSize; localY <= halfSize; localY++)
            {
                for (int localX = -halfSize; localX <= halfSize; localX++)
                {
                    Vector2Int gridCoord = new Vector2Int(
                        anchorGridCoord.x + localX,
                        anchorGridCoord.y + localY);

                    if (!TubeGridConfig.TryGetLaneIndex(gridCoord, out int lane))
                    {
                        continue;
                    }

                    PathCellCoord targetCoord = new PathCellCoord(band, lane);
                    ref CellState state = ref GetCellStateRef(targetCoord);
                    if (state.reservationOwnerId == ownerId)
                    {
                        state.reservationOwnerId = EntityId.None;
                    }
                }
            }
        }
    }

    public void ClearAllCellStates()
    {
        if (cellStates == null)
        {
            return;
        }

        for (int i = 0; i < cellStates.Length; i++)
        {
            cellStates[i].Clear();
        }
    }

    private void SetOccupancy(PathCellCoord anchorCoord, CellFootprint footprint, EntityId ownerId)
    {
        if (!TryGetBandRange(anchorCoord, footprint, out int startBand, out int endBand))
        {
            return;
        }

        int halfSize = footprint.HalfSize;

        Vector2Int anchorGridCoord = TubeGridConfig.GetLaneGridCoordinate(anchorCoord.laneIndex);
        for (int band = startBand; band <= endBand; band++)
        {
            for (int localY = -halfSize; localY <= halfSize; localY++)
            {
                for (int localX = -halfSize; localX <= halfSize; localX++)
                {
                    Vector2Int gridCoord = new Vector2Int(
                        anchorGridCoord.x + localX,
                        anchorGridCoord.y + localY);

                    if (!TubeGridConfig.TryGetLaneIndex(gridCoord, out int lane))
                    {
                        continue;
                    }

                    PathCellCoord targetCoord = new PathCellCoord(band, lane);
                    ref CellState state = ref GetCellStateRef(targetCoord);
                    state.occupancyOwnerId = ownerId;
                }
            }
        }
    }

    private void SetReservation(PathCellCoord anchorCoord, CellFootprint footprint, EntityId ownerId)
    {
        if (!TryGetBandRange(anchorCoord, footprint, out int startBand, out int endBand))
        {
            return;
        }

        int halfSize = footprint.HalfSize;

        Vector2Int anchorGridCoord = TubeGridConfig.GetLaneGridCoordinate(anchorCoord.laneIndex);
        for (int band = startBand; band <= endBand; band++)
        {
            for (int localY = -halfSize; localY <= halfSize; localY++)
            {
                for (int localX = -halfSize; localX <= halfSize; localX++)
                {
                    Vector2Int gridCoord = new Vector2Int(
                        anchorGridCoord.x + localX,
                        anchorGridCoord.y + localY);

                    if (!TubeGridConfig.TryGetLaneIndex(gridCoord, out int lane))
                    {
                        continue;
                    }

                    PathCellCoord targetCoord = new PathCellCoord(band, lane);
                    ref CellState state = ref GetCellStateRef(targetCoord);
                    state.reservationOwnerId = ownerId;
                }
            }
        }
    }

    private bool TryGetBandRange(PathCellCoord anchorCoord, CellFootprint footprint, out int startBand, out int endBand)
    {
        startBand = 0;
        endBand = 0;

        if (bandCount <= 0 || anchorCoord.bandIndex < 0 || anchorCoord.bandIndex >= bandCount ||
            anchorCoord.laneIndex < 0 || anchorCoord.laneIndex >= TubeGridConfig.LaneCount)
        {
            return false;
        }

        int halfSize = footprint.HalfSize;
        startBand = anchorCoord.bandIndex - halfSize;
        endBand = anchorCoord.bandIndex + halfSize;

        if (startBand < 0 || endBand >= bandCount)
        {
            return false;
        }

        Vector2Int anchorGridCoord = TubeGridConfig.GetLaneGridCoordinate(anchorCoord.laneIndex);
        return anchorGridCoord.x - halfSize >= 0 &&
               anchorGridCoord.x + halfSize < TubeGridConfig.GridSize &&
               anchorGridCoord.y - halfSize >= 0 &&
               anchorGridCoord.y + halfSize < TubeGridConfig.GridSize;
    }
}

/// <summary>
/// Describes the axis-aligned cell footprint occupied by an obstacle or
/// power-up. Stored as a single odd edge length; 3 means a 3x3 footprint
/// centered on the anchor cell.
/// </summary>
[Serializable]
public struct CellFootprint
{
    [Min(1)]
    public int size;

    public CellFootprint(int size)
    {
        this.size = NormalizeOddSize(size);
    }

    public readonly int Size => NormalizeOddSize(size);

    public int HalfSize => Size / 2;

    public bool HasValidAuthoredSize => size % 2 == 1;

    public static CellFootprint SingleCell => new CellFootprint(1);

    public static int NormalizeOddSize(int value)
    {
        if (value <= 1)
        {
            return 1;
        }

        return value % 2 == 1 ? value : value + 1;
    }

    public readonly CellFootprint Normalized() => new CellFootprint(Size);
}
