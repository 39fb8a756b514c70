using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// RUNTIME TUBE PATH BUILDER
///
/// Builds the arcade flight tube from <see cref="TubeSegment"/>s, one after another, each entry
/// placed on the previous exit.
///
/// Rules:
/// - Generation is seeded: the same seed, segment count and chances give the same path.
/// - Each segment is straight, or (with curveChance) a curve; a curve is vertical with
///   verticalCurveChance, else left/right. The first straightStartSegments are always straight.
///   Left/right curves never turn the heading more than maxHeadingOffset away from the start, and a
///   vertical curve only leaves level flight when the path is level (the next one levels it out),
///   so the tube never loops back into itself.
/// - A segment is taken from segmentPrefabs by its TubeType; a type without a prefab is authored in
///   code through TubeSegment's own guide tools (entry/exit doors, bezier guides, baked spline).
/// - Every segment is sampled into bandsPerSegment bands, so the global path has one point per band
///   edge: point i sits at path distance i * BandSize, and BandSize = segmentSize / bandsPerSegment
///   (1 km segments of 20 bands: 50 m bands, the size of a lane cell, see TubeGridConfig).
/// - Path distance is measured in those bands everywhere (PathSegmentTracker, enemies, cell grid),
///   so TotalPathLength = bandCount * BandSize.
/// </summary>
[DisallowMultipleComponent]
public class TubePathBuilder : MonoBehaviour
{
    // ================= SOURCES =================
    [Header("Segment Sources")]
    [Tooltip("Segment prefabs, picked by their TubeType. A type with no prefab is built in code.")]
    [SerializeField] private List<TubeSegment> segmentPrefabs = new List<TubeSegment>();

    [Tooltip("Optional land pieces; one is placed under each segment's land spawn point that has none.")]
    [SerializeField] private List<GameObject> landPrefabs = new List<GameObject>();

    // ================= GENERATION =================
    [Header("Generation")]
    [Range(1, 50)]
    public int maxSegments = 50;

    [Range(0f, 1f)]
    public float curveChance = 0.35f;

    [Range(0f, 1f)]
    public float verticalCurveChance = 0.25f;

    [Tooltip("Seed of the generator. Call ApplySeed() after changing it.")]
    public int seed;

    [Tooltip("Segments at the start that are always straight.")]
    [Min(0)]
    public int straightStartSegments = 1;

    [Tooltip("Heading change of a left/right curve (degrees).")]
    [Range(1f, 90f)]
    public float curveAngle = 45f;

    [Tooltip("Pitch change of an up/down curve (degrees).")]
    [Range(1f, 90f)]
    public float verticalCurveAngle = 20f;

    [Tooltip("Largest total left/right turn away from the start heading (degrees).")]
    [Range(0f, 90f)]
    public float maxHeadingOffset = 90f;

    // ================= DIMENSIONS =================
    [Header("Dimensions")]
    [Tooltip("Length of one segment along its path (metres).")]
    [Min(1f)]
    public float segmentSize = 1000f;

    [Tooltip("Bands per segment. Keep aligned with ArcadeLevelData / ArcadeSceneManager (20).")]
    [Min(1)]
    public int bandsPerSegment = ArcadeLevelData.DefaultBandsPerSegment;

    // ================= CELL GRID =================
    [Header("Cell Grid")]
    [Tooltip("When enabled, the scene manager builds the PathCellGrid right after the path.")]
    public bool buildCellGridOnBuild = true;

    // ================= OUTPUT =================
    [Header("Output (Runtime)")]
    public List<TubeSegment> spawned = new List<TubeSegment>();
    public List<Vector3> globalPathPoints = new List<Vector3>();
    public List<Quaternion> globalPathRotations = new List<Quaternion>();

    private System.Random random;
    private readonly List<TubeSegment> prefabCandidates = new List<TubeSegment>();

    public PathCellGrid CellGrid { get; private set; }

    public bool HasCellGrid => CellGrid != null && CellGrid.BandCount > 0;

    /// <summary>Path length of one band (metres).</summary>
    public float BandSize => segmentSize / Mathf.Max(1, bandsPerSegment);

    /// <summary>Built path length: bands times band size (0 before a path is built).</summary>
    public float TotalPathLength => globalPathPoints.Count > 1 ? (globalPathPoints.Count - 1) * BandSize : 0f;

    // ============================================================
    //  SEED
    // ============================================================

    /// <summary>
    /// Restarts the generator from <see cref="seed"/>. The next Generate uses it; a Generate
    /// without a fresh ApplySeed starts from the seed again, so it rebuilds the same path.
    /// </summary>
    public void ApplySeed()
    {
        random = new System.Random(seed);
    }

    // ============================================================
    //  GENERATION
    // ============================================================

    /// <summary>Builds the whole path now, under <paramref name="root"/>.</summary>
    public void Generate(Transform root)
    {
        IEnumerator routine = GenerateRoutine(root, null, null, null, null, null);
        while (routine.MoveNext()) { }
    }

    /// <summary>
    /// Builds the path a slice at a time: after each segment, when <paramref name="shouldYield"/>
    /// says the slice budget is spent, it waits on <paramref name="yieldForNextSlice"/> (or one
    /// frame between <paramref name="beginYield"/> and <paramref name="resumeAfterYield"/>).
    /// <paramref name="onProgress"/> gets 0..1 as segments are placed.
    /// </summary>
    public IEnumerator GenerateRoutine(Transform root, Func<bool> shouldYield, Func<IEnumerator> yieldForNextSlice,
        Action beginYield, Action resumeAfterYield, Action<float> onProgress)
    {
        ClearGenerated();

        System.Random generator = random ?? new System.Random(seed);
        random = null;

        if (root == null) root = transform;

        int segmentCount = Mathf.Max(0, maxSegments);
        Vector3 doorPosition = root.position;
        Quaternion doorRotation = root.rotation;
        float heading = 0f;
        float pitch = 0f;

        for (int index = 0; index < segmentCount; index++)
        {
            TubeType type = PickTubeType(generator, index, ref heading, ref pitch);
            TubeSegment segment = SpawnSegment(generator, type, index, root);
            PlaceOnDoor(segment, doorPosition, doorRotation);
            EnsureBakedSpline(segment);
            AppendSegmentPath(segment, index == 0);
            PlaceLand(generator, segment);

            if (index > 0 && spawned.Count > 0)
            {
                TubeSegment previous = spawned[spawned.Count - 1];
                previous.AddNeighbour(segment.segmentID);
                segment.AddNeighbour(previous.segmentID);
            }
            spawned.Add(segment);

            if (segment.exitPoint != null)
            {
                doorPosition = segment.exitPoint.position;
                doorRotation = segment.exitPoint.rotation;
            }
            else
            {
                segment.GetPathSample(1f, out doorPosition, out doorRotation);
            }

            onProgress?.Invoke((index + 1) / (float)segmentCount);

            if (shouldYield == null || !shouldYield()) continue;

            if (yieldForNextSlice != null)
            {
                yield return yieldForNextSlice();
            }
            else
            {
                beginYield?.Invoke();
                yield return null;
                resumeAfterYield?.Invoke();
            }
        }

        onProgress?.Invoke(1f);
    }

    /// <summary>Builds the cell grid over the current path: one band per path interval.</summary>
    public void BuildCellGrid()
    {
        int bandCount = Mathf.Max(0, globalPathPoints.Count - 1);
        CellGrid = bandCount > 0 ? new PathCellGrid(bandCount, BandSize) : null;
    }

    /// <summary>
    /// Tube centre and orientation at a path distance (clamped to the path), interpolated between
    /// the two path points around it. The orientation looks along the path; lane offsets are its
    /// local X/Y. With no path yet it answers this builder's own pose.
    /// </summary>
    public void GetTubeCenterAtDistance(float distance, out Vector3 position, out Quaternion rotation)
    {
        int count = globalPathPoints.Count;
        if (count == 0)
        {
            position = transform.position;
            rotation = transform.rotation;
            return;
        }

        float bandSize = BandSize;
        if (count == 1 || bandSize <= 0f)
        {
            position = globalPathPoints[0];
            rotation = GetPathRotation(0);
            return;
        }

        float clamped = Mathf.Clamp(distance, 0f, TotalPathLength);
        float raw = clamped / bandSize;
        int index = Mathf.Clamp(Mathf.FloorToInt(raw), 0, count - 2);
        float t = Mathf.Clamp01(raw - index);

        position = Vector3.Lerp(globalPathPoints[index], globalPathPoints[index + 1], t);
        rotation = Quaternion.Slerp(GetPathRotation(index), GetPathRotation(index + 1), t);
    }

    // ============================================================
    //  INTERNALS
    // ============================================================

    private Quaternion GetPathRotation(int index)
    {
        if (globalPathRotations.Count == globalPathPoints.Count)
            return globalPathRotations[index];

        int next = Mathf.Min(index + 1, globalPathPoints.Count - 1);
        int prev = next == index ? index - 1 : index;
        Vector3 direction = prev >= 0 ? globalPathPoints[next] - globalPathPoints[prev] : Vector3.zero;
        return direction.sqrMagnitude > 0.000001f ? Quaternion.LookRotation(direction, Vector3.up) : transform.rotation;
    }

    private TubeType PickTubeType(System.Random generator, int index, ref float heading, ref float pitch)
    {
        if (index < straightStartSegments)
            return TubeType.Straight;

        if (generator.NextDouble() >= curveChance)
            return TubeType.Straight;

        bool vertical = generator.NextDouble() < verticalCurveChance;
        bool positive = generator.Next(2) == 0;

        if (vertical)
        {
            // Leave level flight in either direction; once pitched, the next vertical curve levels out.
            if (!Mathf.Approximately(pitch, 0f))
                positive = pitch < 0f;

            pitch += positive ? verticalCurveAngle : -verticalCurveAngle;
            if (Mathf.Abs(pitch) < 0.001f) pitch = 0f;
            return positive ? TubeType.TurnUp : TubeType.TurnDown;
        }

        // Right turns add heading; a turn past the limit goes the other way.
        float turned = heading + (positive ? curveAngle : -curveAngle);
        if (Mathf.Abs(turned) > maxHeadingOffset + 0.001f)
        {
            positive = !positive;
            turned = heading + (positive ? curveAngle : -curveAngle);
        }

        if (Mathf.Abs(turned) > maxHeadingOffset + 0.001f)
            return TubeType.Straight;

        heading = turned;
        return positive ? TubeType.TurnRight : TubeType.TurnLeft;
    }

    private TubeSegment SpawnSegment(System.Random generator, TubeType type, int index, Transform root)
    {
        prefabCandidates.Clear();
        foreach (TubeSegment prefab in segmentPrefabs)
        {
            if (prefab != null && prefab.tubeType == type)
                prefabCandidates.Add(prefab);
        }

        TubeSegment segment;
        if (prefabCandidates.Count > 0)
        {
            TubeSegment prefab = prefabCandidates[prefabCandidates.Count == 1 ? 0 : generator.Next(prefabCandidates.Count)];
            segment = Instantiate(prefab, root);
            segment.name = $"{prefab.name}_{index:00}";
        }
        else
        {
            segment = CreateSegment(type, index, root);
        }

        segment.segmentID = index;
        segment.tubeType = type;
        return segment;
    }

    /// <summary>
    /// Authors a segment in code: entry door at its origin, exit door one segmentSize of arc further
    /// (a circular arc for curves), guides and spline baked by the segment itself.
    /// </summary>
    private TubeSegment CreateSegment(TubeType type, int index, Transform root)
    {
        var segmentObject = new GameObject($"TubeSegment_{index:00}_{type}");
        segmentObject.transform.SetParent(root, false);

        TubeSegment segment = segmentObject.AddComponent<TubeSegment>();
        segment.tubeType = type;
        segment.guideCount = Mathf.Max(2, bandsPerSegment + 1);
        segment.meshColliderRefs = Array.Empty<MeshCollider>();
        segment.useBezierForCurves = true;

        segment.entryPoint = CreateDoor("Entry", segmentObject.transform, Vector3.zero, Quaternion.identity);

        GetExitPose(type, out Vector3 exitPosition, out Quaternion exitRotation, out float turnRadians);
        segment.exitPoint = CreateDoor("Exit", segmentObject.transform, exitPosition, exitRotation);

        // Bezier handles of a circular arc: (4/3) tan(angle/4) R, over the chord 2 R sin(angle/2).
        if (turnRadians > 0f)
            segment.curveTangentScale = (4f / 3f) * Mathf.Tan(turnRadians * 0.25f) / (2f * Mathf.Sin(turnRadians * 0.5f));

        segment.RebuildGuidesFromEndpoints();
        segment.BakeSplineFromGuides();

        // Land sits below the middle of the tube.
        segment.EvaluateLocalPath(0.5f, out Vector3 middle, out Quaternion middleRotation);
        Vector3 below = middleRotation * (Vector3.down * (TubeGridConfig.CrossSectionSize * 0.5f));
        segment.landSpawnPoint = CreateDoor("LandSpawnPoint", segmentObject.transform, middle + below, Quaternion.Euler(0f, middleRotation.eulerAngles.y, 0f));
        return segment;
    }

    private static Transform CreateDoor(string doorName, Transform parent, Vector3 localPosition, Quaternion localRotation)
    {
        Transform door = new GameObject(doorName).transform;
        door.SetParent(parent, false);
        door.SetLocalPositionAndRotation(localPosition, localRotation);
        return door;
    }

    private void GetExitPose(TubeType type, out Vector3 position, out Quaternion rotation, out float turnRadians)
    {
        float length = segmentSize;
        float angle = type == TubeType.TurnUp || type == TubeType.TurnDown ? verticalCurveAngle : curveAngle;
        turnRadians = type == TubeType.Straight ? 0f : angle * Mathf.Deg2Rad;

        if (turnRadians <= 0f)
        {
            position = new Vector3(0f, 0f, length);
            rotation = Quaternion.identity;
            return;
        }

        float radius = length / turnRadians;
        float side = radius * (1f - Mathf.Cos(turnRadians));
        float forward = radius * Mathf.Sin(turnRadians);

        switch (type)
        {
            case TubeType.TurnRight:
                position = new Vector3(side, 0f, forward);
                rotation = Quaternion.Euler(0f, angle, 0f);
                break;
            case TubeType.TurnLeft:
                position = new Vector3(-side, 0f, forward);
                rotation = Quaternion.Euler(0f, -angle, 0f);
                break;
            case TubeType.TurnUp:
                position = new Vector3(0f, side, forward);
                rotation = Quaternion.Euler(-angle, 0f, 0f);
                break;
            default:
                position = new Vector3(0f, -side, forward);
                rotation = Quaternion.Euler(angle, 0f, 0f);
                break;
        }
    }

    /// <summary>Moves the segment so its entry door lies on the given door pose.</summary>
    private static void PlaceOnDoor(TubeSegment segment, Vector3 doorPosition, Quaternion doorRotation)
    {
        Transform segmentTransform = segment.transform;
        if (segment.entryPoint == null)
        {
            segmentTransform.SetPositionAndRotation(doorPosition, doorRotation);
            return;
        }

        Quaternion entryRelative = Quaternion.Inverse(segmentTransform.rotation) * segment.entryPoint.rotation;
        segmentTransform.rotation = doorRotation * Quaternion.Inverse(entryRelative);
        segmentTransform.position += doorPosition - segment.entryPoint.position;
    }

    private static void EnsureBakedSpline(TubeSegment segment)
    {
        if (segment.localSplinePoints != null && segment.localSplinePoints.Count >= 2)
            return;

        if (segment.guides == null || segment.guides.Length < 2)
        {
            if (segment.meshColliderRefs == null)
                segment.meshColliderRefs = Array.Empty<MeshCollider>();
            segment.RebuildGuidesFromEndpoints();
        }

        segment.BakeSplineFromGuides();
    }

    /// <summary>
    /// Samples the segment's path into bandsPerSegment equal parameter steps. The first point is
    /// the previous segment's last one, so it is only added for the first segment.
    /// </summary>
    private void AppendSegmentPath(TubeSegment segment, bool isFirst)
    {
        int bands = Mathf.Max(1, bandsPerSegment);
        for (int step = isFirst ? 0 : 1; step <= bands; step++)
        {
            segment.GetPathSample(step / (float)bands, out Vector3 point, out Quaternion rotation);
            globalPathPoints.Add(point);
            globalPathRotations.Add(rotation);
        }
    }

    private void PlaceLand(System.Random generator, TubeSegment segment)
    {
        if (landPrefabs == null || landPrefabs.Count == 0 || segment.landSpawnPoint == null || segment.landSpawnPoint.childCount > 0)
            return;

        GameObject landPrefab = landPrefabs[landPrefabs.Count == 1 ? 0 : generator.Next(landPrefabs.Count)];
        if (landPrefab == null)
            return;

        Instantiate(landPrefab, segment.landSpawnPoint, false);
    }

    private void ClearGenerated()
    {
        foreach (TubeSegment segment in spawned)
        {
            if (segment == null) continue;

            segment.gameObject.SetActive(false);
            if (Application.isPlaying)
                Destroy(segment.gameObject);
            else
                DestroyImmediate(segment.gameObject);
        }

        spawned.Clear();
        globalPathPoints.Clear();
        globalPathRotations.Clear();
        CellGrid = null;
    }
}
