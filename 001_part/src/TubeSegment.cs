using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// STANDALONE SEGMENT COMPONENT
/// 
/// True self-contained authoring unit for one tube segment.
/// 
/// Responsibilities (Stage 1):
/// - Authors endpoints (entryPoint / exitPoint) and intermediate guides.
/// - Bakes a localSpline path (points + orientations) suitable for a future builder.
/// - Stores and computes a per-segment cell template layout (local bands x local lanes).
/// - Holds metadata for graph wiring (segmentID / neighbourIDs).
/// 
/// Lane/template rules (LOCKED):
/// - Local lanes: 36, indexed 0..35.
/// - Lane occupancy: none are "permanent center". ALL 36 can receive obstacles.
/// - Grid coordinate: col = lane % 6 (0..5), row = lane / 6 (0..5), centered at (2.5, 2.5).
/// - Local offsets: each lane has a deterministic 2D offset on a 6x6 grid.
/// - Template data is stored per local band, per lane (no band concept across segments).
/// </summary>
[ExecuteAlways]
[DisallowMultipleComponent]
public class TubeSegment : MonoBehaviour
{
    // ================= AUTHORED ENDPOINTS =================

    [Header("Entry / Exit")] 
    public Transform entryPoint;
    
    public Transform exitPoint;
    
    public Transform landSpawnPoint;
    // ================= MESH COMPONENTS =================
    
    [Header("Mesh Components")] 
    
    public MeshCollider[] meshColliderRefs;

    // ================= AUTHORED PATH =================
    [Header("Guide Points")]
    [Tooltip("Total number of guides INCLUDING entry + exit. Example: 21.")]
    [Min(2)]
    public int guideCount = 21;

    [Tooltip("If true, curve segments place guides using a cubic bezier (recommended).")]
    public bool useBezierForCurves = true;

    [Tooltip("Tangent scale for bezier control points (curves only). Larger = wider arc.")]
    [Min(0f)]
    public float curveTangentScale = 0.5f;

    // ================= BAKED PATH (RUNTIME SOURCE) =================
    // Local-space: points are offsets from this tube's rest-local space.
    // The TubePathBuilder will later transform these into world/global space.
    public List<Vector3> localSplinePoints = new List<Vector3>();
    public List<Quaternion> localSplineRotations = new List<Quaternion>();

    // Proxy flag
    [Header("Proxy Settings")]
    public bool isProxy;

    // ================= METADATA ==========================
    [Header("Metadata")]
    public int segmentID = -1;
    
    public List<int> neighbourIDs = new List<int>(4);
    
    public List<Collider> proxyColliders = new List<Collider>();
    
    public TubeType tubeType = TubeType.Straight;
    
    public Transform[] guides;

    // ================= PULSE MATERIAL PARAMETERS =================
    [Header("Pulse Material")]
    public Renderer tubeRenderer;
    public bool pulseEnabled;
    public string pulsePropertyName = "_Position";
    public string pulseEnabledPropertyName = "_TogglePlusTexture";
    public string pulseEmissionColorPropertyName = "_EmissionColor";
    public Color emissionColor = Color.white;
    private int pulsePropertyID;
    private int pulseEnabledPropertyID;
    private int pulseEmissionColorID;
    private bool pulsePropertyValid;
    private bool pulseEnabledPropertyValid;
    private bool pulseEmissionColorValid;
    private MaterialPropertyBlock pulseBlock;

    // ================= CELL LAYOUT (AUTHORED / CACHED) =================
    [Header("Cell Layout (Auto Generated)")]
    [SerializeField]
    private int localBandCount = 0;

    [SerializeField]
    private SegmentCellTemplate[] cellTemplates;

    [SerializeField]
    private bool cellLayoutDebugDraw = false;

    [SerializeField]
    private float cellLayoutGizmoRadius = 5f;

    // ================= GIZMOS ============================
    [Header("Gizmos")]
    
    public Color splineColor     = Color.cyan;
    public Color guideColor      = Color.green;
    public Color entryExitColor  = Color.yellow;
    public Color gridColor       = Color.aliceBlue;
    public Color colliderColor   = new Color(1f, 0f, 0.2f, 0.2f);
    public float splineLineWidth = 5f;
    public float guideLineWidth  = 5f;
    public float sphereRadius    = 40f;

    private const string KEnvironmentLayerName = "Environment";
    private const string KEnvironmentTagName = "Environment";
    
  // ============================================================
    //  LIFECYCLE
    // ============================================================
    private void Awake()
    {
        if (isProxy) return;
        EnsurePulseSetup();
        ApplyPulseMaterialState();
    }

    private void OnEnable()
    {
        if (isProxy) return;
        EnsurePulseSetup();
        ApplyPulseMaterialState();
    }

    /// <summary>
    /// Rebuild guides from entryPoint + exitPoint and create intermediate guides.
    /// - For straight segments: intermediates lie on the straight line.
    /// - For curves: intermediates follow a cubic bezier "swell" controlled by handles.
    /// </summary>
    public void RebuildGuidesFromEndpoints()
    {
        if (entryPoint == null || exitPoint == null)
        {
            Debug.LogWarning($"TubeSegment[{name}]: Cannot rebuild guides (entryPoint/exitPoint missing).", this);
            return;
        }

        // Ensure endpoints are parented to this segment
        if (entryPoint.parent != transform) entryPoint.SetParent(transform, true);
        if (exitPoint.parent != transform) exitPoint.SetParent(transform, true);

        // Destroy old intermediate guides (keep entry/exit)
        DestroyIntermediateGuides();

        // Resize guides array
        if (guides == null || guides.Length != guideCount)
            guides = new Transform[guideCount];

        // Assign endpoints
        guides[0] = entryPoint;
        guides[guideCount - 1] = exitPoint;

        // Create intermediates as temporary transforms (no real nodes)
        for (int i = 1; i < guideCount - 1; i++)
        {
            guides[i] = CreateIntermediateGuideTransformOnly();
        }

        RenameAndReorderGuides();
        int envLayer = LayerMask.NameToLayer(KEnvironmentLayerName);
        bool canTagEnvironment = CanAssignTag(KEnvironmentTagName);
        ApplyEnvironmentTagAndLayer(entryPoint != null ? entryPoint.gameObject : null, envLayer, canTagEnvironment);
        ApplyEnvironmentTagAndLayer(exitPoint != null ? exitPoint.gameObject : null, envLayer, canTagEnvironment);
        ApplyEnvironmentTagAndLayer(gameObject, envLayer, canTagEnvironment);
        foreach (var col in meshColliderRefs)
            ApplyEnvironmentTagAndLayer(col != null ? col.gameObject : null, envLayer, canTagEnvironment);
        foreach (var guide in guides)
            ApplyEnvironmentTagAndLayer(guide != null ? guide.gameObject : null, envLayer, canTagEnvironment);

        // Place them depending on straight/curve
        if (tubeType == TubeType.Straight)
        {
            PlaceIntermediateGuides_Linear();
        }
        else
        {
            PlaceIntermediateGuides_Curve();
        }
    }

    private void DestroyIntermediateGuides()
    {
        if (guides == null || guides.Length == 0) return;
        foreach (var g in guides)
        {
            if (g == null) continue;
            if (g == entryPoint || g == exitPoint) continue; // never destroy endpoints
            if (Application.isPlaying)
                Destroy(g.gameObject);
            else
                DestroyImmediate(g.gameObject);
        }
    }
    
    private Transform CreateIntermediateGuideTransformOnly()
    {
        GameObject go = new GameObject("Guide_TMP");
        Transform t = go.transform;

        t.SetParent(transform, false);

        // Copy endpoint orientation/position as a neutral starting point.
        // Placement step will overwrite position/rotation as needed.
        t.SetLocalPositionAndRotation(entryPoint.localPosition, entryPoint.localRotation);

        t.localScale = Vector3.one;

        return t;
    }

    private void RenameAndReorderGuides()
    {
        if (guides == null || guides.Length == 0) return;

        int exitIndex = guides.Length - 1;

        for (int i = 0; i < guides.Length; i++)
        {
            Transform g = guides[i];
            if (g == null) continue;

            if (i == 0)
                g.name = $"Guide_{i:00}_Entry";
            else if (i == exitIndex)
                g.name = $"Guide_{i:00}_Exit";
            else
                g.name = $"Guide_{i:00}";

            // Force hierarchy order to match array
            g.SetSiblingIndex(i);
        }
    }

    private static void ApplyEnvironmentTagAndLayer(GameObject go, int envLayer, bool canTagEnvironment)
    {
        if (go == null) return;

        if (envLayer >= 0)
            go.layer = envLayer;

        if (canTagEnvironment)
        {
            go.tag = KEnvironmentTagName;
        }
    }

    private static bool CanAssignTag(string tagName)
    {
        if (string.IsNullOrEmpty(tagName)) return false;

        GameObject probe = new GameObject("TagProbe_TMP");
        try
        {
            probe.tag = tagName;
            return true;
        }
        catch
        {
            return false;
        }
        finally
        {
            DestroyImmediate(probe);
        }
    }
    
    // Linear placement assumes guides already exist with guideCount
    private void PlaceIntermediateGuides_Linear()
    {
        Vector3 start = entryPoint.localPosition;
        Vector3 end   = exitPoint.localPosition;

        Quaternion startRot = entryPoint.localRotation;
        Quaternion endRot   = exitPoint.localRotation;

        int total = guides.Length;

        for (int i = 1; i < total - 1; i++)
        {
            Transform t = guides[i];
            if (t == null) continue;

            float alpha = (float)i / (total - 1);

            t.SetLocalPositionAndRotation(Vector3.Lerp(start, end, alpha), Quaternion.Slerp(startRot, endRot, alpha));
        }
    }

    /// <summary>
    /// Cubic bezier placement that forms a swell between entry and exit guides.
    ///
    /// - Entry/Exit guides remain authoritative endpoints (doors).
    /// - Intermediate guides are placed along a cubic bezier using control points:
    ///     p0 = entry.position
    ///     p3 = exit.position
    ///     p1 = p0 + entry.forward * handleLength
    ///     p2 = p3 - exit.forward  * handleLength
    /// This creates a "wall exert" swell behind the endpoints.
    /// </summary>
    private void PlaceIntermediateGuides_Curve()
    {
        Vector3 p0 = entryPoint.localPosition;
        Vector3 p3 = exitPoint.localPosition;

        Vector3 delta = p3 - p0;
        float dist = delta.magnitude;
        if (dist <= 0.000001f)
        {
            PlaceIntermediateGuides_Linear();
            return;
        }

        Quaternion r0 = entryPoint.localRotation;
        Quaternion r1 = exitPoint.localRotation;

        Vector3 f0 = r0 * Vector3.forward;
        Vector3 f1 = r1 * Vector3.forward;

        // Swell behind entry and exit.
        float handle = dist * Mathf.Clamp01(curveTangentScale);

        Vector3 c1 = p0 + f0 * handle;
        Vector3 c2 = p3 - f1 * handle;

        int total = guides.Length;

        for (int i = 1; i < total - 1; i++)
        {
            Transform t = guides[i];
            if (t == null) continue;

            float u = (float)i / (float)(total - 1);

            if (!useBezierForCurves)
            {
                // Fallback: old behavior (straight lerp)
                t.SetLocalPositionAndRotation(Vector3.Lerp(p0, p3, u), Quaternion.Slerp(r0, r1, u));
                continue;
            }

            Vector3 pos = EvaluateCubicBezier(p0, c1, c2, p3, u);

            // Orientation: LookRotation tangent + smooth up vector.
            Vector3 tan = EvaluateCubicBezierTangent(p0, c1, c2, p3, u);
            float tanSqr =tan.sqrMagnitude;

            Quaternion rot;
            if (tanSqr <= 0.000001f)
            {
                rot = Quaternion.Slerp(r0, r1, u);
            }
            else
            {
                tan *= 1f / Mathf.Sqrt(tanSqr);
                Vector3 up0 = r0 * Vector3.up;
                Vector3 up1 = r1 * Vector3.up;
                Vector3 upMix = Vector3.Slerp(up0, up1, u);

                // Project up onto plane perpendicular to tangent to avoid twisting artifacts.
                upMix = Vector3.ProjectOnPlane(upMix, tan);
                float upSqr = upMix.sqrMagnitude;
                if (upSqr <= 0.000001f) upMix = Vector3.up;
                else upMix *= 1f / Mathf.Sqrt(upSqr);

                rot = Quaternion.LookRotation(tan, upMix);
            }

            t.SetLocalPositionAndRotation(pos, rot);
        }
    }

    private static Vector3 EvaluateCubicBezier(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
    {
        float mt = 1f - t;
        float t2 = t * t;
        float mt2 = mt * mt;
        float mt3 = mt2 * mt;
        float t3 = t2 * t;

        Vector3 a = mt3 * p0;
        Vector3 b = 3f * mt2 * t * p1;
        Vector3 c = 3f * mt * t2 * p2;
        Vector3 d = t3 * p3;

        return a + b + c + d;
    }

    private static Vector3 EvaluateCubicBezierTangent(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
    {
        float mt = 1f - t;
        float mt2 = mt * mt;
        float t2 = t * t;

        // B'(t) = 3(1-t)^2 (p1-p0) + 6(1-t)t (p2-p1) + 3t^2 (p3-p2)
        Vector3 a = 3f * mt2 * (p1 - p0);
        Vector3 b = 6f * mt * t * (p2 - p1);
        Vector3 c = 3f * t2 * (p3 - p2);

        return a + b + c;
    }
    // ============================================================
    //  PULSE MATERIAL HELPERS
    // ============================================================

    private void EnsurePulseSetup()
    {
        if (!string.IsNullOrEmpty(pulsePropertyName))
        {
            pulsePropertyID = Shader.PropertyToID(pulsePropertyName);
            pulsePropertyValid = true;
        }
        else
        {
            pulsePropertyValid = false;
        }

        if (!string.IsNullOrEmpty(pulseEnabledPropertyName))
        {
            pulseEnabledPropertyID = Shader.PropertyToID(pulseEnabledPropertyName);
            pulseEnabledPropertyValid = true;
        }
        else
        {
            pulseEnabledPropertyValid = false;
        }

        if (!string.IsNullOrEmpty(pulseEmissionColorPropertyName))
        {
            pulseEmissionColorID = Shader.PropertyToID(pulseEmissionColorPropertyName);
            pulseEmissionColorValid = true;
        }
        else
        {
            pulseEmissionColorValid = false;
        }

        if (tubeRenderer != null && pulseBlock == null)
            pulseBlock = new MaterialPropertyBlock();
    }

    /// <summary>
    /// Apply pulse parameters via MaterialPropertyBlock so the project shader receives them.
    /// </summary>
    public void SetPulse(float position01, bool isEnabled, Color color)
    {
        if (tubeRenderer == null) return;

        EnsurePulseSetup();
        if (pulseBlock == null) pulseBlock = new MaterialPropertyBlock();

        pulseEnabled = isEnabled;
        emissionColor = color;

        tubeRenderer.GetPropertyBlock(pulseBlock);

        if (pulseEnabledPropertyValid)
            pulseBlock.SetInt(pulseEnabledPropertyID, pulseEnabled ? 1 : 0);

        if (pulsePropertyValid)
            pulseBlock.SetFloat(pulsePropertyID, position01);

        if (pulseEmissionColorValid)
            pulseBlock.SetColor(pulseEmissionColorID, emissionColor);

        tubeRenderer.SetPropertyBlock(pulseBlock);
    }

    public void SetPulseEnabled(bool isEnabled)
    {
        pulseEnabled = isEnabled;
        ApplyPulseMaterialState();
    }

    private void ApplyPulseMaterialState()
    {
        if (tubeRenderer == null) return;
        EnsurePulseSetup();
        if (pulseBlock == null) pulseBlock = new MaterialPropertyBlock();

        tubeRenderer.GetPropertyBlock(pulseBlock);

        if (pulseEnabledPropertyValid)
            pulseBlock.SetInt(pulseEnabledPropertyID, pulseEnabled ? 1 : 0);

        if (pulseEmissionColorValid)
            pulseBlock.SetColor(pulseEmissionColorID, emissionColor);

        tubeRenderer.SetPropertyBlock(pulseBlock);
    }

    // ============================================================
    //  PATH BAKING (Author -> Bake)
    // ============================================================

    /// <summary>
    /// Bake localSplinePoints/localSplineRotations from the authored guides.
    /// - Points are offsets from this segment's rest-local space.
    /// - Rotations are stored relative to this segment transform.
    ///
    /// This produces a neutral, reusable path representation that a future runtime builder can use.
    /// </summary>
    public void BakeSplineFromGuides()
    {
        localSplinePoints.Clear();
        localSplineRotations.Clear();

        if (guides == null || guides.Length == 0)
            return;

        foreach (var guide in guides)
        {
            if (guide == null) continue;

            Vector3 localPoint = transform.InverseTransformPoint(guide.position);
            Quaternion localRotation = Quaternion.Inverse(transform.rotation) * guide.rotation;

            localSplinePoints.Add(localPoint);
            localSplineRotations.Add(localRotation);
        }
    }

    // ============================================================
    // TUBE PATH HELPERS (runtime authoring tools)
    // ============================================================

    public void EvaluateLocalPath(float t, out Vector3 localPos, out Quaternion localRot)
    {
        int pointCount = GetPathPointCount();
        if (pointCount < 2)
        {
            localPos = Vector3.zero;
            localRot = Quaternion.identity;
            return;
        }

        t = Mathf.Clamp01(t);
        float scaled = t * (pointCount - 1);
        int baseIndex = Mathf.FloorToInt(scaled);
        int nextIndex = Mathf.Clamp(baseIndex + 1, 0, pointCount - 1);
        float alpha = scaled - baseIndex;

        Vector3 p0 = GetLocalPathPoint(baseIndex);
        Vector3 p1 = GetLocalPathPoint(nextIndex);
        localPos = Vector3.Lerp(p0, p1, alpha);

        bool hasRotations = localSplineRotations != null && localSplineRotations.Count == pointCount;
        Quaternion r0 = hasRotations ? localSplineRotations[baseIndex] : Quaternion.identity;
        Quaternion r1 = hasRotations ? localSplineRotations[nextIndex] : Quaternion.identity;
        if (!hasRotations)
        {
            Vector3 d = p1 - p0;
            float dSqr = d.sqrMagnitude;
            if (dSqr <= 0.000001f) d = Vector3.forward;
            else d *= 1f / Mathf.Sqrt(dSqr);
            r0 = r1 = Quaternion.LookRotation(d, Vector3.up);
        }

        localRot = Quaternion.Slerp(r0, r1, alpha);
    }

    public void GetPathSample(float t, out Vector3 worldPos, out Quaternion worldRot)
    {
        Vector3 local;
        Quaternion localR;
        EvaluateLocalPath(t, out local, out localR);
        worldPos = transform.TransformPoint(local);
        worldRot = transform.rotation * localR;
    }

    private int GetPathPointCount()
    {
        if (localSplinePoints != null && localSplinePoints.Count > 0)
            return localSplinePoints.Count;

        return guides?.Length ?? 0;
    }

    private Vector3 GetLocalPathPoint(int index)
    {
        if (localSplinePoints != null && localSplinePoints.Count > index)
            return localSplinePoints[index];

        if (guides != null && guides.Length > index && guides[index] != null)
            return transform.InverseTransformPoint(guides[index].position);

        return Vector3.zero;
    }

    public void GetWorldSplinePoints(List<Vector3> buffer)
    {
        buffer.Clear();
        foreach (Vector3 local in localSplinePoints)
            buffer.Add(transform.TransformPoint(local));
    }

    public void GetWorldSplineRotations(List<Quaternion> buffer)
    {
        buffer.Clear();
        int count = localSplineRotations?.Count ?? 0;
        if (count == 0)
        {
            for (int i = 0; i < localSplinePoints.Count; i++)
                buffer.Add(transform.rotation);
        }
        else
        {
            for (int i = 0; i < count; i++)
                if (localSplineRotations != null) buffer.Add(transform.rotation * localSplineRotations[i]);
        }
    }


    
    // ============================================================
    //  NEIGHBOUR DATA
    // ============================================================

    /// <summary>
    /// Registers a neighbouring segment ID.
    /// Used when resolving which tubes this segment connects to.
    /// </summary>
    public void AddNeighbour(int id)
    {
        if (neighbourIDs == null)
            neighbourIDs = new List<int>(4);

        if (!neighbourIDs.Contains(id))
            neighbourIDs.Add(id);
    }

    // ============================================================
    //  LOCAL BAND CALCULATION
    // ============================================================

    private int CalculateLocalBandCount()
    {
        int pointCount = GetPathPointCount();
        if (pointCount < 2) return 0;

        // Guides define PAIRS — pairs define bands (segments of the tube)
        // Guide Pairs: [0–1],[1–2],[2–3],...           →  N-1 guides create N-1 bands
        if (tubeType == TubeType.Straight)
            return pointCount - 1;

        // Bezier curve: entry(0) → [k1,k2,k3,...,km] → exit(N-1)
        // localSplinePoints stores all guides: entry, intermediates, exit
        return pointCount - 1; // every consecutive pair is one band

    }

    // ============================================================
    //  CELL LAYOUT REBUILD
    // ============================================================
    public void RebuildCellLayout()
    {
        // Calculate how many local bands exist along this segment.
        int bandCount = CalculateLocalBandCount();
        localBandCount = bandCount;

        if (bandCount <= 0)
        {
            cellTemplates = Array.Empty<SegmentCellTemplate>();
            return;
        }

        int lanesPerBand = 36;
        cellTemplates = new SegmentCellTemplate[bandCount * lanesPerBand];

        for (int bandIndex = 0; bandIndex < bandCount; bandIndex++)
        {
            // Each band spans a portion of the segment's local path (0..1).
            float bandStartT = (float)bandIndex / (float)bandCount;
            float bandEndT   = (float)(bandIndex + 1) / (float)bandCount;

            for (int laneIndex = 0; laneIndex < lanesPerBand; laneIndex++)
            {
                int flatIndex = bandIndex * lanesPerBand + laneIndex;

                // Grid coordinate is always lane-derived.
                Vector2Int grid = TubeGridConfig.GetLaneGridCoordinate(laneIndex);

                // Local lane offset is read from the 6x6 table.
                Vector2 localOffset = TubeGridConfig.GetLaneLocalOffset(laneIndex);

                // Create the per-lane template entry for this local band.
                cellTemplates[flatIndex] = new SegmentCellTemplate
                {
                    localBandIndex = bandIndex,
                    laneIndex = laneIndex,
                    laneGridCoordinate = grid,
                    laneLocalOffset = localOffset,
                    bandStartT = bandStartT,
                    bandEndT = bandEndT,
                    allowEnemies = true,
                    allowObstacles = true,
                    allowPickups = true
                };
            }
        }
    }

    // ============================================================
    //  SCENE VIEW GIZMOS
    // ============================================================
    private void OnDrawGizmosSelected()
    {
        // --- Spline lines ---
        if (localSplinePoints != null && localSplinePoints.Count > 1)
        {
            Gizmos.color = splineColor;
            for (int i = 0; i < localSplinePoints.Count - 1; i++)
            {
                Vector3 p0 = transform.TransformPoint(localSplinePoints[i]);
                Vector3 p1 = transform.TransformPoint(localSplinePoints[i + 1]);
                Gizmos.DrawLine(p0, p1);
            }
        }
        // --- Guide lines (fallback when no spline is baked) ---
        else if (guides != null && guides.Length > 1)
        {
            Gizmos.color = guideColor;
            for (int i = 0; i < guides.Length - 1; i++)
            {
                Transform t0 = guides[i];
                Transform t1 = guides[i + 1];
                if (t0 == null || t1 == null) continue;
                Gizmos.DrawLine(t0.position, t1.position);
            }
        }

        // --- Cell template layout debug ---
        if (cellLayoutDebugDraw && cellTemplates != null && cellTemplates.Length > 0)
        {
            Gizmos.color = gridColor;

            foreach (SegmentCellTemplate template in cellTemplates)
            {
                float midT = 0.5f * (template.bandStartT + template.bandEndT);

                GetPathSample(midT, out Vector3 pathPos, out Quaternion pathRot);

                Vector3 localOffset =
                    new Vector3(template.laneLocalOffset.x, template.laneLocalOffset.y, 0f);

                Vector3 worldPos = pathPos + pathRot * localOffset;

                Gizmos.DrawSphere(worldPos, cellLayoutGizmoRadius);
            }
        }

        // --- Entry / Exit markers ---
        if (entryPoint == null || exitPoint == null) return;
        Vector3 dirEx = exitPoint.position - entryPoint.position;
        float distSqr = dirEx.sqrMagnitude;
        if (distSqr > 0.000001f)
            dirEx *= 1f / Mathf.Sqrt(distSqr);
        else
            dirEx = Vector3.forward;
        Vector3 exitSpawnPos = exitPoint.position - sphereRadius * dirEx;

        Gizmos.color = entryExitColor;
        Gizmos.DrawSphere(exitSpawnPos, sphereRadius);
    }
}
