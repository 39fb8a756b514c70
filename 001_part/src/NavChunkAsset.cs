/*
 * Stores one baked navigation chunk as an asset: its centre, size and chunk coordinate, plus
 * per-LOD grids of nodes, each with a cell size and dimensions.
 */
using UnityEngine;

public class NavChunkAsset: ScriptableObject
{
    public Vector3 centre;
    public Vector3 size;

    public Vector3Int chunkCoord;

    public LodLayer[] layers;


    [System.Serializable]
    public struct LodLayer
    {
        public float cellSize;
        public Vector3Int dimensions;
        public NavNode[] nodes;
        public Vector3Int chunkCoord;
    }
}
