/*
 * Generates scattered content patches (grass, optional flowers, then rock, tree and rubble
 * prefabs) inside a spawn area and parents them under a generated root. GeneratePatches checks the
 * setup, seeds one System.Random and picks a patch count. For each patch, TryCreatePatch samples
 * candidate positions, either by raycasting from a box in the spawn frame or by area-weighted
 * sampling of a surface mesh, and keeps the candidate farthest from patches already placed in this
 * run. It then builds a PropPatchController and places props by raycasting inside the distribution
 * mesh's footprint. Every random choice draws from that single generator, so reordering steps
 * changes the output for a fixed seed. The position list and the hit and overlap buffers are
 * shared across calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Scripting.APIUpdating;

[MovedFrom(false, null, null, "VegetationPatchSpawnArea")]
public sealed class PropPatchSpawnArea : MonoBehaviour
{
    /// <summary>
    /// Minimum distance between trees of the same patch, compared squared (25) in
    /// IsPlacementFarEnough. Trees in different patches are not checked against each other.
    /// </summary>
    private const float TreeMinimumSpacingMeters = 5f;
    /// <summary>
    /// Radius of the sphere tested at every placement ray origin; any masked collider other than
    /// the target surface inside it rejects that ray.
    /// </summary>
    private const float PlacementOriginOverlapRadiusMeters = 0.05f;

    [Header("Spawn Area")]
    [Tooltip("How the patch spawn frame is defined: from this transform, from a tube curve sample, or from a surface mesh sample.")]
    [SerializeField] private VegetationSpawnFrameMode spawnFrameMode;
    [Tooltip("Tube path used when Tube Curve mode is selected.")]
    [SerializeField] private TubePathBuilder tubePathBuilder;
    [Tooltip("Distance along the tube path used to evaluate the spawn frame.")]
    [SerializeField, Min(0f)] private float tubeDistance;
    [Tooltip("Local offset applied from the resolved spawn frame center.")]
    [SerializeField] private Vector3 frameLocalOffset;
    [Tooltip("Readable mesh used for Surface Mesh sampling mode.")]
    [SerializeField] private MeshFilter surfaceMeshFilter;
    [Tooltip("Offset applied outward from the sampled surface before projecting back onto the target geometry.")]
    [SerializeField, Min(0f)] private float surfaceNormalOffset = 0.25f;
    [Tooltip("Local box volume used to choose patch sample positions in Transform and Tube Curve modes.")]
    [SerializeField] private Vector3 localVolumeSize = new Vector3(12f, 1f, 12f);
    [Tooltip("Layers that grass projection and prop placement raycasts can hit.")]
    [SerializeField] private LayerMask projectionMask = ~0;
    [Tooltip("How far above the candidate sample point the prop placement raycast begins.")]
    [SerializeField, Min(0.01f)] private float raycastStartOffset = 2f;
    [Tooltip("Maximum distance checked when projecting a patch or prop placement onto the surface.")]
    [SerializeField, Min(0.1f)] private float raycastDistance = 24f;

    [Header("Content Profile")]
    [Tooltip("Profile containing the grass, flower, tree, rock, and rubble collections used for generated patches.")]
    [SerializeField] private PropPatchContentProfile contentProfile;

    [Header("Patch Count")]
    [Tooltip("How many grass patches to generate from this spawn area.")]
    [SerializeField] private MinMaxInt patchCountRange = new MinMaxInt(6, 12);

    [Header("Spacing Encouragement")]
    [Tooltip("Sample multiple candidate positions per patch and keep the one furthest from existing patches.")]
    [SerializeField] private bool encourageSpacing = true;
    [Tooltip("Number of candidate positions to evaluate per patch when spacing encouragement is enabled.")]
    [SerializeField, Min(1)] private int candidateSamplesPerPatch = 4;
    [Tooltip("How many candidate placement retries each tree, rock, or rubble prop gets before it is skipped.")]
    [SerializeField, Min(1)] private int propPlacementAttempts = 3;

    [Header("Generated")]
    [Tooltip("Optional root under which generated patch objects are created.")]
    [SerializeField] private Transform generatedRoot;

    [Header("Seed")]
    [Tooltip("Use a fixed random seed so regeneration produces deterministic results.")]
    [SerializeField] private bool useFixedSeed = true;
    [Tooltip("Seed used when fixed seed mode is enabled.")]
    [SerializeField] private int seed = 12345;

    /// <summary>
    /// Holds the positions of patches placed during the current GeneratePatches run and is used
    /// only to score spacing. It is cleared at the start of each run, so patches from earlier runs
    /// are not considered.
    /// </summary>
    private readonly List<Vector3> spawnedPatchPositions = new List<Vector3>();
    /// <summary>
    /// Shared by both raycast helpers; a ray keeps at most 16 hits and the contents are overwritten
    /// by the next query.
    /// </summary>
    private readonly RaycastHit[] placementHitBuffer = new RaycastHit[16];
    /// <summary>
    /// Shared overlap results; only the first 8 colliders found are examined.
    /// </summary>
    private readonly Collider[] overlapBuffer = new Collider[8];

    public PropPatchContentProfile ContentProfile => contentProfile;
    /// <summary>
    /// Uses Unity's object truth test, so a destroyed builder reads as false.
    /// </summary>
    public bool HasTubePathBuilder => tubePathBuilder;
    public bool HasSurfaceMesh => HasValidSurfaceMesh();
    public MeshFilter SurfaceMeshFilter => surfaceMeshFilter;
    public VegetationSpawnFrameMode SpawnFrameMode => spawnFrameMode;

    /// <summary>
    /// Result of a patch candidate search; holds the world-space hit point.
    /// </summary>
    private readonly struct PatchPlacement
    {
        public readonly Vector3 Position;

        public PatchPlacement(Vector3 position)
        {
            Position = position;
        }
    }

    /// <summary>
    /// Puts the frame mode, volume size and patch count back to their defaults when the component
    /// is reset.
    /// </summary>
    private void Reset()
    {
        spawnFrameMode = VegetationSpawnFrameMode.Transform;
        localVolumeSize = new Vector3(12f, 1f, 12f);
        patchCountRange = new MinMaxInt(6, 12);
    }

    /// <summary>
    /// Applies the same lower bounds that the generation code relies on, and lifts the patch count
    /// maximum up to the minimum so the range is never inverted.
    /// </summary>
    private void OnValidate()
    {
        localVolumeSize.x = Mathf.Max(0.01f, localVolumeSize.x);
        localVolumeSize.y = Mathf.Max(0.01f, localVolumeSize.y);
        localVolumeSize.z = Mathf.Max(0.01f, localVolumeSize.z);
        tubeDistance = Mathf.Max(0f, tubeDistance);
        surfaceNormalOffset = Mathf.Max(0f, surfaceNormalOffset);
        raycastStartOffset = Mathf.Max(0.01f, raycastStartOffset);
        raycastDistance = Mathf.Max(0.1f, raycastDistance);
        candidateSamplesPerPatch = Mathf.Max(1, candidateSamplesPerPatch);
        propPlacementAttempts = Mathf.Max(1, propPlacementAttempts);

        if (patchCountRange.max < patchCountRange.min)
        {
            patchCountRange.max = patchCountRange.min;
        }
    }

    /// <summary>
    /// Draws the sampling box in spawn-frame space. It is skipped in SurfaceMesh mode because that
    /// mode never uses the box.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        if (spawnFrameMode == VegetationSpawnFrameMode.SurfaceMesh)
        {
            return;
        }

        ResolveSpawnFrame(out Vector3 frameCenter, out Quaternion frameRotation);
        Gizmos.color = new Color(0.2f, 0.8f, 0.2f, 0.2f);
        Gizmos.matrix = Matrix4x4.TRS(frameCenter, frameRotation, Vector3.one);
        Gizmos.DrawCube(Vector3.zero, localVolumeSize);
        Gizmos.color = new Color(0.2f, 0.8f, 0.2f, 1f);
        Gizmos.DrawWireCube(Vector3.zero, localVolumeSize);
        // Restores the identity matrix so gizmos drawn afterwards are not drawn in this frame's
        // space.
        Gizmos.matrix = Matrix4x4.identity;
    }

    [ContextMenu("Generate Patches")]
    public void GeneratePatches()
    {
        // Runs before the validation checks, so the root exists even when generation bails out
        // with a warning.
        EnsureGeneratedRoot();

        if (spawnFrameMode == VegetationSpawnFrameMode.TubeCurve && !tubePathBuilder)
        {
            Debug.LogWarning("PropPatchSpawnArea: Tube curve frame mode requires a TubePathBuilder reference.", this);
            return;
        }

        if (spawnFrameMode == VegetationSpawnFrameMode.SurfaceMesh && !HasValidSurfaceMesh())
        {
            Debug.LogWarning("PropPatchSpawnArea: Surface mesh mode requires a MeshFilter with a readable mesh.", this);
            return;
        }

        if (!contentProfile)
        {
            Debug.LogWarning("PropPatchSpawnArea: No content profile assigned.", this);
            return;
        }

        if (contentProfile.distributionMeshes == null || contentProfile.distributionMeshes.Length == 0)
        {
            Debug.LogWarning("PropPatchSpawnArea: No distribution meshes assigned.", this);
            return;
        }

        // Grass is the only required collection; empty flower, tree, rock or rubble collections
        // simply yield nothing.
        if (!HasValidEntry(contentProfile.grassEntries))
        {
            Debug.LogWarning("PropPatchSpawnArea: No valid grass entries assigned.", this);
            return;
        }

        var prng = CreatePrng();
        // Example: a range of 6..12 gives between 6 and 12 patches, both ends included.
        int patchCount = NextIntInclusive(prng, patchCountRange.min, patchCountRange.max);

        spawnedPatchPositions.Clear();

        // A failed patch only logs a warning. The loop goes on, and because names use the loop
        // index, the generated names can skip numbers.
        for (int activePatchIndex = 0; activePatchIndex < patchCount; activePatchIndex++)
        {
            if (!TryCreatePatch(prng, activePatchIndex))
            {
                Debug.LogWarning(
                    $"PropPatchSpawnArea: Failed to place patch {activePatchIndex}.",
                    this);
            }
        }
    }

    [ContextMenu("Clear Generated Patches")]
    public void ClearGeneratedPatches()
    {
        EnsureGeneratedRoot();

        spawnedPatchPositions.Clear();

        for (int i = generatedRoot.childCount - 1; i >= 0; i--)
        {
            Transform child = generatedRoot.GetChild(i);
            if (!child)
            {
                continue;
            }

            if (Application.isPlaying)
            {
                Destroy(child.gameObject);
            }
            else
            {
                DestroyImmediate(child.gameObject);
            }
        }
    }

    [ContextMenu("Regenerate Patches")]
    public void RegeneratePatches()
    {
        ClearGeneratedPatches();
        GeneratePatches();
    }

    /// <summary>
    /// Always switches to fixed-seed mode. A null mesh filter keeps the current one, and the frame
    /// mode is left unchanged, so this must be called before GeneratePatches to take effect.
    /// </summary>
    public void ConfigureRuntimeGeneration(
        PropPatchContentProfile profile,
        int fixedSeed,
        MeshFilter targetSurfaceMeshFilter = null)
    {
        if (targetSurfaceMeshFilter)
        {
            surfaceMeshFilter = targetSurfaceMeshFilter;
        }

        contentProfile = profile;
        useFixedSeed = true;
        seed = fixedSeed;
    }

    /// <summary>
    /// Fixed draw order: candidate samples, mesh, grass entry, scale, density, flower density,
    /// rotation, patch seed, flowers, then rocks, trees and rubble. Nothing is created until every
    /// content check has passed.
    /// </summary>
    private bool TryCreatePatch(System.Random prng, int patchIndex)
    {
        int sampleAttempts = encourageSpacing ? Mathf.Max(1, candidateSamplesPerPatch) : 1;
        bool foundPlacement = false;
        float bestScore = float.NegativeInfinity;
        PatchPlacement bestPlacement = default;

        for (int attempt = 0; attempt < sampleAttempts; attempt++)
        {
            if (!TryGetPlacement(prng, out PatchPlacement placement))
            {
                continue;
            }

            // Example: a candidate whose nearest earlier patch is 4 units away scores 16 and beats
            // one that scores 9 (3 units). For the first patch every score is 0, so the first
            // successful candidate wins.
            float score = ScorePlacement(placement.Position);
            if (!foundPlacement || score > bestScore)
            {
                foundPlacement = true;
                bestScore = score;
                bestPlacement = placement;
            }
        }

        if (!foundPlacement)
        {
            return false;
        }

        // Returning here still counts as a failed patch; no controller exists yet and the position
        // is not recorded.
        Mesh distributionMesh = GetRandomAssignedMesh(contentProfile.distributionMeshes, prng);
        if (distributionMesh == null)
        {
            return false;
        }

        VegetationScatterEntry grassEntry = GetRandomValidEntry(contentProfile.grassEntries, prng);
        if (!grassEntry.IsValid)
        {
            return false;
        }

        float scale = contentProfile.uniformScaleRange.RandomValue(prng);
        float pointDensity = contentProfile.pointCountRange.RandomValue(prng);
        float flowerDensity = contentProfile.flowerDensityRange.RandomValue(prng);
        float rotationDegrees = contentProfile.rotationDegreesRange.RandomValue(prng);
        Quaternion rotation = GetPatchRotation(rotationDegrees);
        // Next excludes its upper bound, so int.MaxValue itself is never produced.
        int patchSeed = prng.Next(int.MinValue, int.MaxValue);

        // contentEntries always contains at least the grass entry, so the empty check below only
        // guards against that changing.
        BuildPatchContent(prng, grassEntry, flowerDensity, out VegetationScatterEntry[] contentEntries, out float[] densityWeights);
        if (contentEntries == null || contentEntries.Length == 0)
        {
            return false;
        }

        PropPatchController patchController = PropPatchController.Create($"PropPatch_{patchIndex:000}", generatedRoot);
        patchController.ApplyPatch(
            distributionMesh,
            projectionMask,
            bestPlacement.Position,
            rotation,
            scale,
            pointDensity,
            false,
            patchSeed,
            contentEntries,
            densityWeights);

        // Rocks, then trees, then rubble. Each new prop's collider can block later rays through
        // the overlap check if its layer is in projectionMask.
        SpawnPropSetForPatch(
            prng,
            patchController,
            distributionMesh,
            bestPlacement.Position,
            rotation,
            scale,
            contentProfile.rockEntries,
            contentProfile.rockCountRange);

        // Fresh per patch, so the tree spacing rule only applies within this patch.
        List<Vector3> placedTreePositions = new List<Vector3>(8);
        SpawnPropSetForPatch(
            prng,
            patchController,
            distributionMesh,
            bestPlacement.Position,
            rotation,
            scale,
            contentProfile.treeEntries,
            contentProfile.treeCountRange,
            placedTreePositions,
            TreeMinimumSpacingMeters);

        SpawnPropSetForPatch(
            prng,
            patchController,
            distributionMesh,
            bestPlacement.Position,
            rotation,
            scale,
            contentProfile.rubbleEntries,
            contentProfile.rubbleCountRange);

        // Recorded only on success, so failed patches do not repel later ones.
        spawnedPatchPositions.Add(bestPlacement.Position);
        return true;
    }

    /// <summary>
    /// Makes up to 12 random samples in the frame box and casts from each one along the frame's
    /// down axis. The first masked collider hit is accepted; unlike the surface path, there is no
    /// overlap test and no target-collider check.
    /// </summary>
    private bool TryGetPlacement(System.Random prng, out PatchPlacement placement)
    {
        if (spawnFrameMode == VegetationSpawnFrameMode.SurfaceMesh)
        {
            return TryGetSurfacePlacement(prng, out placement);
        }

        ResolveSpawnFrame(out Vector3 frameCenter, out Quaternion frameRotation);

        Vector3 patchDown = -(frameRotation * Vector3.up);

        for (int i = 0; i < 12; i++)
        {
            Vector3 localSample = new Vector3(
                NextFloat(prng, -localVolumeSize.x * 0.5f, localVolumeSize.x * 0.5f),
                NextFloat(prng, -localVolumeSize.y * 0.5f, localVolumeSize.y * 0.5f),
                NextFloat(prng, -localVolumeSize.z * 0.5f, localVolumeSize.z * 0.5f));

            Vector3 worldSample = frameCenter + frameRotation * localSample;
            // Subtracting the down vector moves the origin raycastStartOffset up along the frame's
            // up axis.
            Vector3 rayOrigin = worldSample - patchDown * raycastStartOffset;
            if (!Physics.Raycast(
                    rayOrigin,
                    patchDown,
                    out RaycastHit hit,
                    raycastDistance,
                    projectionMask,
                    QueryTriggerInteraction.Ignore))
            {
                continue;
            }

            placement = new PatchPlacement(hit.point);
            return true;
        }

        placement = default;
        return false;
    }

    /// <summary>
    /// Samples a point and face normal on the surface mesh, backs off along the normal, and casts
    /// back toward the surface. The hit only counts if the nearest collider is the mesh's own.
    /// </summary>
    private bool TryGetSurfacePlacement(System.Random prng, out PatchPlacement placement)
    {
        for (int i = 0; i < 12; i++)
        {
            if (!TryGetRandomSurfaceSample(prng, out Vector3 surfacePoint, out Vector3 surfaceNormal))
            {
                continue;
            }

            // Probing along the sampled normal, not world up, lets patches land on walls and
            // ceilings of the mesh.
            Vector3 probeDirection = surfaceNormal;
            Vector3 downDirection = -probeDirection;
            Vector3 offsetSurfacePoint = surfacePoint + probeDirection * surfaceNormalOffset;
            Vector3 rayOrigin = offsetSurfacePoint + probeDirection * raycastStartOffset;
            if (!TryRaycastSurfacePlacement(rayOrigin, downDirection, out RaycastHit hit))
            {
                continue;
            }

            placement = new PatchPlacement(hit.point);
            return true;
        }

        placement = default;
        return false;
    }

    /// <summary>
    /// Returns the squared distance to the nearest patch already placed; squaring preserves the
    /// ordering without a square root. It returns 0 when spacing is off or no patch exists yet.
    /// </summary>
    private float ScorePlacement(Vector3 position)
    {
        if (!encourageSpacing || spawnedPatchPositions.Count == 0)
        {
            return 0f;
        }

        float closestSqrDistance = float.PositiveInfinity;
        for (int i = 0; i < spawnedPatchPositions.Count; i++)
        {
            float sqrDistance = (position - spawnedPatchPositions[i]).sqrMagnitude;
            if (sqrDistance < closestSqrDistance)
            {
                closestSqrDistance = sqrDistance;
            }
        }

        return closestSqrDistance;
    }

    /// <summary>
    /// Tries to place a random number of props from one collection around a patch. Each count slot
    /// gets up to propPlacementAttempts rays, and a failed slot is skipped rather than retried, so
    /// fewer props than the drawn count can appear.
    /// </summary>
    private void SpawnPropSetForPatch(
        System.Random prng,
        PropPatchController patchController,
        Mesh distributionMesh,
        Vector3 patchPosition,
        Quaternion patchRotation,
        float patchScale,
        PropScatterEntry[] propEntries,
        MinMaxInt propCountRange,
        List<Vector3> placedPositions = null,
        float minimumSpacingMeters = 0f)
    {
        if (!patchController ||
            !contentProfile ||
            !HasValidPropEntry(propEntries))
        {
            return;
        }

        int spawnCount = NextIntInclusive(prng, propCountRange.min, propCountRange.max);
        if (spawnCount <= 0)
        {
            return;
        }

        Transform spawnParent = patchController.GetOrCreateSpawnedObjectsRoot();
        Vector3 patchUp = patchRotation * Vector3.up;
        Vector3 patchDown = -patchUp;
        // Only the X and Z extents of the mesh's local bounds are used, and the bounds center is
        // ignored. Example: extents (3, 0.5, 2) at patch scale 1.5 give a rectangle of ±4.5 by ±3
        // around the patch position.
        Bounds localBounds = distributionMesh ? distributionMesh.bounds : new Bounds(Vector3.zero, Vector3.one);
        Vector3 scaledExtents = localBounds.extents * Mathf.Max(0.001f, patchScale);

        for (int propIndex = 0; propIndex < spawnCount; propIndex++)
        {
            if (!TryGetPropPlacement(
                    prng,
                    patchPosition,
                    patchRotation,
                    scaledExtents,
                    patchUp,
                    patchDown,
                    out RaycastHit hit))
            {
                continue;
            }

            // A tree that lands too close to another is dropped, not re-sampled.
            if (!IsPlacementFarEnough(hit.point, placedPositions, minimumSpacingMeters))
            {
                continue;
            }

            // The entry is drawn only after a valid hit, so rejected slots consume fewer random
            // draws.
            PropScatterEntry propEntry = GetRandomValidPropEntry(propEntries, prng);
            if (!propEntry.IsValid)
            {
                continue;
            }

            // The yaw spins around the hit normal when aligning to the surface, and around the
            // patch up axis otherwise.
            Quaternion yawRotation = Quaternion.AngleAxis(propEntry.yawDegreesRange.RandomValue(prng), propEntry.alignToSurfaceNormal ? hit.normal : patchUp);
            // FromToRotation first tilts world up onto the surface normal, and the yaw around that
            // normal is then applied on top.
            Quaternion placementRotation = propEntry.alignToSurfaceNormal
                ? yawRotation * Quaternion.FromToRotation(Vector3.up, hit.normal)
                : yawRotation;
            GameObject spawnedProp = Instantiate(propEntry.prefab, hit.point, placementRotation, spawnParent);
            float prefabScale = propEntry.uniformScaleRange.RandomValue(prng);
            // Overwrites the prefab's own local scale with a uniform value, floored at 0.001.
            spawnedProp.transform.localScale = Vector3.one * Mathf.Max(0.001f, prefabScale);
            // Pushes the new transform to physics so the next overlap and raycast in this same
            // loop see the prop's collider.
            Physics.SyncTransforms();
            // Only the tree call passes a list, so only trees are spaced.
            placedPositions?.Add(hit.point);
        }
    }

    /// <summary>
    /// Uses a strict less-than, so a candidate exactly at the minimum spacing passes. A null or
    /// empty list, or spacing of 0 or less, disables the check.
    /// </summary>
    private static bool IsPlacementFarEnough(Vector3 candidatePosition, List<Vector3> placedPositions, float minimumSpacingMeters)
    {
        if (placedPositions == null || placedPositions.Count == 0 || minimumSpacingMeters <= 0f)
        {
            return true;
        }

        float minimumSqrDistance = minimumSpacingMeters * minimumSpacingMeters;
        for (int i = 0; i < placedPositions.Count; i++)
        {
            if ((candidatePosition - placedPositions[i]).sqrMagnitude < minimumSqrDistance)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Builds parallel arrays with grass first at weight 1, then each chosen flower at the shared
    /// flowerDensity weight. Example: 2 flowers drawn from 5 valid ones give 3 entries with weights
    /// [1, d, d]; the flowers are distinct.
    /// </summary>
    private void BuildPatchContent(
        System.Random prng,
        VegetationScatterEntry grassEntry,
        float flowerDensity,
        out VegetationScatterEntry[] contentEntries,
        out float[] densityWeights)
    {
        List<VegetationScatterEntry> selectedEntries = new List<VegetationScatterEntry> { grassEntry };
        List<float> selectedWeights = new List<float> { 1f };

        int flowerEntryCount = contentProfile
            ? NextIntInclusive(prng, contentProfile.flowerEntryCountRange.min, contentProfile.flowerEntryCountRange.max)
            : 0;
        if (flowerEntryCount > 0 && TryGetRandomValidEntries(contentProfile.flowerEntries, prng, flowerEntryCount, out List<VegetationScatterEntry> flowerEntries))
        {
            for (int i = 0; i < flowerEntries.Count; i++)
            {
                selectedEntries.Add(flowerEntries[i]);
                selectedWeights.Add(flowerDensity);
            }
        }

        contentEntries = selectedEntries.ToArray();
        densityWeights = selectedWeights.ToArray();
    }

    /// <summary>
    /// Samples on the patch plane (local Y is 0) within the scaled extents and casts down from
    /// raycastStartOffset above along the patch axis.
    /// </summary>
    private bool TryGetPropPlacement(
        System.Random prng,
        Vector3 patchPosition,
        Quaternion patchRotation,
        Vector3 scaledExtents,
        Vector3 patchUp,
        Vector3 patchDown,
        out RaycastHit hit)
    {
        int attemptCount = Mathf.Max(1, propPlacementAttempts);
        for (int attempt = 0; attempt < attemptCount; attempt++)
        {
            Vector3 localSample = new Vector3(
                NextFloat(prng, -scaledExtents.x, scaledExtents.x),
                0f,
                NextFloat(prng, -scaledExtents.z, scaledExtents.z));

            Vector3 candidatePosition = patchPosition + patchRotation * localSample;
            Vector3 rayOrigin = candidatePosition + patchUp * raycastStartOffset;
            if (!TryRaycastPropPlacement(rayOrigin, patchDown, out hit))
            {
                continue;
            }

            return true;
        }

        hit = default;
        return false;
    }

    /// <summary>
    /// With no surface mesh filter assigned, the nearest masked hit is accepted whatever it is.
    /// With one assigned, the nearest hit must be the target collider.
    /// </summary>
    private bool TryRaycastPropPlacement(Vector3 rayOrigin, Vector3 downDirection, out RaycastHit hit)
    {
        hit = default;

        // Reject the candidate if a non-target collider is overlapping the ray origin
        // (e.g. the ray starts inside another prop). Catches overlaps the vertical ray
        // would miss when the origin sits just under a neighboring collider's edge.
        if (HasBlockingPlacementOverlap(rayOrigin))
        {
            return false;
        }

        int hitCount = Physics.RaycastNonAlloc(
            rayOrigin,
            downDirection,
            placementHitBuffer,
            raycastDistance,
            projectionMask,
            QueryTriggerInteraction.Ignore);
        if (hitCount <= 0)
        {
            return false;
        }

        // RaycastNonAlloc does not return hits in distance order, so the nearest-hit rule below
        // depends on this sort.
        SortHitsByDistance(placementHitBuffer, hitCount);

        for (int i = 0; i < hitCount; i++)
        {
            RaycastHit candidateHit = placementHitBuffer[i];
            if (!candidateHit.collider)
            {
                continue;
            }

            // Target surface must be the closest hit along the ray; a non-target
            // collider in front would mean an object is floating above it.
            if (surfaceMeshFilter && !IsTargetSurfaceCollider(candidateHit.collider))
            {
                return false;
            }

            hit = candidateHit;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Reuses an existing direct child with either name before creating one. The new root is
    /// parented with local identity, so it sits at this object's pose.
    /// </summary>
    private void EnsureGeneratedRoot()
    {
        if (generatedRoot)
        {
            return;
        }

        Transform existingRoot = transform.Find("Generated Prop Patches");
        if (!existingRoot)
        {
            existingRoot = transform.Find("Generated Vegetation Patches");
        }
        if (existingRoot)
        {
            generatedRoot = existingRoot;
            return;
        }

        GameObject rootObject = new GameObject("Generated Prop Patches");
        generatedRoot = rootObject.transform;
        generatedRoot.SetParent(transform, false);
    }

    /// <summary>
    /// Surface mode yaws around world up only. The other modes rotate around the profile's axis,
    /// falling back to up when that axis is near zero length, inside the frame rotation.
    /// </summary>
    private Quaternion GetPatchRotation(float rotationDegrees)
    {
        if (spawnFrameMode == VegetationSpawnFrameMode.SurfaceMesh)
        {
            return Quaternion.AngleAxis(rotationDegrees, Vector3.up);
        }

        ResolveSpawnFrame(out _, out Quaternion frameRotation);
        Vector3 rotationAxis = contentProfile && contentProfile.rotationAxis.sqrMagnitude > 0.0001f
            ? contentProfile.rotationAxis.normalized
            : Vector3.up;
        return frameRotation * Quaternion.AngleAxis(rotationDegrees, rotationAxis);
    }

    /// <summary>
    /// TubeCurve without a builder falls back to this transform's pose. The local offset is applied
    /// afterwards in every case.
    /// </summary>
    private void ResolveSpawnFrame(out Vector3 frameCenter, out Quaternion frameRotation)
    {
        frameCenter = transform.position;
        frameRotation = transform.rotation;

        if (spawnFrameMode == VegetationSpawnFrameMode.TubeCurve &&
            tubePathBuilder)
        {
            tubePathBuilder.GetTubeCenterAtDistance(tubeDistance, out frameCenter, out frameRotation);
        }

        frameCenter += frameRotation * frameLocalOffset;
    }

    /// <summary>
    /// Same scheme as TryRaycastPropPlacement, except the target check always runs, so without a
    /// surface mesh filter every hit is rejected.
    /// </summary>
    private bool TryRaycastSurfacePlacement(Vector3 rayOrigin, Vector3 downDirection, out RaycastHit hit)
    {
        hit = default;

        // Reject the attempt if a non-target collider overlaps the ray origin
        // (e.g. the ray starts inside another prop). Catches overlaps the vertical
        // ray would miss when the origin sits just under a neighboring collider's edge.
        if (HasBlockingPlacementOverlap(rayOrigin))
        {
            return false;
        }

        int hitCount = Physics.RaycastNonAlloc(
            rayOrigin,
            downDirection,
            placementHitBuffer,
            raycastDistance,
            projectionMask,
            QueryTriggerInteraction.Ignore);
        if (hitCount <= 0)
        {
            return false;
        }

        SortHitsByDistance(placementHitBuffer, hitCount);

        for (int i = 0; i < hitCount; i++)
        {
            RaycastHit candidateHit = placementHitBuffer[i];
            if (!candidateHit.collider)
            {
                continue;
            }

            // Target surface must be the closest hit along the ray; a non-target
            // collider in front would mean an object is floating above it.
            if (!IsTargetSurfaceCollider(candidateHit.collider))
            {
                return false;
            }

            hit = candidateHit;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Requires a mesh with at least one index and one vertex. This is the gate GeneratePatches
    /// uses for surface mode.
    /// </summary>
    private bool HasValidSurfaceMesh()
    {
        if (!surfaceMeshFilter)
        {
            return false;
        }

        Mesh sharedMesh = surfaceMeshFilter.sharedMesh;
        return sharedMesh != null &&
               sharedMesh.triangles != null &&
               sharedMesh.triangles.Length > 0 &&
               sharedMesh.vertices != null &&
               sharedMesh.vertices.Length > 0;
    }

    /// <summary>
    /// Picks a triangle with probability proportional to its area using two passes, a total and
    /// then a cumulative walk. Example: areas 1 and 3 with a target of 2.5 select the second
    /// triangle. Triangles with bad indices or near-zero area are skipped in both passes, so they
    /// can never be chosen.
    /// </summary>
    private bool TryGetRandomSurfaceSample(System.Random prng, out Vector3 worldPosition, out Vector3 worldNormal)
    {
        worldPosition = default;
        worldNormal = Vector3.up;

        if (!surfaceMeshFilter)
        {
            return false;
        }

        Mesh sharedMesh = surfaceMeshFilter.sharedMesh;
        if (sharedMesh == null)
        {
            return false;
        }

        int[] triangles = sharedMesh.triangles;
        Vector3[] vertices = sharedMesh.vertices;
        if (triangles == null || vertices == null || triangles.Length < 3 || vertices.Length == 0)
        {
            return false;
        }

        float totalArea = 0f;
        for (int triangleStart = 0; triangleStart <= triangles.Length - 3; triangleStart += 3)
        {
            if (!TryGetTriangleArea(vertices, triangles, triangleStart, out float triangleArea))
            {
                continue;
            }

            totalArea += triangleArea;
        }

        if (totalArea <= 0.000001f)
        {
            return false;
        }

        float areaTarget = NextFloat(prng, 0f, totalArea);
        float accumulatedArea = 0f;
        int selectedTriangleStart = -1;

        for (int triangleStart = 0; triangleStart <= triangles.Length - 3; triangleStart += 3)
        {
            if (!TryGetTriangleArea(vertices, triangles, triangleStart, out float triangleArea))
            {
                continue;
            }

            accumulatedArea += triangleArea;
            if (areaTarget <= accumulatedArea)
            {
                selectedTriangleStart = triangleStart;
                break;
            }
        }

        // Covers the target ending slightly above the final accumulated sum because of float
        // rounding. The index and normal checks below still validate that fallback triangle.
        if (selectedTriangleStart < 0)
        {
            selectedTriangleStart = triangles.Length - 3;
        }

        int localVertexIndexA = triangles[selectedTriangleStart];
        int localVertexIndexB = triangles[selectedTriangleStart + 1];
        int localVertexIndexC = triangles[selectedTriangleStart + 2];
        if (localVertexIndexA < 0 ||
            localVertexIndexB < 0 ||
            localVertexIndexC < 0 ||
            localVertexIndexA >= vertices.Length ||
            localVertexIndexB >= vertices.Length ||
            localVertexIndexC >= vertices.Length)
        {
            return false;
        }

        Vector3 vertexA = vertices[localVertexIndexA];
        Vector3 vertexB = vertices[localVertexIndexB];
        Vector3 vertexC = vertices[localVertexIndexC];

        // The square root keeps samples uniform over the triangle's area, and the three weights
        // always sum to 1. Example: draws of 0.25 and 0.5 give sqrt 0.5, so the weights are 0.5,
        // 0.25 and 0.25.
        float baryA = Mathf.Sqrt((float)prng.NextDouble());
        float baryB = (float)prng.NextDouble();
        float weightA = 1f - baryA;
        float weightB = baryA * (1f - baryB);
        float weightC = baryA * baryB;

        Vector3 localPosition = weightA * vertexA + weightB * vertexB + weightC * vertexC;
        // The face normal comes from the winding order; the mesh's stored vertex normals are not
        // used.
        Vector3 localNormal = Vector3.Cross(vertexB - vertexA, vertexC - vertexA);
        float normalMagnitudeSq = localNormal.sqrMagnitude;
        if (normalMagnitudeSq <= 0.000001f)
        {
            return false;
        }

        localNormal *= 1f / Mathf.Sqrt(normalMagnitudeSq);

        // This local shadows the component's own transform and refers to the mesh filter's object.
        Transform transform = surfaceMeshFilter.transform;
        worldPosition = transform.TransformPoint(localPosition);
        worldNormal = transform.TransformDirection(localNormal).normalized;
        return worldNormal.sqrMagnitude > 0.000001f;
    }

    /// <summary>
    /// Matches by transform identity, so only a collider on the same GameObject as the MeshFilter
    /// counts; colliders on children do not.
    /// </summary>
    private bool IsTargetSurfaceCollider(Collider col)
        => col && surfaceMeshFilter && col.transform == surfaceMeshFilter.transform;

    /// <summary>
    /// Returns true as soon as any overlapping collider other than the target surface is found
    /// within the small sphere. Trigger colliders are ignored.
    /// </summary>
    private bool HasBlockingPlacementOverlap(Vector3 worldPosition)
    {
        int overlapCount = Physics.OverlapSphereNonAlloc(
            worldPosition,
            PlacementOriginOverlapRadiusMeters,
            overlapBuffer,
            projectionMask,
            QueryTriggerInteraction.Ignore);
        if (overlapCount <= 0)
        {
            return false;
        }

        for (int i = 0; i < overlapCount; i++)
        {
            Collider overlappedCollider = overlapBuffer[i];
            if (!overlappedCollider)
            {
                continue;
            }

            if (IsTargetSurfaceCollider(overlappedCollider))
            {
                continue;
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Insertion sort by ascending distance over only the first hitCount entries; at most 16 items,
    /// and equal distances keep their order.
    /// </summary>
    private static void SortHitsByDistance(RaycastHit[] hits, int hitCount)
    {
        for (int i = 1; i < hitCount; i++)
        {
            RaycastHit current = hits[i];
            int j = i - 1;

            while (j >= 0 && hits[j].distance > current.distance)
            {
                hits[j + 1] = hits[j];
                j--;
            }

            hits[j + 1] = current;
        }
    }

    /// <summary>
    /// Area is half the cross product's length. Example: (0,0,0), (2,0,0), (0,0,3) give a cross
    /// length of 6, so the area is 3. Callers step by 3 and keep triangleIndex + 2 inside the
    /// array.
    /// </summary>
    private static bool TryGetTriangleArea(Vector3[] vertices, int[] triangles, int triangleIndex, out float area)
    {
        area = 0f;

        int vertexIndexA = triangles[triangleIndex];
        int vertexIndexB = triangles[triangleIndex + 1];
        int vertexIndexC = triangles[triangleIndex + 2];
        if (vertexIndexA < 0 ||
            vertexIndexB < 0 ||
            vertexIndexC < 0 ||
            vertexIndexA >= vertices.Length ||
            vertexIndexB >= vertices.Length ||
            vertexIndexC >= vertices.Length)
        {
            return false;
        }

        Vector3 a = vertices[vertexIndexA];
        Vector3 b = vertices[vertexIndexB];
        Vector3 c = vertices[vertexIndexC];
        area = Vector3.Cross(b - a, c - a).magnitude * 0.5f;
        return area > 0.000001f;
    }

    /// <summary>
    /// A fixed seed repeats the random draws. Otherwise the tick count is mixed with the entity id
    /// hash.
    /// </summary>
    private System.Random CreatePrng()
    {
        int runtimeSeed = useFixedSeed
            ? seed
            : Environment.TickCount ^ GetEntityId().GetHashCode();

        return new System.Random(runtimeSeed);
    }

    /// <summary>
    /// Swaps an inverted range and returns min for a nearly empty one. NextDouble is below 1, so
    /// max itself is never returned.
    /// </summary>
    private static float NextFloat(System.Random prng, float min, float max)
    {
        if (max < min)
        {
            (min, max) = (max, min);
        }

        if (Mathf.Approximately(min, max))
        {
            return min;
        }

        return Mathf.Lerp(min, max, (float)prng.NextDouble());
    }

    /// <summary>
    /// The upper bound of Next is exclusive, hence the +1. Example: 6..12 calls Next(6, 13).
    /// </summary>
    private static int NextIntInclusive(System.Random prng, int min, int max)
    {
        if (max < min)
        {
            (min, max) = (max, min);
        }

        if (min == max)
        {
            return min;
        }

        return prng.Next(min, max + 1);
    }

    /// <summary>
    /// True when at least one entry reports IsValid.
    /// </summary>
    private static bool HasValidEntry(VegetationScatterEntry[] entries)
    {
        if (entries == null || entries.Length == 0)
        {
            return false;
        }

        for (int i = 0; i < entries.Length; i++)
        {
            if (entries[i].IsValid)
            {
                return true;
            }
        }

        return false;
    }

    private static bool HasValidPropEntry(PropScatterEntry[] entries)
    {
        if (entries == null || entries.Length == 0)
        {
            return false;
        }

        for (int i = 0; i < entries.Length; i++)
        {
            if (entries[i].IsValid)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Drops null or destroyed meshes and picks uniformly from the rest; returns null when none are
    /// left.
    /// </summary>
    private static Mesh GetRandomAssignedMesh(Mesh[] meshes, System.Random prng)
    {
        if (meshes == null || meshes.Length == 0)
        {
            return null;
        }

        List<Mesh> validMeshes = new List<Mesh>();
        for (int i = 0; i < meshes.Length; i++)
        {
            if (meshes[i])
            {
                validMeshes.Add(meshes[i]);
            }
        }

        if (validMeshes.Count == 0)
        {
            return null;
        }

        int index = prng.Next(0, validMeshes.Count);
        return validMeshes[index];
    }

    /// <summary>
    /// Returns default when nothing is valid, and callers test IsValid on the result.
    /// </summary>
    private static VegetationScatterEntry GetRandomValidEntry(VegetationScatterEntry[] entries, System.Random prng)
    {
        if (entries == null || entries.Length == 0)
        {
            return default;
        }

        List<VegetationScatterEntry> validEntries = new List<VegetationScatterEntry>();
        for (int i = 0; i < entries.Length; i++)
        {
            if (entries[i].IsValid)
            {
                validEntries.Add(entries[i]);
            }
        }

        if (validEntries.Count == 0)
        {
            return default;
        }

        int index = prng.Next(0, validEntries.Count);
        return validEntries[index];
    }

    private static PropScatterEntry GetRandomValidPropEntry(PropScatterEntry[] entries, System.Random prng)
    {
        if (entries == null || entries.Length == 0)
        {
            return default;
        }

        List<PropScatterEntry> validEntries = new List<PropScatterEntry>();
        for (int i = 0; i < entries.Length; i++)
        {
            if (entries[i].IsValid)
            {
                validEntries.Add(entries[i]);
            }
        }

        if (validEntries.Count == 0)
        {
            return default;
        }

        int index = prng.Next(0, validEntries.Count);
        return validEntries[index];
    }

    /// <summary>
    /// Picks without replacement by removing each chosen entry, so a request above the valid count
    /// is capped. Example: 7 requested from 5 valid entries yields 5.
    /// </summary>
    private static bool TryGetRandomValidEntries(
        VegetationScatterEntry[] entries,
        System.Random prng,
        int count,
        out List<VegetationScatterEntry> selectedEntries)
    {
        selectedEntries = null;

        if (entries == null || entries.Length == 0 || count <= 0)
        {
            return false;
        }

        List<VegetationScatterEntry> validEntries = new List<VegetationScatterEntry>();
        for (int i = 0; i < entries.Length; i++)
        {
            if (entries[i].IsValid)
            {
                validEntries.Add(entries[i]);
            }
        }

        if (validEntries.Count == 0)
        {
            return false;
        }

        int requestedCount = Mathf.Min(count, validEntries.Count);
        selectedEntries = new List<VegetationScatterEntry>(requestedCount);

        for (int i = 0; i < requestedCount; i++)
        {
            int index = prng.Next(0, validEntries.Count);
            selectedEntries.Add(validEntries[index]);
            validEntries.RemoveAt(index);
        }

        return selectedEntries.Count > 0;
    }
}
