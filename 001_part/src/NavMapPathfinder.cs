/*
 * Builds a flat navigation graph from the layered grid cells of a NavMapAsset and runs A* searches
 * over it. BuildGraphIfNeeded rebuilds lazily whenever graphDirty is set by a setter, OnEnable or
 * OnValidate. A rebuild takes the walkable leaf cells of every layer as aggregated nodes and
 * appends persistent and sphere-based additive nodes. It then links face-touching cells and nearby
 * additive nodes, makes links mutual, removes links whose straight segment hits the obstacle
 * layer, caches node bounds and writes the graph back into the asset. Queries map world positions
 * to aggregated indices, then TryComputePathInternal searches with OpenSetHeap over score arrays
 * shared by every search on the instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runtime helper that performs nav graph queries against a <see cref="NavMapAsset"/>.
/// Focuses purely on pathfinding and graph sanitisation – no asset generation occurs here.
/// </summary>
public class NavMapPathfinder : MonoBehaviour
{
    #region Serialized Fields

    /// <summary>
    /// Supplies the layers, centre, size and stored graph data; replacing it through the
    /// NavMapAsset property marks the graph dirty so the next query rebuilds.
    /// </summary>
    [Header("Nav Map Source")]
    [SerializeField] private NavMapAsset navMapAsset;

    [Header("Editor Visualisation")]
    [SerializeField] private bool drawDebugGizmos = true;
    [SerializeField] private bool drawNodes = true;
    [SerializeField] private Color nodeColor = new Color(0f, 0.75f, 1f, 0.25f);
    [SerializeField] private float nodeSphereRadius = 6f;
    [SerializeField] private bool drawConnections = true;
    [SerializeField] private Color connectionColor = new Color(0f, 0.5f, 1f, 0.2f);
    [SerializeField] private float connectionLineWidth = 1f;

    /// <summary>
    /// Reduced to its lowest set bit by OnValidate, by the ObstacleLayer setter and again before
    /// filtering; a value of zero turns raycast filtering of connections off.
    /// </summary>
    [Header("Runtime Collision Filtering")]
    [Tooltip("Layer containing obstacles that should block nav connections. Set to Nothing to disable filtering.")]
    [SerializeField] private LayerMask obstacleLayer = default;

    [Header("Additive Nodes")]
    [SerializeField] private List<GameObject> additiveNodeSpheres = new List<GameObject>();
    [Header("Editor Path Preview")]
    [SerializeField] private bool drawPathPreview = true;
    [SerializeField] private Vector3 previewStartPoint = Vector3.zero;
    [SerializeField] private Vector3 previewEndPoint = Vector3.zero;
    [SerializeField] private Color previewStartColor = Color.green;
    [SerializeField] private Color previewEndColor = Color.red;
    [SerializeField] private Color previewWaypointColor = Color.yellow;
    [SerializeField] private Color previewPathColor = Color.yellow;
    [SerializeField] private float previewStartEndRadius = 8f;
    [SerializeField] private float previewWaypointRadius = 5f;
    [SerializeField] private float previewPathLineWidth = 2f;
    [SerializeField, Min(1)] private int previewAdjacencyStepLimit = 5;
    [SerializeField] private bool useFixedPreviewStartNodeIndex = false;
    [SerializeField] private int fixedPreviewStartNodeIndex = -1;
    #endregion

    #region State

    /// <summary>
    /// Starts true so the first Awake or query builds the graph; while false, BuildGraphIfNeeded
    /// just returns graphValid from the last build.
    /// </summary>
    private bool graphDirty = true;
    private bool graphValid;
    /// <summary>
    /// Static single-slot hit buffer shared by all instances; only the returned hit count is used,
    /// and the slot is reset after each cast.
    /// </summary>
    private static readonly RaycastHit[] obstacleHits = new RaycastHit[1];
    /// <summary>
    /// Aggregated nodes in build order: walkable leaves layer by layer, then persistent append
    /// records, then runtime spheres. Their indices key walkable, adjacency, nodeBounds,
    /// aggregatedNodeLocations and the score arrays.
    /// </summary>
    private NavNode[] nodes = Array.Empty<NavNode>();
    /// <summary>
    /// Parallel to nodes; after a successful build every entry is true because only walkable cells
    /// and additive nodes are aggregated.
    /// </summary>
    private bool[] walkable = Array.Empty<bool>();
    /// <summary>
    /// Neighbour lists per aggregated node; EnsureMutualConnections makes them symmetric, which the
    /// obstacle filter and BuildGraphConnections rely on.
    /// </summary>
    private List<int>[] adjacency = Array.Empty<List<int>>();
    /// <summary>
    /// Per-node boxes used by IsPositionWithinNode to decide which node contains a point.
    /// </summary>
    private Bounds[] nodeBounds = Array.Empty<Bounds>();
    /// <summary>
    /// One cache per asset layer, built fresh on each rebuild: raw nodes, grid coordinate to layer
    /// index, and layer index to aggregated index (-1 when the cell is not aggregated).
    /// </summary>
    private LayerCache[] layerCaches = Array.Empty<LayerCache>();
    /// <summary>
    /// Indexed [layer][node]; gives the coarser-layer node that lists this one among its children,
    /// or ParentInfo.Invalid when no parent claims it.
    /// </summary>
    private ParentInfo[][] parentInfos = Array.Empty<ParentInfo[]>();
    /// <summary>
    /// Per aggregated node, the layer and layer-local index it came from; additive nodes carry (-1,
    /// -1).
    /// </summary>
    private NodeLocation[] aggregatedNodeLocations = Array.Empty<NodeLocation>();
    /// <summary>
    /// Maps a layer 0 grid coordinate to its aggregated index; only walkable layer 0 cells are
    /// entered, so coarse leaves and additive nodes cannot be found through it.
    /// </summary>
    private readonly Dictionary<Vector3Int, int> layer0AggregatedIndexLookup = new();

    /// <summary>
    /// Orders node indices by the fScore array handed to it in Configure, so the heap and fScore
    /// must be rebound together whenever fScore is reallocated.
    /// </summary>
    private readonly OpenSetHeap openSetHeap = new OpenSetHeap();
    /// <summary>
    /// Predecessor of each node on its best known route in the current search; cleared at the start
    /// of every search.
    /// </summary>
    private readonly Dictionary<int, int> cameFrom = new Dictionary<int, int>();

    /// <summary>
    /// gScore holds the best known route cost from the start node, fScore that cost plus the
    /// straight-line estimate to the goal, openSetQueued marks heap membership and pathStepCounts
    /// counts edges from the start when a step limit is in force.
    /// </summary>
    private float[] gScore = Array.Empty<float>();
    private float[] fScore = Array.Empty<float>();
    private bool[] openSetQueued = Array.Empty<bool>();
    private int[] pathStepCounts = Array.Empty<int>();
    /// <summary>
    /// Scratch list for reconstructed node positions, reused across searches.
    /// </summary>
    private readonly List<Vector3> nodePathBuffer = new List<Vector3>();
    /// <summary>
    /// Copy of the results of the most recent successful search.
    /// </summary>
    private readonly List<Vector3> lastComputedPath = new List<Vector3>();

    private readonly List<Vector3> editorPreviewPath = new List<Vector3>();
    private int editorStartNodeIndex = -1;
    private int editorEndNodeIndex = -1;
    private bool editorPreviewDirty = true;
    private readonly HashSet<int> editorAdjacencyVisited = new HashSet<int>();
    /// <summary>
    /// One record per appended node, persistent records first; additiveNodeRadii holds the same
    /// radii keyed by aggregated index for containment and bounds lookups.
    /// </summary>
    private readonly List<AdditiveNodeData> additiveNodes = new List<AdditiveNodeData>();
    private readonly Dictionary<int, float> additiveNodeRadii = new Dictionary<int, float>();

    /// <summary>
    /// Shared empty list handed out when a node has no neighbour list.
    /// </summary>
    private static readonly IReadOnlyList<int> EmptyNeighbours = Array.Empty<int>();
    /// <summary>
    /// The six face directions; BuildConnectivity probes each of them for every grid node.
    /// </summary>
    private static readonly Vector3Int[] NeighborOffsets =
    {
        Vector3Int.right,
        Vector3Int.left,
        Vector3Int.up,
        Vector3Int.down,
        Vector3Int.forward,
        Vector3Int.back
    };
    /// <summary>
    /// World-space tolerance for face contact between cells and for the point-near-node fallback
    /// (0.1, so 0.01 when squared).
    /// </summary>
    private const float ContactTolerance = 0.1f;
    /// <summary>
    /// Squared distance of 0.0001, that is 0.01 units: input endpoints closer than this to the
    /// first or last node are not added as separate points.
    /// </summary>
    private const float EndpointThresholdSqr = 0.0001f;

    #endregion

    #region Public Properties

    /// <summary>
    /// Updated only when the ref overload of TryFindPath succeeds; the other public overloads route
    /// through it, so failed searches leave the previous path visible.
    /// </summary>
    public IReadOnlyList<Vector3> LastComputedPath => lastComputedPath;

    public IReadOnlyList<NavNode> GraphNodes
    {
        get
        {
            // Building first means callers see the current graph even right after a setter marked
            // it dirty.
            BuildGraphIfNeeded();
            return nodes ?? Array.Empty<NavNode>();
        }
    }

    /// <summary>
    /// Returns an aggregated node view along with its bounds, walkability, neighbours, and originating layer data.
    /// </summary>
    public bool TryGetAggregatedNode(int index, out NavNode node, out Bounds bounds, out IReadOnlyList<int> neighbours, out int layerIndex, out Bounds layerBounds)
    {
        // Outputs get neutral values first so callers read defined data when the method returns
        // false.
        node = default;
        bounds = default;
        neighbours = EmptyNeighbours;
        layerIndex = -1;
        layerBounds = default;

        if (!BuildGraphIfNeeded())
        {
            return false;
        }

        if (nodes == null || index < 0 || index >= nodes.Length)
        {
            return false;
        }

        node = nodes[index];

        // Additive nodes have layer index -1, so ResolveLayerBounds hands them the bounds of the
        // whole asset.
        if (aggregatedNodeLocations != null && index < aggregatedNodeLocations.Length)
        {
            var location = aggregatedNodeLocations[index];
            layerIndex = location.LayerIndex;
            layerBounds = ResolveLayerBounds(layerIndex);
        }

        if (nodeBounds != null && index < nodeBounds.Length)
        {
            bounds = nodeBounds[index];
        }
        else
        {
            // Computed on demand when the cached bounds array is shorter than the node array.
            bounds = BuildBoundsForNode(index);
        }

        if (adjacency != null && index < adjacency.Length && adjacency[index] != null)
        {
            neighbours = adjacency[index];
        }

        return true;
    }

    /// <summary>
    /// Gives a box centred on the asset centre whose size is the layer's dimensions times its cell
    /// size, each dimension counted as at least one cell. For dims (4, 0, 2) and cellSize 2 the
    /// size is (8, 2, 4). An out-of-range index, or an asset without layers, falls back to the
    /// asset's own centre and size.
    /// </summary>
    private Bounds ResolveLayerBounds(int layerIndex)
    {
        if (navMapAsset == null)
        {
            return default;
        }

        if (navMapAsset.layers == null || navMapAsset.layers.Length == 0)
        {
            return new Bounds(navMapAsset.centre, navMapAsset.size);
        }

        if (layerIndex < 0 || layerIndex >= navMapAsset.layers.Length)
        {
            return new Bounds(navMapAsset.centre, navMapAsset.size);
        }

        var layer = navMapAsset.layers[layerIndex];
        var dims = layer.dimensions;
        var cellSize = Mathf.Max(layer.cellSize, Mathf.Epsilon);
        var size = new Vector3(
            Mathf.Max(1, dims.x) * cellSize,
            Mathf.Max(1, dims.y) * cellSize,
            Mathf.Max(1, dims.z) * cellSize);

        // Unity's Vector3 equality is approximate, so a box made tiny by a near-zero cell size
        // also takes this branch and gets a 0.2 cube.
        if (size == Vector3.zero)
        {
            size = Vector3.one * 0.2f;
        }

        return new Bounds(navMapAsset.centre, size);
    }

    /// <summary>
    /// Collects aggregated node indices located within the specified world-space bounds.
    /// Only performs intersection tests against cached LOD0 coordinates for efficiency.
    /// </summary>
    public void CollectNodesWithinBounds(Bounds volume, List<int> results)
    {
        // Converts the query box to a clamped range of layer 0 cells measured from the asset's
        // minimum corner and appends the aggregated index of each walkable layer 0 cell in that
        // range. Results are appended without clearing, so the caller owns the list's contents.
        if (results == null)
        {
            throw new ArgumentNullException(nameof(results));
        }

        if (!BuildGraphIfNeeded())
        {
            return;
        }

        if (navMapAsset == null || navMapAsset.layers == null || navMapAsset.layers.Length == 0)
        {
            return;
        }

        if (layer0AggregatedIndexLookup == null || layer0AggregatedIndexLookup.Count == 0)
        {
            return;
        }

        var layer0 = navMapAsset.layers[0];
        var dims = layer0.dimensions;
        if (dims.x <= 0 || dims.y <= 0 || dims.z <= 0)
        {
            return;
        }

        // The grid is anchored at centre minus half the asset size, and cells are cellSize wide
        // along every axis.
        var cellSize = Mathf.Max(layer0.cellSize, Mathf.Epsilon);
        var half = navMapAsset.size * 0.5f;
        var min = navMapAsset.centre - half;

        var queryMin = volume.min;
        var queryMax = volume.max;

        // Floor gives the first touched cell; ceil minus one gives the last. With the grid minimum
        // at 0, cellSize 2, and a query from x 3 to x 7: minX = floor(1.5) = 1 and maxX =
        // ceil(3.5) - 1 = 3, covering [2, 8). A maximum exactly on a boundary, x 8, gives ceil(4)
        // - 1 = 3, so the cell starting there is excluded.
        int minX = Mathf.FloorToInt((queryMin.x - min.x) / cellSize);
        int minY = Mathf.FloorToInt((queryMin.y - min.y) / cellSize);
        int minZ = Mathf.FloorToInt((queryMin.z - min.z) / cellSize);

        int maxX = Mathf.CeilToInt((queryMax.x - min.x) / cellSize) - 1;
        int maxY = Mathf.CeilToInt((queryMax.y - min.y) / cellSize) - 1;
        int maxZ = Mathf.CeilToInt((queryMax.z - min.z) / cellSize) - 1;

        // Rejects a query lying fully outside the grid before clamping; otherwise clamping would
        // drag it onto the edge cells.
        if (minX > dims.x - 1 || minY > dims.y - 1 || minZ > dims.z - 1 ||
            maxX < 0 || maxY < 0 || maxZ < 0)
        {
            return;
        }

        minX = Mathf.Clamp(minX, 0, dims.x - 1);
        minY = Mathf.Clamp(minY, 0, dims.y - 1);
        minZ = Mathf.Clamp(minZ, 0, dims.z - 1);
        maxX = Mathf.Clamp(maxX, 0, dims.x - 1);
        maxY = Mathf.Clamp(maxY, 0, dims.y - 1);
        maxZ = Mathf.Clamp(maxZ, 0, dims.z - 1);

        // Guards against inverted query boxes, whose minimum exceeds their maximum even after
        // clamping.
        if (minX > maxX || minY > maxY || minZ > maxZ)
        {
            return;
        }

        for (int x = minX; x <= maxX; x++)
        {
            for (int y = minY; y <= maxY; y++)
            {
                for (int z = minZ; z <= maxZ; z++)
                {
                    var coord = new Vector3Int(x, y, z);
                    // Cells with no walkable layer 0 leaf are missing from the lookup and are
                    // skipped silently.
                    if (TryGetAggregatedIndexForLayer0(coord, out var aggregatedIndex))
                    {
                        results.Add(aggregatedIndex);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Assigning the same asset does nothing; a different one only marks state dirty, and the
    /// rebuild happens on the next query.
    /// </summary>
    public NavMapAsset NavMapAsset
    {
        get => navMapAsset;
        set
        {
            if (navMapAsset == value)
            {
                return;
            }

            navMapAsset = value;
            graphDirty = true;
            editorPreviewDirty = true;
        }
    }

    /// <summary>LayerMask describing geometry that should block nav connections.</summary>
    public LayerMask ObstacleLayer
    {
        get => obstacleLayer;
        set
        {
            // The comparison uses the reduced mask, so a new value whose lowest set bit equals the
            // current bit, such as 0b0110 against 0b0010, causes no rebuild.
            var sanitised = SanitizeLayerMask(value.value);
            if (obstacleLayer.value == sanitised)
            {
                return;
            }

            obstacleLayer = sanitised;
            graphDirty = true;
            editorPreviewDirty = true;
        }
    }

    /// <summary>
    /// Returns the additive node GameObjects currently registered with the pathfinder.
    /// </summary>
    public IReadOnlyList<GameObject> AdditiveNodeSpheres => additiveNodeSpheres;

    /// <summary>
    /// Replaces the list of additive node spheres used for connectivity seeding.
    /// </summary>
    /// <param name="spheres">The new additive node GameObjects. Null stores an empty collection.</param>
    public void SetAdditiveNodeSpheres(IEnumerable<GameObject> spheres)
    {
        additiveNodeSpheres = spheres != null ? new List<GameObject>() : new List<GameObject>();

        // Null entries are dropped, and the caller's collection is copied, so later changes to it
        // do not reach the graph until this is called again.
        if (spheres != null)
        {
            foreach (var sphere in spheres)
            {
                if (sphere != null)
                {
                    additiveNodeSpheres.Add(sphere);
                }
            }
        }

        graphDirty = true;
        editorPreviewDirty = true;
    }

    /// <summary>
    /// Copies the records into a fresh array, stores them in the asset and marks the graph dirty;
    /// AppendPersistentAdditiveNodes reads the asset's graph append nodes on the next build.
    /// </summary>
    public void SetPersistentAdditiveNodes(IEnumerable<NavMapAsset.AppendNodeRecord> nodes)
    {
        // Without an asset the call is ignored entirely and nothing is marked dirty.
        if (navMapAsset == null)
        {
            return;
        }

        NavMapAsset.AppendNodeRecord[] records;

        if (nodes == null)
        {
            records = Array.Empty<NavMapAsset.AppendNodeRecord>();
        }
        else if (nodes is NavMapAsset.AppendNodeRecord[] recordArray)
        {
            // Arrays are cloned, so the asset does not share storage with the caller's array.
            records = (NavMapAsset.AppendNodeRecord[])recordArray.Clone();
        }
        else
        {
            var buffer = new List<NavMapAsset.AppendNodeRecord>();
            foreach (var node in nodes)
            {
                buffer.Add(node);
            }

            records = buffer.ToArray();
        }

        navMapAsset.SetPersistentAppendNodes(records);
        graphDirty = true;
        editorPreviewDirty = true;
    }

    #endregion

    #region Unity Lifecycle

    private void Awake()
    {
        BuildGraphIfNeeded();
    }

    /// <summary>
    /// Forces a rebuild on every enable, so changes made while the component was disabled are
    /// picked up.
    /// </summary>
    private void OnEnable()
    {
        graphDirty = true;
        BuildGraphIfNeeded();
    }

    /// <summary>
    /// Inspector edits only flag state here; the graph is rebuilt lazily by the next query.
    /// </summary>
    private void OnValidate()
    {
        SanitizeObstacleLayer();
        graphDirty = true;
        editorPreviewDirty = true;
    }

    public void SetPreviewPoints(Vector3 start, Vector3 end)
    {
        previewStartPoint = start;
        previewEndPoint = end;
        editorPreviewDirty = true;
    }

    #endregion

    #region Pathfinding

    /// <summary>
    /// Passes -1 for both hints, so node resolution skips the hint checks and goes straight to the
    /// layer lookup.
    /// </summary>
    public bool TryFindPath(Vector3 start, Vector3 end, List<Vector3> results, bool includeInputEndpoints = true, int maxAdjacencySteps = -1)
    {
        var startNodeIndex = -1;
        var endNodeIndex = -1;
        return TryFindPath(start, end, results, includeInputEndpoints, ref startNodeIndex, ref endNodeIndex, maxAdjacencySteps);
    }

    /// <summary>
    /// Finds a path between two world positions and returns the result in a new list.
    /// </summary>
    /// <param name="start">The world position at which the path should begin.</param>
    /// <param name="end">The world position indicating the desired destination.</param>
    /// <param name="includeInputEndpoints">
    /// Pass <c>true</c> to insert the supplied start/end positions at the head and tail of the returned path.
    /// Pass <c>false</c> to restrict the path to aggregated node positions only.
    /// </param>
    /// <returns>
    /// A list containing the computed path. If no path can be produced, the list is empty.
    /// </returns>
    public List<Vector3> FindPath(Vector3 start, Vector3 end, bool includeInputEndpoints = true)
    {
        // The success flag is discarded; because results are cleared first, a failed search
        // returns an empty list.
        var path = new List<Vector3>();
        var startNodeIndex = -1;
        var endNodeIndex = -1;
        TryFindPath(start, end, path, includeInputEndpoints, ref startNodeIndex, ref endNodeIndex);
        return path;
    }

    /// <summary>
    /// startNodeIndex and endNodeIndex are hints on entry, used to find the containing node
    /// cheaply, and resolved indices on exit. Both are reset to -1 on any failure.
    /// maxAdjacencySteps of zero or less means no step limit.
    /// </summary>
    public bool TryFindPath(Vector3 start, Vector3 end, List<Vector3> results, bool includeInputEndpoints, ref int startNodeIndex, ref int endNodeIndex, int maxAdjacencySteps = -1)
    {
        if (results == null) throw new ArgumentNullException(nameof(results));

        // Cleared before any check, so results are empty whenever the method returns false.
        results.Clear();

        if (!BuildGraphIfNeeded())
        {
            startNodeIndex = -1;
            endNodeIndex = -1;
            return false;
        }

        var initialStartIndex = startNodeIndex;
        if (!TryLocateNode(start, initialStartIndex, out var resolvedStartIndex))
        {
            startNodeIndex = -1;
            endNodeIndex = -1;
            return false;
        }
        var initialEndIndex = endNodeIndex;
        if (!TryLocateNode(end, initialEndIndex, out var resolvedEndIndex))
        {
            startNodeIndex = -1;
            endNodeIndex = -1;
            return false;
        }

        startNodeIndex = resolvedStartIndex;
        endNodeIndex = resolvedEndIndex;

        var found = TryComputePathInternal(
            start,
            end,
            resolvedStartIndex,
            resolvedEndIndex,
            results,
            includeInputEndpoints,
            maxAdjacencySteps);

        // Only a successful search replaces the stored last path.
        if (found)
        {
            lastComputedPath.Clear();
            lastComputedPath.AddRange(results);
        }

        return found;
    }

    /// <summary>
    /// Resolves the node index that contains the supplied world position, preferring the provided hint.
    /// </summary>
    public bool TryLocateNode(Vector3 position, int previousIndex, out int nodeIndex)
    {
        nodeIndex = -1;

        if (!BuildGraphIfNeeded())
        {
            return false;
        }

        if (nodes == null || nodes.Length == 0)
        {
            return false;
        }

        // IsPositionWithinNode rejects negative and out-of-range indices, so a -1 hint falls
        // through at once.
        if (IsPositionWithinNode(previousIndex, position))
        {
            nodeIndex = previousIndex;
            return true;
        }

        if (previousIndex >= 0 && previousIndex < adjacency.Length)
        {
            var neighbours = adjacency[previousIndex];
            if (neighbours != null)
            {
                for (int i = 0; i < neighbours.Count; i++)
                {
                    int candidate = neighbours[i];
                    if (IsPositionWithinNode(candidate, position))
                    {
                        nodeIndex = candidate;
                        return true;
                    }
                }
            }
        }

        if (TryResolveNodeFromLayerLookup(position, out var resolvedIndex))
        {
            nodeIndex = resolvedIndex;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Checks the layer 0 cell under the position, then scans the coarse-layer leaves linearly,
    /// then the additive nodes, returning the first node whose bounds or radius contain the
    /// position.
    /// </summary>
    private bool TryResolveNodeFromLayerLookup(Vector3 position, out int nodeIndex)
    {
        nodeIndex = -1;

        // The coordinate is clamped into the grid, so a position outside it maps to an edge cell;
        // the bounds test that follows still rejects it unless it lies inside that cell's expanded
        // box.
        if (TryGetLayer0GridCoordinate(position, out var coordinate, out _))
        {
            if (TryGetAggregatedIndexForLayer0(coordinate, out var candidate) &&
                IsAggregatedNodeWalkable(candidate) &&
                IsPositionWithinNode(candidate, position))
            {
                nodeIndex = candidate;
                return true;
            }
        }

        // A coarse-layer leaf has no layer 0 node beneath it: the position may lie in one of those.
        for (int layerIndex = 1; layerIndex < layerCaches.Length; layerIndex++)
        {
            // AggregatedIndices holds -1 for non-leaf and unwalkable cells, and
            // IsPositionWithinNode rejects those by its range check, so only coarse leaves can
            // match here.
            foreach (int candidate in layerCaches[layerIndex].AggregatedIndices)
            {
                if (IsPositionWithinNode(candidate, position))
                {
                    nodeIndex = candidate;
                    return true;
                }
            }
        }

        // Additive nodes come last, so a position inside a grid cell resolves to that cell even
        // when it is also within a sphere's radius.
        if (additiveNodes.Count > 0)
        {
            for (int i = 0; i < additiveNodes.Count; i++)
            {
                int candidate = additiveNodes[i].NodeIndex;
                if (!IsAggregatedNodeWalkable(candidate))
                {
                    continue;
                }

                if (!IsPositionWithinNode(candidate, position))
                {
                    continue;
                }

                nodeIndex = candidate;
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Tests, in order: index range, walkability, the cached box, the additive radius and a
    /// 0.1-unit proximity fallback. Additive boxes are cubes whose side is the diameter, so for
    /// radius 3 at the origin the point (2.5, 2.5, 0) is accepted by the box test even though its
    /// distance is about 3.54.
    /// </summary>
    private bool IsPositionWithinNode(int index, Vector3 position)
    {
        if (index < 0 || index >= nodes.Length)
        {
            return false;
        }

        // A null walkable array skips this check; an array shorter than the index counts as not
        // walkable.
        if (walkable != null && (index >= walkable.Length || !walkable[index]))
        {
            return false;
        }

        if (nodeBounds == null || nodeBounds.Length <= index)
        {
            return false;
        }

        var bounds = nodeBounds[index];
        if (bounds.size.sqrMagnitude > 0f && bounds.Contains(position))
        {
            return true;
        }

        if (additiveNodeRadii.TryGetValue(index, out var radius) && radius > 0f)
        {
            var radiusSqr = radius * radius;
            return Vector3.SqrMagnitude(nodes[index].position - position) <= radiusSqr;
        }

        // Fall back to tight tolerance proximity when no explicit bounds were registered (additive nodes without radius).
        var tolerance = ContactTolerance;
        return Vector3.SqrMagnitude(nodes[index].position - position) <= tolerance * tolerance;
    }

    /// <summary>
    /// Unlike IsPositionWithinNode, a null walkable array makes every in-range node count as
    /// walkable here.
    /// </summary>
    private bool IsAggregatedNodeWalkable(int index)
    {
        if (index < 0 || nodes == null || index >= nodes.Length)
        {
            return false;
        }

        if (walkable == null)
        {
            return true;
        }

        return index < walkable.Length && walkable[index];
    }

    /// <summary>
    /// A* over the aggregated graph. Edge cost is the Euclidean distance between node positions,
    /// and the heuristic is the straight-line distance to the goal node, which no route can beat,
    /// so the first time the goal is dequeued its route is a shortest one. With a step limit, the
    /// search can stop early and return a partial route.
    /// </summary>
    private bool TryComputePathInternal(
        Vector3 start,
        Vector3 end,
        int startIndex,
        int endIndex,
        List<Vector3> buffer,
        bool includeInputEndpoints,
        int maxAdjacencySteps)
    {
        // Start and end lie in the same node: no search runs, and the result is that node's
        // position with the inputs around it when they differ from it by more than 0.01.
        if (startIndex == endIndex)
        {
            var position = nodes[startIndex].position;
            if (includeInputEndpoints)
            {
                if (Vector3.SqrMagnitude(start - position) > EndpointThresholdSqr)
                {
                    buffer.Add(start);
                }

                buffer.Add(position);

                if (Vector3.SqrMagnitude(end - position) > EndpointThresholdSqr)
                {
                    buffer.Add(end);
                }
            }
            else
            {
                buffer.Add(position);
            }

            return true;
        }

        // Without force this reallocates only when the node count changed, and it rebinds the heap
        // to fScore in either case.
        EnsureScoreBuffers();
        var limitSteps = maxAdjacencySteps > 0;
        if (limitSteps)
        {
            // Unvisited nodes get int.MaxValue steps; the start has taken none.
            Array.Fill(pathStepCounts, int.MaxValue);
            pathStepCounts[startIndex] = 0;
        }

        var startPosition = nodes[startIndex].position;
        var goalPosition = nodes[endIndex].position;

        openSetHeap.Clear();
        if (openSetQueued.Length != 0)
        {
            Array.Fill(openSetQueued, false);
        }
        cameFrom.Clear();
        // Every search resets all scores, so its setup cost grows with the node count whatever the
        // route length.
        Array.Fill(gScore, float.PositiveInfinity);
        Array.Fill(fScore, float.PositiveInfinity);

        gScore[startIndex] = 0f;
        fScore[startIndex] = HeuristicCost(in startPosition, in goalPosition);
        openSetHeap.Enqueue(startIndex);
        openSetQueued[startIndex] = true;

        while (openSetHeap.Count > 0)
        {
            int current = openSetHeap.Dequeue();
            openSetQueued[current] = false;

            var currentSteps = limitSteps ? pathStepCounts[current] : 0;
            // Stops at the first dequeued node whose step count reached the limit and returns the
            // route to it with reachedDestination false, so the end point is not appended. With a
            // limit of 2, a node two edges from the start ends the search. Because this test comes
            // before the goal test, a goal dequeued at exactly the limit is also emitted as a
            // partial route.
            if (limitSteps && currentSteps >= maxAdjacencySteps)
            {
                ReconstructNodePath(current, startIndex, nodePathBuffer);
                EmitNodePath(nodePathBuffer, start, end, includeInputEndpoints, reachedDestination: false, buffer);
                return buffer.Count > 0;
            }

            if (current == endIndex)
            {
                ReconstructNodePath(current, startIndex, nodePathBuffer);
                EmitNodePath(nodePathBuffer, start, end, includeInputEndpoints, reachedDestination: true, buffer);
                return buffer.Count > 0;
            }

            var neighbours = adjacency[current];
            if (neighbours == null)
            {
                continue;
            }

            var currentPosition = nodes[current].position;

            for (int i = 0; i < neighbours.Count; i++)
            {
                int neighbour = neighbours[i];
                var neighbourPosition = nodes[neighbour].position;

                // Cost of reaching the neighbour through current; it is compared against the
                // neighbour's best known cost below.
                var tentativeGScore = gScore[current] + Vector3.Distance(currentPosition, neighbourPosition);
                var nextSteps = limitSteps ? currentSteps + 1 : 0;

                // Edges that would exceed the limit are not relaxed, so no node is ever given a
                // step count above the limit.
                if (limitSteps && nextSteps > maxAdjacencySteps)
                {
                    continue;
                }

                // Only strictly cheaper routes replace a recorded one; on a tie the first route
                // found is kept.
                if (tentativeGScore < gScore[neighbour])
                {
                    cameFrom[neighbour] = current;
                    gScore[neighbour] = tentativeGScore;
                    fScore[neighbour] = tentativeGScore + HeuristicCost(in neighbourPosition, in goalPosition);

                    if (limitSteps)
                    {
                        pathStepCounts[neighbour] = nextSteps;
                    }

                    // A node already dequeued has openSetQueued false, so a cheaper route found
                    // later queues it again.
                    if (!openSetQueued[neighbour])
                    {
                        openSetHeap.Enqueue(neighbour);
                        openSetQueued[neighbour] = true;
                    }
                    else
                    {
                        // fScore was lowered in place in the array the heap reads, so sifting the
                        // node up restores the heap order.
                        openSetHeap.DecreasePriority(neighbour);
                    }
                }
            }
        }

        // The heap emptied without reaching the goal or the step limit, so no route exists and
        // results stay empty.
        return false;
    }

    /// <summary>
    /// Copies a reconstructed route into buffer. With endpoints, start is prepended when it is more
    /// than 0.01 from the first node, and end is appended only when the destination was reached and
    /// it is more than 0.01 from the last node. Without endpoints the start node is dropped when
    /// the route has two or more nodes: [A, B, C] yields [B, C], while [A] stays [A].
    /// </summary>
    private void EmitNodePath(List<Vector3> nodePath, Vector3 start, Vector3 end, bool includeInputEndpoints, bool reachedDestination, List<Vector3> buffer)
    {
        if (nodePath == null || nodePath.Count == 0)
        {
            return;
        }

        if (includeInputEndpoints)
        {
            if (Vector3.SqrMagnitude(start - nodePath[0]) > EndpointThresholdSqr)
            {
                buffer.Add(start);
            }

            buffer.AddRange(nodePath);

            if (reachedDestination && Vector3.SqrMagnitude(end - nodePath[nodePath.Count - 1]) > EndpointThresholdSqr)
            {
                buffer.Add(end);
            }
        }
        else
        {
            var offset = nodePath.Count > 1 ? 1 : 0;
            for (int i = offset; i < nodePath.Count; i++)
            {
                buffer.Add(nodePath[i]);
            }
        }
    }

    /// <summary>
    /// Follows cameFrom back from current to the start node and reverses the list, yielding
    /// positions from start to current. A missing predecessor ends the walk early.
    /// </summary>
    private void ReconstructNodePath(int current, int startIndex, List<Vector3> buffer)
    {
        buffer.Clear();
        buffer.Add(nodes[current].position);

        while (current != startIndex && cameFrom.TryGetValue(current, out var previous))
        {
            current = previous;
            buffer.Add(nodes[current].position);
        }

        buffer.Reverse();
    }

    private static float HeuristicCost(in Vector3 a, in Vector3 b) => Vector3.Distance(a, b);

    /// <summary>
    /// Searches cube shells of growing Chebyshev radius around the clamped layer 0 cell, stops at
    /// the first shell holding a walkable layer 0 node and keeps the nearest one in that shell. It
    /// then lets additive nodes beat that choice, and scans every node only when neither search
    /// found a candidate. The shell winner is the nearest within its shell, not necessarily the
    /// nearest in the grid.
    /// </summary>
    private int FindClosestWalkableNode(Vector3 position)
    {
        if (nodes == null || nodes.Length == 0)
        {
            return -1;
        }

        var bestSqr = float.PositiveInfinity;
        int bestIndex = -1;

        if (TryGetLayer0GridCoordinate(position, out var coordinate, out var dims))
        {
            // The largest distance from the cell to a grid face, so the last shell reaches the
            // farthest corner. For coordinate (2, 2, 2) in a 5x5x5 grid this is 2.
            var maxRadius = Mathf.Max(
                Mathf.Max(coordinate.x, dims.x - 1 - coordinate.x),
                Mathf.Max(coordinate.y, dims.y - 1 - coordinate.y),
                Mathf.Max(coordinate.z, dims.z - 1 - coordinate.z));

            for (int radius = 0; radius <= maxRadius; radius++)
            {
                bool foundCandidate = false;

                int minX = Mathf.Max(0, coordinate.x - radius);
                int maxX = Mathf.Min(dims.x - 1, coordinate.x + radius);
                int minY = Mathf.Max(0, coordinate.y - radius);
                int maxY = Mathf.Min(dims.y - 1, coordinate.y + radius);
                int minZ = Mathf.Max(0, coordinate.z - radius);
                int maxZ = Mathf.Min(dims.z - 1, coordinate.z + radius);

                for (int x = minX; x <= maxX; x++)
                {
                    for (int y = minY; y <= maxY; y++)
                    {
                        for (int z = minZ; z <= maxZ; z++)
                        {
                            // The loop walks the whole clamped cube but keeps only cells on its
                            // surface; at radius 1 around an interior cell, 26 of the 27 cells
                            // pass.
                            int ring = Mathf.Max(Mathf.Abs(x - coordinate.x), Mathf.Max(Mathf.Abs(y - coordinate.y), Mathf.Abs(z - coordinate.z)));
                            if (ring != radius)
                            {
                                continue;
                            }

                            var candidateCoord = new Vector3Int(x, y, z);
                            if (!TryGetAggregatedIndexForLayer0(candidateCoord, out var candidateIndex))
                            {
                                continue;
                            }

                            if (candidateIndex < 0 || candidateIndex >= nodes.Length)
                            {
                                continue;
                            }

                            if (candidateIndex >= walkable.Length || !walkable[candidateIndex])
                            {
                                continue;
                            }

                            float sqrDistance = Vector3.SqrMagnitude(nodes[candidateIndex].position - position);
                            if (sqrDistance < bestSqr)
                            {
                                bestSqr = sqrDistance;
                                bestIndex = candidateIndex;
                            }

                            foundCandidate = true;
                        }
                    }
                }

                if (foundCandidate)
                {
                    break;
                }
            }
        }

        // Additive nodes are compared even when a grid candidate was found, and one of them wins
        // when strictly closer.
        if (additiveNodes.Count > 0)
        {
            for (int i = 0; i < additiveNodes.Count; i++)
            {
                int candidateIndex = additiveNodes[i].NodeIndex;
                if (candidateIndex < 0 || candidateIndex >= nodes.Length)
                {
                    continue;
                }

                if (candidateIndex >= walkable.Length || !walkable[candidateIndex])
                {
                    continue;
                }

                float sqrDistance = Vector3.SqrMagnitude(nodes[candidateIndex].position - position);
                if (sqrDistance >= bestSqr)
                {
                    continue;
                }

                bestSqr = sqrDistance;
                bestIndex = candidateIndex;
            }
        }

        if (bestIndex >= 0)
        {
            return bestIndex;
        }

        // Last resort: a linear scan over all nodes, which reaches coarse leaves that the layer 0
        // lookup cannot.
        var fallbackSqr = float.PositiveInfinity;
        var fallbackIndex = -1;

        for (int i = 0; i < nodes.Length; i++)
        {
            if (i >= walkable.Length || !walkable[i])
            {
                continue;
            }

            float sqrDistance = Vector3.SqrMagnitude(nodes[i].position - position);
            if (sqrDistance >= fallbackSqr)
            {
                continue;
            }

            fallbackSqr = sqrDistance;
            fallbackIndex = i;
        }

        return fallbackIndex;
    }

    #endregion

    #region Graph Construction

    /// <summary>
    /// Turns a world position into a layer 0 cell measured from centre minus half the size and
    /// clamps it into the grid. With centre 0, size 10, cellSize 2, position (-4.5, 0.2, 4.9)
    /// becomes relative (0.5, 5.2, 9.9) and cell (0, 2, 4). Fails without layers or with a
    /// non-positive dimension.
    /// </summary>
    private bool TryGetLayer0GridCoordinate(Vector3 position, out Vector3Int coordinate, out Vector3Int dimensions)
    {
        coordinate = Vector3Int.zero;
        dimensions = Vector3Int.zero;

        if (navMapAsset == null || navMapAsset.layers == null || navMapAsset.layers.Length == 0)
        {
            return false;
        }

        var layer0 = navMapAsset.layers[0];
        dimensions = layer0.dimensions;
        if (dimensions.x <= 0 || dimensions.y <= 0 || dimensions.z <= 0)
        {
            return false;
        }

        // Clamping the cell size to Mathf.Epsilon keeps the divisions below finite.
        var cellSize = Mathf.Max(layer0.cellSize, Mathf.Epsilon);
        var half = navMapAsset.size * 0.5f;
        var min = navMapAsset.centre - half;
        var relative = position - min;

        int x = Mathf.FloorToInt(relative.x / cellSize);
        int y = Mathf.FloorToInt(relative.y / cellSize);
        int z = Mathf.FloorToInt(relative.z / cellSize);

        x = Mathf.Clamp(x, 0, dimensions.x - 1);
        y = Mathf.Clamp(y, 0, dimensions.y - 1);
        z = Mathf.Clamp(z, 0, dimensions.z - 1);

        coordinate = new Vector3Int(x, y, z);
        return true;
    }

    /// <summary>
    /// A stored negative index is treated as absent.
    /// </summary>
    private bool TryGetAggregatedIndexForLayer0(Vector3Int coordinate, out int aggregatedIndex)
    {
        aggregatedIndex = -1;

        if (layer0AggregatedIndexLookup == null || layer0AggregatedIndexLookup.Count == 0)
        {
            return false;
        }

        if (!layer0AggregatedIndexLookup.TryGetValue(coordinate, out aggregatedIndex))
        {
            return false;
        }

        return aggregatedIndex >= 0;
    }
    /// <summary>
    /// Rebuilds the whole graph when dirty and reports whether it is usable. The order of steps
    /// matters: leaf aggregation must finish before additive nodes are appended, since
    /// baseNodeCount separates grid nodes from additive ones. Links must be mutual before obstacle
    /// filtering, which removes each blocked pair from both sides. Bounds and persistence read the
    /// final adjacency.
    /// </summary>
    private bool BuildGraphIfNeeded()
    {
        if (!graphDirty)
        {
            return graphValid;
        }

        // The flag is cleared before building, so a build that fails is not retried until
        // something marks the graph dirty again.
        graphDirty = false;
        graphValid = false;
        // Additive records and the layer 0 lookup are repopulated from scratch by the build below.
        additiveNodes.Clear();
        additiveNodeRadii.Clear();
        layer0AggregatedIndexLookup.Clear();

        // No layers: every array is emptied and the score buffers shrink to match, so later
        // searches see zero nodes.
        if (navMapAsset == null || navMapAsset.layers == null || navMapAsset.layers.Length == 0)
        {
            nodes = Array.Empty<NavNode>();
            walkable = Array.Empty<bool>();
            adjacency = Array.Empty<List<int>>();
            nodeBounds = Array.Empty<Bounds>();
            layerCaches = Array.Empty<LayerCache>();
            parentInfos = Array.Empty<ParentInfo[]>();
            aggregatedNodeLocations = Array.Empty<NodeLocation>();
            layer0AggregatedIndexLookup.Clear();
            EnsureScoreBuffers(force: true);
            return false;
        }

        var layers = navMapAsset.layers;
        var layerCount = layers.Length;
        layerCaches = new LayerCache[layerCount];
        parentInfos = new ParentInfo[layerCount][];

        // For each layer, indexes nodes by grid coordinate; if two nodes share a coordinate, the
        // later index wins. Aggregated indices start at -1 and parents at Invalid.
        for (int layerIndex = 0; layerIndex < layerCount; layerIndex++)
        {
            var layer = layers[layerIndex];
            var layerNodes = layer.nodes ?? Array.Empty<NavNode>();
            var cache = new LayerCache
            {
                Nodes = layerNodes,
                CoordinateLookup = new Dictionary<Vector3Int, int>(layerNodes.Length),
                AggregatedIndices = new int[layerNodes.Length]
            };

            for (int i = 0; i < layerNodes.Length; i++)
            {
                cache.CoordinateLookup[layerNodes[i].gridCoord] = i;
                cache.AggregatedIndices[i] = -1;
            }

            layerCaches[layerIndex] = cache;
            var parents = new ParentInfo[layerNodes.Length];
            for (int i = 0; i < parents.Length; i++)
            {
                parents[i] = ParentInfo.Invalid;
            }

            parentInfos[layerIndex] = parents;
        }

        // A node i in layer L owns the children [childStartIndex, childStartIndex + childCount) in
        // layer L - 1. Child indices past the end of that layer are ignored, and a child claimed
        // by two parents keeps the last claimant.
        for (int layerIndex = 1; layerIndex < layerCount; layerIndex++)
        {
            var parentCache = layerCaches[layerIndex];
            var childParents = parentInfos[layerIndex - 1];
            for (int i = 0; i < parentCache.Nodes.Length; i++)
            {
                var node = parentCache.Nodes[i];
                if (!node.hasChildren || node.childCount <= 0 || node.childStartIndex < 0)
                {
                    continue;
                }

                var endIndex = node.childStartIndex + node.childCount;
                for (int child = node.childStartIndex; child < endIndex && child < childParents.Length; child++)
                {
                    childParents[child] = new ParentInfo(layerIndex, i);
                }
            }
        }

        var aggregatedNodes = new List<NavNode>();
        var nodeLocations = new List<NodeLocation>();

        for (int layerIndex = 0; layerIndex < layerCount; layerIndex++)
        {
            var cache = layerCaches[layerIndex];

            for (int nodeIndex = 0; nodeIndex < cache.Nodes.Length; nodeIndex++)
            {
                var node = cache.Nodes[nodeIndex];
                // Walkability is tested before the leaf test, so an unwalkable parent is skipped
                // while its children are still judged on their own.
                if (!IsNodeWalkable(node))
                {
                    continue;
                }

                // Every layer 0 node counts as a leaf. A coarser node is a leaf when it lacks the
                // children flag or has a child count of zero or less.
                bool isLeaf = !(layerIndex != 0 && node.hasChildren) || !(node.childCount > 0);
                if (!isLeaf)
                {
                    continue;
                }

                // Aggregated indices are handed out layer by layer in node order.
                cache.AggregatedIndices[nodeIndex] = aggregatedNodes.Count;
                aggregatedNodes.Add(node);
                nodeLocations.Add(new NodeLocation(layerIndex, nodeIndex));

                if (layerIndex == 0)
                {
                    layer0AggregatedIndexLookup[node.gridCoord] = cache.AggregatedIndices[nodeIndex];
                }
            }
        }

        // Indices below this count are grid cells; ConnectAdditiveNodes and SetGraphNodes depend
        // on additive nodes coming after them.
        var baseNodeCount = aggregatedNodes.Count;
        AppendPersistentAdditiveNodes(aggregatedNodes, nodeLocations);
        AppendRuntimeAdditiveNodes(aggregatedNodes, nodeLocations);

        // Also reached when the layers hold no walkable leaves and no additive nodes exist.
        if (aggregatedNodes.Count == 0)
        {
            nodes = Array.Empty<NavNode>();
            walkable = Array.Empty<bool>();
            adjacency = Array.Empty<List<int>>();
            nodeBounds = Array.Empty<Bounds>();
            aggregatedNodeLocations = Array.Empty<NodeLocation>();
            layer0AggregatedIndexLookup.Clear();
            EnsureScoreBuffers(force: true);
            return false;
        }

        nodes = aggregatedNodes.ToArray();
        aggregatedNodeLocations = nodeLocations.ToArray();
        var nodeCount = nodes.Length;
        walkable = new bool[nodeCount];
        for (int i = 0; i < nodeCount; i++)
        {
            walkable[i] = true;
        }

        adjacency = new List<int>[nodeCount];
        for (int i = 0; i < nodeCount; i++)
        {
            // Six covers one neighbour per face; touching several finer cells across one face can
            // add more.
            adjacency[i] = new List<int>(capacity: 6);
        }

        BuildConnectivity(nodeLocations);
        ConnectAdditiveNodes(baseNodeCount);
        EnsureMutualConnections();
        FilterConnectionsThroughObstacles();
        CacheNodeBounds();
        PersistGraphData(baseNodeCount);
        EnsureScoreBuffers(force: true);
        graphValid = true;

        return true;
    }

    private static bool IsNodeWalkable(NavNode node)
    {
        return node.status == (byte)NodeStatus.Walkable ||
               node.status == (byte)NodeStatus.Mixed;
    }

    /// <summary>
    /// For each grid-derived node, builds its cell box from its own layer's cell size and, for each
    /// of the six faces, collects the walkable leaves touching that face into a set, which then
    /// replaces the node's list. Additive nodes have layer -1, so their lists are left empty here.
    /// </summary>
    private void BuildConnectivity(IReadOnlyList<NodeLocation> nodeLocations)
    {
        if (nodeLocations == null || nodeLocations.Count == 0)
        {
            return;
        }

        var neighbourSet = new HashSet<int>();

        for (int aggregatedIndex = 0; aggregatedIndex < nodeLocations.Count; aggregatedIndex++)
        {
            neighbourSet.Clear();

            var location = nodeLocations[aggregatedIndex];
            if (location.LayerIndex < 0 || location.LayerIndex >= layerCaches.Length)
            {
                adjacency[aggregatedIndex].Clear();
                continue;
            }

            var cache = layerCaches[location.LayerIndex];
            var node = cache.Nodes[location.NodeIndex];

            float cellSize = navMapAsset.layers[location.LayerIndex].cellSize;
            var half = new Vector3(cellSize * 0.5f, cellSize * 0.5f, cellSize * 0.5f);
            var nodeMin = node.position - half;
            var nodeMax = node.position + half;

            for (int offsetIndex = 0; offsetIndex < NeighborOffsets.Length; offsetIndex++)
            {
                var direction = NeighborOffsets[offsetIndex];
                var axis = AxisFromDirection(direction);
                GetPerpendicularAxes(axis, out var axisA, out var axisB);
                // For direction (-1, 0, 0): axis 0, perpendicular axes 1 and 2, sign -1, and the
                // contact plane is the cell's minimum x.
                int directionSign = direction[axis] >= 0 ? 1 : -1;

                float plane = directionSign > 0 ? nodeMax[axis] : nodeMin[axis];
                float minA = nodeMin[axisA];
                float maxA = nodeMax[axisA];
                float minB = nodeMin[axisB];
                float maxB = nodeMax[axisB];

                CollectNeighboursForDirection(location.LayerIndex, location.NodeIndex, direction, axis, axisA, axisB, directionSign, plane, minA, maxA, minB, maxB, neighbourSet);
            }

            adjacency[aggregatedIndex].Clear();
            // The set removes duplicates that arise when the same leaf is reached through more
            // than one route.
            adjacency[aggregatedIndex].AddRange(neighbourSet);
        }
    }

    /// <summary>
    /// Caches a box per node; if the location array does not match the node count, every node gets
    /// a 0.2 cube at its position.
    /// </summary>
    private void CacheNodeBounds()
    {
        if (nodes == null || nodes.Length == 0)
        {
            nodeBounds = Array.Empty<Bounds>();
            return;
        }

        // Initialise to default bounds in case aggregated node locations are unavailable.
        if (aggregatedNodeLocations == null || aggregatedNodeLocations.Length != nodes.Length)
        {
            nodeBounds = new Bounds[nodes.Length];
            for (int i = 0; i < nodes.Length; i++)
            {
                nodeBounds[i] = new Bounds(nodes[i].position, Vector3.one * 0.2f);
            }
            return;
        }

        var computedBounds = new Bounds[nodes.Length];
        for (int i = 0; i < nodes.Length; i++)
        {
            computedBounds[i] = BuildBoundsForNode(i);
        }

        nodeBounds = computedBounds;
    }

    /// <summary>
    /// A grid node gets its cell cube grown by max(0.2, 1% of the cell size), the growth being
    /// added to the full size. A 4-unit cell becomes 4.2 across. An additive node gets a cube whose
    /// side is its diameter, at least 0.2; anything else gets a 0.2 cube.
    /// </summary>
    private Bounds BuildBoundsForNode(int nodeIndex)
    {
        if (nodes == null || nodeIndex < 0 || nodeIndex >= nodes.Length)
        {
            return new Bounds(Vector3.zero, Vector3.zero);
        }

        if (aggregatedNodeLocations != null && nodeIndex < aggregatedNodeLocations.Length)
        {
            var location = aggregatedNodeLocations[nodeIndex];
            if (TryGetNodeBounds(location, out var min, out var max, out var cellSize))
            {
                var center = (min + max) * 0.5f;
                var size = max - min;
                var bounds = new Bounds(center, size);
                var expansion = Mathf.Max(0.2f, cellSize * 0.01f);
                bounds.Expand(expansion);
                return bounds;
            }
        }

        if (additiveNodeRadii.TryGetValue(nodeIndex, out var radius))
        {
            var clampedRadius = Mathf.Max(radius, 0f);
            var diameter = Mathf.Max(clampedRadius * 2f, 0.2f);
            return new Bounds(nodes[nodeIndex].position, Vector3.one * diameter);
        }

        return new Bounds(nodes[nodeIndex].position, Vector3.one * 0.2f);
    }

    /// <summary>
    /// Turns each persistent record of the asset's graph into a walkable childless node with id -1
    /// and location (-1, -1); a negative radius is stored as 0.
    /// </summary>
    private void AppendPersistentAdditiveNodes(List<NavNode> aggregatedNodes, List<NodeLocation> nodeLocations)
    {
        if (navMapAsset == null)
        {
            return;
        }

        var graph = navMapAsset.Graph;
        if (graph == null)
        {
            return;
        }

        var records = graph.appendNodes;
        if (records == null || records.Length == 0)
        {
            return;
        }

        for (int i = 0; i < records.Length; i++)
        {
            var record = records[i];
            var node = new NavNode
            {
                id = -1,
                position = record.position,
                gridCoord = Vector3Int.zero,
                status = (byte)NodeStatus.Walkable,
                hasChildren = false,
                childStartIndex = -1,
                childCount = 0
            };

            aggregatedNodes.Add(node);
            nodeLocations.Add(new NodeLocation(-1, -1));
            int nodeIndex = aggregatedNodes.Count - 1;

            float radius = Mathf.Max(0f, record.radius);
            additiveNodes.Add(new AdditiveNodeData
            {
                Radius = radius,
                NodeIndex = nodeIndex,
                IsPersistent = true
            });
            additiveNodeRadii[nodeIndex] = radius;
        }
    }

    /// <summary>
    /// Positions are read from the transforms at build time, so moving a sphere later has no effect
    /// until something marks the graph dirty again.
    /// </summary>
    private void AppendRuntimeAdditiveNodes(List<NavNode> aggregatedNodes, List<NodeLocation> nodeLocations)
    {
        if (additiveNodeSpheres == null || additiveNodeSpheres.Count == 0)
        {
            return;
        }

        for (int i = 0; i < additiveNodeSpheres.Count; i++)
        {
            var sphere = additiveNodeSpheres[i];
            if (sphere == null)
            {
                continue;
            }

            float radius = Mathf.Max(0f, GetSphereRadius(sphere));
            var node = new NavNode
            {
                id = -1,
                position = sphere.transform.position,
                gridCoord = Vector3Int.zero,
                status = (byte)NodeStatus.Walkable,
                hasChildren = false,
                childStartIndex = -1,
                childCount = 0
            };

            aggregatedNodes.Add(node);
            nodeLocations.Add(new NodeLocation(-1, -1));
            int nodeIndex = aggregatedNodes.Count - 1;

            additiveNodes.Add(new AdditiveNodeData
            {
                Radius = radius,
                NodeIndex = nodeIndex,
                IsPersistent = false
            });
            additiveNodeRadii[nodeIndex] = radius;
        }
    }

    /// <summary>
    /// Links additive nodes in three passes. First, each one links to every grid node within its
    /// radius, or to its nearest grid node when its radius is 0 or nothing lies within it. Example:
    /// radius 5 with grid nodes at distances 3, 4 and 7 links to the first two. Second, additive
    /// pairs link when closer than their combined radii. Third, an additive node still isolated
    /// links to its nearest additive node.
    /// </summary>
    private void ConnectAdditiveNodes(int baseNodeCount)
    {
        if (additiveNodes.Count == 0 || adjacency == null || nodes == null)
        {
            return;
        }

        int totalNodeCount = nodes.Length;
        baseNodeCount = Mathf.Clamp(baseNodeCount, 0, totalNodeCount);

        for (int i = 0; i < additiveNodes.Count; i++)
        {
            var record = additiveNodes[i];
            int nodeIndex = record.NodeIndex;
            if (nodeIndex < 0 || nodeIndex >= totalNodeCount)
            {
                continue;
            }

            var neighbours = adjacency[nodeIndex];
            if (neighbours == null)
            {
                neighbours = adjacency[nodeIndex] = new List<int>();
            }
            else
            {
                // Emptied so this pass starts each additive node from a clean list.
                neighbours.Clear();
            }

            var position = nodes[nodeIndex].position;
            var radius = Mathf.Max(0f, record.Radius);
            int nearestIndex = -1;
            float nearestDistance = float.PositiveInfinity;

            for (int candidate = 0; candidate < baseNodeCount; candidate++)
            {
                if (candidate == nodeIndex)
                {
                    continue;
                }

                // Every walkable entry is true after a build, so no candidate is skipped by this
                // test.
                if (!walkable[candidate])
                {
                    continue;
                }

                var candidatePosition = nodes[candidate].position;
                float distance = Vector3.Distance(position, candidatePosition);

                if (distance < nearestDistance)
                {
                    nearestDistance = distance;
                    nearestIndex = candidate;
                }

                if (radius > 0f && distance <= radius)
                {
                    AddConnection(nodeIndex, candidate);
                }
            }

            // neighbours is the same list AddConnection appended to, so its count reflects the
            // links just added.
            if ((radius <= 0f || neighbours.Count == 0) && nearestIndex >= 0)
            {
                AddConnection(nodeIndex, nearestIndex);
            }
        }

        for (int i = 0; i < additiveNodes.Count; i++)
        {
            var recordA = additiveNodes[i];
            int indexA = recordA.NodeIndex;
            if (indexA < 0 || indexA >= totalNodeCount)
            {
                continue;
            }

            var positionA = nodes[indexA].position;
            var radiusA = Mathf.Max(0f, recordA.Radius);

            for (int j = i + 1; j < additiveNodes.Count; j++)
            {
                var recordB = additiveNodes[j];
                int indexB = recordB.NodeIndex;
                if (indexB < 0 || indexB >= totalNodeCount)
                {
                    continue;
                }

                var positionB = nodes[indexB].position;
                var radiusB = Mathf.Max(0f, recordB.Radius);
                var distance = Vector3.Distance(positionA, positionB);
                var combinedRadius = radiusA + radiusB;

                bool connect = false;

                // Two zero-radius nodes link only when the graph has no grid nodes at all;
                // otherwise each already reaches its nearest grid node.
                if (radiusA > 0f || radiusB > 0f)
                {
                    connect = distance <= combinedRadius;
                }
                else if (baseNodeCount == 0)
                {
                    connect = true;
                }

                if (connect)
                {
                    AddConnection(indexA, indexB);
                }
            }
        }

        // With any grid node present, pass one gives every additive node at least its nearest grid
        // node, so this pass matters only for graphs made of additive nodes alone.
        if (additiveNodes.Count > 1)
        {
            for (int i = 0; i < additiveNodes.Count; i++)
            {
                int nodeIndex = additiveNodes[i].NodeIndex;
                if (nodeIndex < 0 || nodeIndex >= totalNodeCount)
                {
                    continue;
                }

                var neighbours = adjacency[nodeIndex];
                if (neighbours == null || neighbours.Count > 0)
                {
                    continue;
                }

                int fallback = FindNearestAdditiveNeighbour(nodeIndex);
                if (fallback >= 0)
                {
                    AddConnection(nodeIndex, fallback);
                }
            }
        }
    }

    /// <summary>
    /// Writes a copy of the nodes, their locations, each undirected edge once and the persistent
    /// append records into the asset. Sphere nodes are included in the nodes and edges but not in
    /// the append records.
    /// </summary>
    private void PersistGraphData(int baseNodeCount)
    {
        if (navMapAsset == null)
        {
            return;
        }

        var nodeData = nodes != null ? (NavNode[])nodes.Clone() : Array.Empty<NavNode>();
        var locations = BuildGraphNodeLocations();
        var connections = BuildGraphConnections();
        var persistentAppend = BuildPersistentAppendNodes();

        navMapAsset.SetGraphNodes(nodeData, locations, baseNodeCount);
        navMapAsset.SetGraphConnections(connections);
        navMapAsset.SetPersistentAppendNodes(persistentAppend);
    }

    private NavMapAsset.GraphNodeLocation[] BuildGraphNodeLocations()
    {
        if (aggregatedNodeLocations == null || aggregatedNodeLocations.Length == 0)
        {
            return Array.Empty<NavMapAsset.GraphNodeLocation>();
        }

        var locations = new NavMapAsset.GraphNodeLocation[aggregatedNodeLocations.Length];
        for (int i = 0; i < aggregatedNodeLocations.Length; i++)
        {
            locations[i] = new NavMapAsset.GraphNodeLocation
            {
                layerIndex = aggregatedNodeLocations[i].LayerIndex,
                nodeIndex = aggregatedNodeLocations[i].NodeIndex
            };
        }

        return locations;
    }

    private NavMapAsset.GraphConnection[] BuildGraphConnections()
    {
        if (adjacency == null || adjacency.Length == 0)
        {
            return Array.Empty<NavMapAsset.GraphConnection>();
        }

        var connections = new List<NavMapAsset.GraphConnection>();

        for (int from = 0; from < adjacency.Length; from++)
        {
            var neighbours = adjacency[from];
            if (neighbours == null)
            {
                continue;
            }

            for (int index = 0; index < neighbours.Count; index++)
            {
                var to = neighbours[index];
                // Adjacency is symmetric by now, so keeping only to > from stores each undirected
                // edge once.
                if (to <= from)
                {
                    continue; // avoid duplicate undirected edges
                }

                connections.Add(new NavMapAsset.GraphConnection
                {
                    from = from,
                    to = to
                });
            }
        }

        return connections.ToArray();
    }

    /// <summary>
    /// Rebuilds the append records from the current nodes, skipping sphere-derived ones, so the
    /// asset keeps only its own persistent records.
    /// </summary>
    private NavMapAsset.AppendNodeRecord[] BuildPersistentAppendNodes()
    {
        if (additiveNodes.Count == 0)
        {
            return Array.Empty<NavMapAsset.AppendNodeRecord>();
        }

        var records = new List<NavMapAsset.AppendNodeRecord>();
        for (int i = 0; i < additiveNodes.Count; i++)
        {
            var node = additiveNodes[i];
            if (!node.IsPersistent)
            {
                continue;
            }

            int index = node.NodeIndex;
            if (index < 0 || index >= nodes.Length)
            {
                continue;
            }

            records.Add(new NavMapAsset.AppendNodeRecord
            {
                position = nodes[index].position,
                radius = Mathf.Max(0f, node.Radius)
            });
        }

        return records.ToArray();
    }

    /// <summary>
    /// Nearest other additive node by distance; on ties the earlier record wins; -1 when there is
    /// no other additive node.
    /// </summary>
    private int FindNearestAdditiveNeighbour(int nodeIndex)
    {
        if (nodes == null)
        {
            return -1;
        }

        var origin = nodes[nodeIndex].position;
        float best = float.PositiveInfinity;
        int candidate = -1;

        for (int i = 0; i < additiveNodes.Count; i++)
        {
            int other = additiveNodes[i].NodeIndex;
            if (other == nodeIndex || other < 0 || other >= nodes.Length)
            {
                continue;
            }

            var distance = Vector3.Distance(origin, nodes[other].position);
            if (distance >= best)
            {
                continue;
            }

            best = distance;
            candidate = other;
        }

        return candidate;
    }

    /// <summary>
    /// Adds a one-way link, skipping out-of-range indices and duplicates; EnsureMutualConnections
    /// adds the reverse links later in the build.
    /// </summary>
    private void AddConnection(int fromIndex, int toIndex)
    {
        if (adjacency == null)
        {
            return;
        }

        if (fromIndex < 0 || fromIndex >= adjacency.Length)
        {
            return;
        }

        if (toIndex < 0 || toIndex >= adjacency.Length)
        {
            return;
        }

        var neighbours = adjacency[fromIndex];
        if (neighbours == null)
        {
            neighbours = adjacency[fromIndex] = new List<int>();
        }

        if (!neighbours.Contains(toIndex))
        {
            neighbours.Add(toIndex);
        }
    }

    /// <summary>
    /// A SphereCollider gives collider radius times the largest absolute lossy scale axis: radius
    /// 0.5 with scale (2, 3, 1) gives 1.5. Without one, half the largest axis is used: scale (4, 4,
    /// 4) gives 2. The collider's centre offset is not considered. NaN, infinite or negative
    /// results become 0.
    /// </summary>
    private static float GetSphereRadius(GameObject sphere)
    {
        if (sphere == null)
        {
            return 0f;
        }

        float radius;
        var collider = sphere.GetComponent<SphereCollider>();
        if (collider != null)
        {
            radius = collider.radius * GetMaxAxis(sphere.transform.lossyScale);
        }
        else
        {
            // Fall back to half of the max scale axis so modest-sized spheres still contribute.
            radius = GetMaxAxis(sphere.transform.lossyScale) * 0.5f;
        }

        if (float.IsNaN(radius) || float.IsInfinity(radius) || radius < 0f)
        {
            radius = 0f;
        }

        return radius;
    }

    private static float GetMaxAxis(Vector3 value)
    {
        return Mathf.Max(Mathf.Abs(value.x), Mathf.Abs(value.y), Mathf.Abs(value.z));
    }

    private void SanitizeObstacleLayer()
    {
        int sanitised = SanitizeLayerMask(obstacleLayer.value);
        if (obstacleLayer.value != sanitised)
        {
            obstacleLayer = sanitised;
        }
    }

    /// <summary>
    /// value &amp; -value isolates the lowest set bit: 44 (0b101100) becomes 4. Non-positive inputs
    /// become 0, including a mask with bit 31 set, which is negative as an int, so such a mask
    /// turns filtering off.
    /// </summary>
    private static int SanitizeLayerMask(int value)
    {
        if (value <= 0)
        {
            return 0;
        }

        int lowestExclusiveBit = value & -value;
        return lowestExclusiveBit > 0 ? lowestExclusiveBit : 0;
    }

    /// <summary>
    /// Walks each list backwards so RemoveAt does not skip entries; out-of-range entries are
    /// dropped. Each pair is tested once from its lower index, and a blocked pair is removed from
    /// both lists.
    /// </summary>
    private void FilterConnectionsThroughObstacles()
    {
        int mask = GetObstacleMask();
        if (mask == 0)
        {
            return;
        }

        if (adjacency == null || nodes == null || aggregatedNodeLocations == null)
        {
            return;
        }

        // Requires one location per node; on a mismatch no connection is filtered.
        if (aggregatedNodeLocations.Length != nodes.Length)
        {
            return;
        }

        for (int fromIndex = 0; fromIndex < adjacency.Length; fromIndex++)
        {
            var neighbours = adjacency[fromIndex];
            if (neighbours == null)
            {
                continue;
            }

            for (int neighbourPos = neighbours.Count - 1; neighbourPos >= 0; neighbourPos--)
            {
                int neighbourIndex = neighbours[neighbourPos];
                if (neighbourIndex < 0 || neighbourIndex >= adjacency.Length)
                {
                    neighbours.RemoveAt(neighbourPos);
                    continue;
                }

                if (fromIndex >= neighbourIndex)
                {
                    continue; // evaluate each undirected pair once
                }

                if (!IsConnectionBlocked(fromIndex, neighbourIndex, mask))
                {
                    continue;
                }

                neighbours.RemoveAt(neighbourPos);
                RemoveReverseConnection(neighbourIndex, fromIndex);
            }
        }
    }

    private void RemoveReverseConnection(int nodeIndex, int neighbour)
    {
        if (nodeIndex < 0 || nodeIndex >= adjacency.Length)
        {
            return;
        }

        var neighbours = adjacency[nodeIndex];
        if (neighbours == null)
        {
            return;
        }

        for (int i = neighbours.Count - 1; i >= 0; i--)
        {
            if (neighbours[i] != neighbour)
            {
                continue;
            }

            neighbours.RemoveAt(i);
            break;
        }
    }

    private int GetObstacleMask()
    {
        SanitizeObstacleLayer();
        return obstacleLayer.value;
    }

    /// <summary>
    /// Casts a ray from one node position to the other, over exactly their distance, against the
    /// mask and ignoring triggers; any hit blocks the link. Unity raycasts do not report a collider
    /// that contains the ray origin. Coincident positions are never blocked.
    /// </summary>
    private bool IsConnectionBlocked(int fromIndex, int toIndex, int mask)
    {
        if (navMapAsset == null || layerCaches == null || navMapAsset.layers == null)
        {
            return false;
        }

        if (fromIndex < 0 || fromIndex >= aggregatedNodeLocations.Length)
        {
            return false;
        }

        if (toIndex < 0 || toIndex >= aggregatedNodeLocations.Length)
        {
            return false;
        }

        var a = nodes[fromIndex].position;
        var b = nodes[toIndex].position;
        var direction = b - a;
        var distance = direction.magnitude;
        if (distance <= 0f)
        {
            return false;
        }

        direction /= distance;

        bool blocked = Physics.RaycastNonAlloc(
            a,
            direction,
            obstacleHits,
            distance,
            mask,
            QueryTriggerInteraction.Ignore) > 0;

        // Clears the shared slot so it does not hold a reference to the last hit.
        obstacleHits[0] = default;
        return blocked;
    }

    /// <summary>
    /// Gives the cell cube of a grid-derived node from its layer's cell size; fails for additive
    /// locations (-1) and out-of-range indices.
    /// </summary>
    private bool TryGetNodeBounds(NodeLocation location, out Vector3 min, out Vector3 max, out float cellSize)
    {
        min = max = Vector3.zero;
        cellSize = 0f;

        if (location.LayerIndex < 0 || location.LayerIndex >= layerCaches.Length)
        {
            return false;
        }

        var cache = layerCaches[location.LayerIndex];
        if (location.NodeIndex < 0 || location.NodeIndex >= cache.Nodes.Length)
        {
            return false;
        }

        cellSize = navMapAsset.layers[location.LayerIndex].cellSize;
        var half = Vector3.one * (cellSize * 0.5f);
        var center = cache.Nodes[location.NodeIndex].position;
        min = center - half;
        max = center + half;
        return true;
    }

    /// <summary>
    /// For each link i to n, adds i to n's list when missing, so every link becomes two-way; null
    /// lists become empty ones.
    /// </summary>
    private void EnsureMutualConnections()
    {
        if (adjacency == null)
        {
            return;
        }

        for (int i = 0; i < adjacency.Length; i++)
        {
            var neighbours = adjacency[i];
            if (neighbours == null)
            {
                adjacency[i] = new List<int>();
                continue;
            }

            foreach (var neighbour in neighbours)
            {
                if (neighbour < 0 || neighbour >= adjacency.Length)
                {
                    continue;
                }

                var neighbourList = adjacency[neighbour];
                if (neighbourList == null)
                {
                    neighbourList = adjacency[neighbour] = new List<int>();
                }

                if (!neighbourList.Contains(i))
                {
                    neighbourList.Add(i);
                }
            }
        }
    }

    /// <summary>
    /// Looks up the same-layer cell one step along direction; if present, its leaves touching the
    /// face are collected. If not, it climbs through parents until an ancestor has a neighbour cell
    /// in that direction and collects from there, which covers space held by a coarser leaf.
    /// Finding nothing up to the top adds nothing.
    /// </summary>
    private void CollectNeighboursForDirection(int layerIndex, int nodeIndex, Vector3Int direction, int axis, int axisA, int axisB, int directionSign, float plane, float minA, float maxA, float minB, float maxB, HashSet<int> results)
    {
        if (layerCaches == null || layerCaches.Length == 0)
        {
            return;
        }

        if (layerIndex < 0 || layerIndex >= layerCaches.Length)
        {
            return;
        }

        var cache = layerCaches[layerIndex];
        if (nodeIndex < 0 || nodeIndex >= cache.Nodes.Length)
        {
            return;
        }

        var node = cache.Nodes[nodeIndex];
        var neighbourCoord = node.gridCoord + direction;

        if (cache.CoordinateLookup.TryGetValue(neighbourCoord, out var neighbourIndex))
        {
            CollectLeavesFromNodeAtLayer(layerIndex, neighbourIndex, direction, axis, axisA, axisB, directionSign, plane, minA, maxA, minB, maxB, results);
            return;
        }

        // Walk upward until we find a parent that contains the desired coordinate (neighbourCoord lies within that parent's footprint)
        var parentInfo = parentInfos[layerIndex][nodeIndex];
        while (parentInfo.IsValid)
        {
            var parentCache = layerCaches[parentInfo.LayerIndex];
            var parentNode = parentCache.Nodes[parentInfo.NodeIndex];
            var parentNeighbourCoord = parentNode.gridCoord + direction;

            if (parentCache.CoordinateLookup.TryGetValue(parentNeighbourCoord, out var parentNeighbourIndex))
            {
                CollectLeavesFromNodeAtLayer(parentInfo.LayerIndex, parentNeighbourIndex, direction, axis, axisA, axisB, directionSign, plane, minA, maxA, minB, maxB, results);
                return;
            }

            parentInfo = parentInfos[parentInfo.LayerIndex][parentInfo.NodeIndex];
        }
    }

    /// <summary>
    /// Adds the node if it is a walkable leaf touching the source face, or otherwise descends into
    /// its children. Contact means its opposite face lies within max(0.1, 0.1% of the cell size) of
    /// the plane and its cross-section overlaps the source rectangle by more than that tolerance.
    /// Example: a 2-unit cell with plane x = 10 touches an 8-unit cell centred at x 14, whose min x
    /// is 10.
    /// </summary>
    private void CollectLeavesFromNodeAtLayer(int layerIndex, int nodeIndex, Vector3Int direction, int axis, int axisA, int axisB, int directionSign, float plane, float minA, float maxA, float minB, float maxB, HashSet<int> results)
    {
        if (layerIndex < 0 || layerIndex >= layerCaches.Length)
        {
            return;
        }

        var cache = layerCaches[layerIndex];
        if (nodeIndex < 0 || nodeIndex >= cache.Nodes.Length)
        {
            return;
        }

        var node = cache.Nodes[nodeIndex];
        if (!IsNodeWalkable(node))
        {
            return;
        }

        float cellSize = navMapAsset.layers[layerIndex].cellSize;
        var half = new Vector3(cellSize * 0.5f, cellSize * 0.5f, cellSize * 0.5f);
        var nodeMin = node.position - half;
        var nodeMax = node.position + half;

        var contactTolerance = Mathf.Max(ContactTolerance, cellSize * 0.001f);
        // The candidate's face pointing back toward the source: its minimum along the axis when
        // moving in the positive direction, its maximum otherwise.
        var nodeCoordinate = directionSign > 0 ? nodeMin[axis] : nodeMax[axis];
        if (Mathf.Abs(nodeCoordinate - plane) > contactTolerance)
        {
            return;
        }

        var overlapMinA = Mathf.Max(minA, nodeMin[axisA]);
        var overlapMaxA = Mathf.Min(maxA, nodeMax[axisA]);
        var overlapMinB = Mathf.Max(minB, nodeMin[axisB]);
        var overlapMaxB = Mathf.Min(maxB, nodeMax[axisB]);

        // Overlap no larger than the tolerance, as with touching only along an edge or at a
        // corner, creates no link.
        if (overlapMinA > overlapMaxA - contactTolerance ||
            overlapMinB > overlapMaxB - contactTolerance)
        {
            return;
        }

        // A non-negative aggregated index marks a walkable leaf, which is the node to link.
        int aggregatedIndex = cache.AggregatedIndices[nodeIndex];
        if (aggregatedIndex >= 0)
        {
            results.Add(aggregatedIndex);
            return;
        }

        if (layerIndex == 0)
        {
            return;
        }

        if (!node.hasChildren || node.childCount <= 0 || node.childStartIndex < 0)
        {
            return;
        }

        int start = node.childStartIndex;
        int end = start + node.childCount;
        var childCache = layerCaches[layerIndex - 1];
        // Children are tested against the narrowed overlap rectangle, so only descendants facing
        // the source cell can be linked.
        for (int childIdx = start; childIdx < end && childIdx < childCache.Nodes.Length; childIdx++)
        {
            CollectLeavesFromNodeAtLayer(
                layerIndex - 1,
                childIdx,
                direction,
                axis,
                axisA,
                axisB,
                directionSign,
                plane,
                overlapMinA,
                overlapMaxA,
                overlapMinB,
                overlapMaxB,
                results);
        }
    }

    /// <summary>
    /// Returns the axis of the first non-zero component: 0 for x, 1 for y, otherwise 2.
    /// </summary>
    private static int AxisFromDirection(Vector3Int direction)
    {
        if (direction.x != 0)
        {
            return 0;
        }

        if (direction.y != 0)
        {
            return 1;
        }

        return 2;
    }

    /// <summary>
    /// Returns the two other axes in increasing order.
    /// </summary>
    private static void GetPerpendicularAxes(int axis, out int axisA, out int axisB)
    {
        switch (axis)
        {
            case 0:
                axisA = 1;
                axisB = 2;
                break;
            case 1:
                axisA = 0;
                axisB = 2;
                break;
            default:
                axisA = 0;
                axisB = 1;
                break;
        }
    }

    #endregion

    #region Support Data Types

    /// <summary>
    /// IsPersistent separates records loaded from the asset, which are written back, from
    /// sphere-derived nodes, which are rebuilt from the scene.
    /// </summary>
    private sealed class AdditiveNodeData
    {
        public float Radius;
        public int NodeIndex;
        public bool IsPersistent;
    }

    private sealed class LayerCache
    {
        public NavNode[] Nodes = Array.Empty<NavNode>();
        public Dictionary<Vector3Int, int> CoordinateLookup = new Dictionary<Vector3Int, int>();
        public int[] AggregatedIndices = Array.Empty<int>();
    }

    /// <summary>
    /// force reallocates every buffer to the node count; otherwise only buffers of the wrong length
    /// are replaced. Configure runs on both paths, so the heap always compares the fScore array the
    /// search writes.
    /// </summary>
    private void EnsureScoreBuffers(bool force = false)
    {
        var nodeCount = nodes?.Length ?? 0;

        if (force)
        {
            gScore = nodeCount > 0 ? new float[nodeCount] : Array.Empty<float>();
            fScore = nodeCount > 0 ? new float[nodeCount] : Array.Empty<float>();
            openSetQueued = nodeCount > 0 ? new bool[nodeCount] : Array.Empty<bool>();
            pathStepCounts = nodeCount > 0 ? new int[nodeCount] : Array.Empty<int>();
            openSetHeap.Configure(fScore, nodeCount);
            return;
        }

        if (gScore == null || gScore.Length != nodeCount)
        {
            gScore = nodeCount > 0 ? new float[nodeCount] : Array.Empty<float>();
        }

        if (fScore == null || fScore.Length != nodeCount)
        {
            fScore = nodeCount > 0 ? new float[nodeCount] : Array.Empty<float>();
        }

        if (openSetQueued == null || openSetQueued.Length != nodeCount)
        {
            openSetQueued = nodeCount > 0 ? new bool[nodeCount] : Array.Empty<bool>();
        }

        if (pathStepCounts == null || pathStepCounts.Length != nodeCount)
        {
            pathStepCounts = nodeCount > 0 ? new int[nodeCount] : Array.Empty<int>();
        }

        openSetHeap.Configure(fScore, nodeCount);
    }

    private readonly struct NodeLocation
    {
        public readonly int LayerIndex;
        public readonly int NodeIndex;

        public NodeLocation(int layerIndex, int nodeIndex)
        {
            LayerIndex = layerIndex;
            NodeIndex = nodeIndex;
        }
    }

    private struct ParentInfo
    {
        public int LayerIndex;
        public int NodeIndex;

        public ParentInfo(int layerIndex, int nodeIndex)
        {
            LayerIndex = layerIndex;
            NodeIndex = nodeIndex;
        }

        /// <summary>
        /// Invalid uses (-1, -1), so a negative component makes the entry invalid and ends the
        /// parent walk.
        /// </summary>
        public readonly bool IsValid => LayerIndex >= 0 && NodeIndex >= 0;
        public static ParentInfo Invalid => new ParentInfo(-1, -1);
    }

    /// <summary>
    /// Binary min-heap of node indices ordered by an external score array. positions maps a node to
    /// its heap slot, -1 when absent, so DecreasePriority finds a node without searching. Entries
    /// with equal scores are not swapped.
    /// </summary>
    private sealed class OpenSetHeap
    {
        private readonly List<int> heap = new List<int>();
        private int[] positions = Array.Empty<int>();
        private float[] scores = Array.Empty<float>();

        public int Count => heap.Count;

        public void Configure(float[] scoreBuffer, int capacity)
        {
            scores = scoreBuffer ?? Array.Empty<float>();
            EnsureCapacity(capacity);
        }

        /// <summary>
        /// Resets only the slots of nodes still in the heap, so clearing costs the heap size, not
        /// the capacity.
        /// </summary>
        public void Clear()
        {
            for (int i = 0; i < heap.Count; i++)
            {
                positions[heap[i]] = -1;
            }

            heap.Clear();
        }

        /// <summary>
        /// Duplicates are not checked here; the search tracks membership in openSetQueued.
        /// </summary>
        public void Enqueue(int node)
        {
            int index = heap.Count;
            heap.Add(node);
            EnsurePositionCapacity(node);
            positions[node] = index;
            SiftUp(index);
        }

        /// <summary>
        /// The heap must be non-empty. The last entry moves to the root and sifts down.
        /// </summary>
        public int Dequeue()
        {
            int node = heap[0];
            int lastIndex = heap.Count - 1;
            int lastNode = heap[lastIndex];
            heap.RemoveAt(lastIndex);
            positions[node] = -1;

            if (lastIndex > 0)
            {
                heap[0] = lastNode;
                positions[lastNode] = 0;
                SiftDown(0);
            }

            return node;
        }

        /// <summary>
        /// Sifting only upward is enough because callers lower the score before calling; a node not
        /// in the heap is ignored.
        /// </summary>
        public void DecreasePriority(int node)
        {
            int index = node < positions.Length ? positions[node] : -1;
            if (index < 0)
            {
                return;
            }
            SiftUp(index);
        }

        /// <summary>
        /// Grows the position map and never shrinks it; new slots start at -1.
        /// </summary>
        private void EnsureCapacity(int capacity)
        {
            if (positions.Length >= capacity)
            {
                return;
            }

            int oldLength = positions.Length;
            Array.Resize(ref positions, capacity);
            for (int i = oldLength; i < capacity; i++)
            {
                positions[i] = -1;
            }
        }

        private void EnsurePositionCapacity(int node)
        {
            if (node < positions.Length)
            {
                return;
            }

            // Grows to the largest of node + 1, double the length and 4: with length 3 and node 10
            // the new length is max(11, 6) = 11.
            int newLength = Math.Max(node + 1, Math.Max(positions.Length * 2, 4));
            int oldLength = positions.Length;
            Array.Resize(ref positions, newLength);
            for (int i = oldLength; i < newLength; i++)
            {
                positions[i] = -1;
            }
        }

        private void SiftUp(int index)
        {
            while (index > 0)
            {
                // In this array layout the parent of slot i is (i - 1) / 2, and its children are
                // 2i + 1 and 2i + 2.
                int parentIndex = (index - 1) >> 1;
                if (scores[heap[index]] >= scores[heap[parentIndex]])
                {
                    break;
                }

                Swap(index, parentIndex);
                index = parentIndex;
            }
        }

        private void SiftDown(int index)
        {
            int count = heap.Count;

            while (true)
            {
                int left = (index << 1) + 1;
                if (left >= count)
                {
                    break;
                }

                int right = left + 1;
                int bestChild = left;
                if (right < count && scores[heap[right]] < scores[heap[left]])
                {
                    bestChild = right;
                }

                if (scores[heap[index]] <= scores[heap[bestChild]])
                {
                    break;
                }

                Swap(index, bestChild);
                index = bestChild;
            }
        }

        /// <summary>
        /// Keeps positions in step with the heap after each swap.
        /// </summary>
        private void Swap(int a, int b)
        {
            int temp = heap[a];
            heap[a] = heap[b];
            heap[b] = temp;

            positions[heap[a]] = a;
            positions[heap[b]] = b;
        }
    }

    #endregion
}
