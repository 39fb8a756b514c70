/*
 * Holds a baked navigation volume as an asset: its bounds, LOD grid layers, and a serialized graph
 * of nodes, node locations, connections and appended node records. The Graph property and every
 * Set method recreate graphData when it is null, so callers always get a graph object back. The
 * setters replace null arrays with empty ones, so graph arrays never come back null through them.
 * TotalNodeCount sums the grid layers only and ignores the graph's own nodes.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "NavMapAsset", menuName = "Navigation/Nav Map Asset")]
public class NavMapAsset : ScriptableObject
{
    [Tooltip("World-space centre of the baked navigation volume.")]
    public Vector3 centre;

    [Tooltip("Full extents of the baked navigation volume (X = width, Y = height, Z = depth).")]
    public Vector3 size;

    [Tooltip("Ordered from the finest LOD (index 0) to the coarsest LOD.")]
    public LodLayer[] layers;

    [SerializeField]
    private GraphData graphData = new GraphData();

    /// <summary>
    /// Counts only nodes stored in the LOD layers, treating a null layers array or a null node
    /// array as zero; for example, layers holding 100, null and 20 nodes give 120.
    /// </summary>
    public int TotalNodeCount
    {
        get
        {
            if (layers == null) return 0;
            int total = 0;
            for (int i = 0; i < layers.Length; i++)
            {
                if (layers[i].nodes != null) total += layers[i].nodes.Length;
            }
            return total;
        }
    }

    public GraphData Graph
    {
        get
        {
            if (graphData == null) graphData = new GraphData();
            return graphData;
        }
    }

    public void SetGraphData(GraphData data)
    {
        // A null argument resets the graph to an empty one rather than storing null.
        graphData = data ?? new GraphData();
    }

    public void SetGraphNodes(NavNode[] nodes, GraphNodeLocation[] locations, int baseNodeCount)
    {
        if (graphData == null) graphData = new GraphData();
        graphData.nodes = nodes ?? Array.Empty<NavNode>();
        graphData.nodeLocations = locations ?? Array.Empty<GraphNodeLocation>();
        // Nodes are assigned first so the clamp sees the new length; with 50 nodes, a
        // baseNodeCount of 80 becomes 50 and -3 becomes 0.
        graphData.baseNodeCount = Mathf.Clamp(baseNodeCount, 0, graphData.nodes.Length);
    }

    public void SetGraphConnections(GraphConnection[] connections)
    {
        if (graphData == null) graphData = new GraphData();
        graphData.connections = connections ?? Array.Empty<GraphConnection>();
    }

    public void SetPersistentAppendNodes(AppendNodeRecord[] appendNodes)
    {
        if (graphData == null) graphData = new GraphData();
        graphData.appendNodes = appendNodes ?? Array.Empty<AppendNodeRecord>();
    }

    [Serializable]
    public struct LodLayer
    {
        public float cellSize;
        public Vector3Int dimensions;
        public NavNode[] nodes;
    }

    [Serializable]
    public class GraphData
    {
        public int baseNodeCount;
        public NavNode[] nodes = Array.Empty<NavNode>();
        public GraphNodeLocation[] nodeLocations = Array.Empty<GraphNodeLocation>();
        public GraphConnection[] connections = Array.Empty<GraphConnection>();
        public AppendNodeRecord[] appendNodes = Array.Empty<AppendNodeRecord>();
    }

    [Serializable]
    public struct AppendNodeRecord
    {
        public Vector3 position;
        public float radius;
    }

    [Serializable]
    public struct GraphConnection
    {
        public int from;
        public int to;
    }

    [Serializable]
    public struct GraphNodeLocation
    {
        public int layerIndex;
        public int nodeIndex;
    }
}
