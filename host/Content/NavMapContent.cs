// Host content: nav map assets (NavMapAsset) as the project's editor bake leaves them: one LOD layer
// of cubic cells over a volume, each cell Free, Mixed (partly inside an obstacle) or Blocked (wholly
// inside one), judged against the obstacle boxes the scene places. The NavMapPathfinder builds its
// graph from the asset at runtime.
using System.Collections.Generic;
using UnityEngine;

namespace Host.Content
{
    public static class NavMapContent
    {
        /// <summary>
        /// A single-layer nav map over the box <paramref name="centre"/> ± <paramref name="size"/>/2
        /// with cells of <paramref name="cellSize"/>, classified against <paramref name="obstacles"/>.
        /// </summary>
        public static NavMapAsset Bake(string name, Vector3 centre, Vector3 size, float cellSize, IList<Bounds> obstacles)
        {
            var dims = new Vector3Int(
                Mathf.Max(1, Mathf.RoundToInt(size.x / cellSize)),
                Mathf.Max(1, Mathf.RoundToInt(size.y / cellSize)),
                Mathf.Max(1, Mathf.RoundToInt(size.z / cellSize)));
            Vector3 min = centre - size * 0.5f;

            var nodes = new NavNode[dims.x * dims.y * dims.z];
            int id = 0;
            for (int x = 0; x < dims.x; x++)
                for (int y = 0; y < dims.y; y++)
                    for (int z = 0; z < dims.z; z++)
                    {
                        var position = min + new Vector3((x + 0.5f) * cellSize, (y + 0.5f) * cellSize, (z + 0.5f) * cellSize);
                        var cell = new Bounds(position, Vector3.one * cellSize);
                        nodes[id] = new NavNode
                        {
                            id = id,
                            position = position,
                            gridCoord = new Vector3Int(x, y, z),
                            status = (byte)Classify(cell, obstacles),
                            hasChildren = false,
                            childStartIndex = -1,
                            childCount = 0,
                        };
                        id++;
                    }

            var asset = ScriptableObject.CreateInstance<NavMapAsset>();
            asset.name = name;
            asset.centre = centre;
            asset.size = size;
            asset.layers = new[]
            {
                new NavMapAsset.LodLayer { cellSize = cellSize, dimensions = dims, nodes = nodes },
            };
            return asset;
        }

        /// <summary>Blocked when an obstacle holds the whole cell, Mixed when one overlaps it, else Free.</summary>
        public static CellStatus Classify(Bounds cell, IList<Bounds> obstacles)
        {
            bool mixed = false;
            if (obstacles != null)
            {
                foreach (Bounds o in obstacles)
                {
                    if (o.Contains(cell.min) && o.Contains(cell.max))
                        return CellStatus.Blocked;
                    if (o.Intersects(cell))
                        mixed = true;
                }
            }
            return mixed ? CellStatus.Mixed : CellStatus.Free;
        }

        /// <summary>
        /// The "lowest node" records of a lifeline as the editor bakes them: every graph node of the
        /// finest layer whose cell meets <paramref name="area"/> (the lifeline's shield volume), with
        /// its bounds and neighbours, read from the pathfinder's own graph.
        /// </summary>
        public static List<TestLifelineLowestNodeMetadata> LowestNodes(NavMapPathfinder pathfinder, Bounds area)
        {
            var list = new List<TestLifelineLowestNodeMetadata>();
            IReadOnlyList<NavNode> graph = pathfinder.GraphNodes;
            for (int i = 0; i < graph.Count; i++)
            {
                if (!pathfinder.TryGetAggregatedNode(i, out NavNode node, out Bounds bounds, out IReadOnlyList<int> neighbours, out int layer, out Bounds layerBounds))
                    continue;
                if (layer != 0 || !bounds.Intersects(area))
                    continue;

                var records = new List<TestLifelineLowestNodeMetadata.NeighbourRecord>();
                foreach (int n in neighbours)
                {
                    if (!pathfinder.TryGetAggregatedNode(n, out _, out Bounds nb, out _, out int nl, out Bounds nlb))
                        continue;
                    records.Add(new TestLifelineLowestNodeMetadata.NeighbourRecord { index = n, bounds = nb, layerIndex = nl, layerBounds = nlb });
                }
                var entry = new TestLifelineLowestNodeMetadata();
                entry.Populate(i, node.position, bounds, layer, layerBounds, records);
                list.Add(entry);
            }
            return list;
        }
    }
}
