/*
 * Serializable record of one node: its aggregated index, position, bounds, layer index and layer
 * bounds, plus its neighbours. Neighbours are kept twice, as full NeighbourRecord entries and as a
 * parallel list of their indices. Populate rebuilds everything from raw input, dropping duplicate
 * indices and sorting by index. CopyFrom duplicates another instance's values into this one's own
 * lists. After either call, neighbourIndices matches the record list's index order.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TestLifelineLowestNodeMetadata
{
    [System.Serializable]
    public struct NeighbourRecord
    {
        public int index;
        public Bounds bounds;
        public int layerIndex;
        public Bounds layerBounds;
    }

    [SerializeField]
    private int aggregatedIndex;

    [SerializeField]
    private Vector3 position;

    [SerializeField]
    private Bounds bounds;

    /// <summary>
    /// Stays at -1 until Populate or CopyFrom assigns a layer.
    /// </summary>
    [SerializeField]
    private int layerIndex = -1;

    [SerializeField]
    private Bounds layerBounds;

    /// <summary>
    /// Mirrors the index of each entry in neighbourRecords, in the same order.
    /// </summary>
    [SerializeField]
    private List<int> neighbourIndices = new List<int>();

    [SerializeField]
    private List<NeighbourRecord> neighbourRecords = new List<NeighbourRecord>();

    public int AggregatedIndex => aggregatedIndex;
    public Vector3 Position => position;
    public Bounds Bounds => bounds;
    public int LayerIndex => layerIndex;
    public Bounds LayerBounds => layerBounds;
    /// <summary>
    /// These are read-only views of the live lists, so they reflect later Populate or CopyFrom
    /// calls.
    /// </summary>
    public IReadOnlyList<int> NeighbourIndices => neighbourIndices;
    public IReadOnlyList<NeighbourRecord> NeighbourRecords => neighbourRecords;

    public void Populate(int index, Vector3 nodePosition, Bounds nodeBounds, int nodeLayerIndex, Bounds nodeLayerBounds, IEnumerable<NeighbourRecord> neighbours)
    {
        aggregatedIndex = index;
        position = nodePosition;
        bounds = nodeBounds;
        layerIndex = nodeLayerIndex;
        layerBounds = nodeLayerBounds;
        // The lists are cleared before the null check, so passing null neighbours leaves both
        // lists empty.
        neighbourIndices.Clear();
        neighbourRecords.Clear();

        if (neighbours == null) return;

        foreach (NeighbourRecord neighbourRecord in neighbours)
        {
            // The first record with a given index wins, and later duplicates are dropped even if
            // their bounds differ.
            if (neighbourIndices.Contains(neighbourRecord.index)) continue;

            neighbourRecords.Add(neighbourRecord);
            neighbourIndices.Add(neighbourRecord.index);
        }

        // Zero or one record is already sorted.
        if (neighbourRecords.Count <= 1) return;

        // Records are sorted by index and the index list is rebuilt to match. For example, input
        // indices 5, 2, 5, 3 keep 5, 2, 3, which become 2, 3, 5.
        neighbourRecords.Sort((a, b) => a.index.CompareTo(b.index));
        neighbourIndices.Clear();
        for (int i = 0; i < neighbourRecords.Count; i++)
        {
            neighbourIndices.Add(neighbourRecords[i].index);
        }
    }

    public void CopyFrom(TestLifelineLowestNodeMetadata source)
    {
        if (source == null) return;

        aggregatedIndex = source.aggregatedIndex;
        position = source.position;
        bounds = source.bounds;
        layerIndex = source.layerIndex;
        layerBounds = source.layerBounds;
        neighbourIndices.Clear();
        neighbourRecords.Clear();
        // Records are preferred and copied in the source's order without re-sorting; the indices
        // alone are copied only when the source has no record list.
        if (source.neighbourRecords != null)
        {
            neighbourRecords.AddRange(source.neighbourRecords);
            for (int i = 0; i < neighbourRecords.Count; i++)
            {
                neighbourIndices.Add(neighbourRecords[i].index);
            }
        }
        else if (source.neighbourIndices != null)
        {
            neighbourIndices.AddRange(source.neighbourIndices);
        }
    }
}
