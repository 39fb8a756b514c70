/*
 * Places one grass patch and rebuilds it through the PointGrass renderer on the same GameObject.
 * ApplyPatch filters the supplied content entries down to the valid ones, moves and scales the
 * patch root, and sets the renderer's projection, fixed defaults, point count, seed and blade
 * meshes before calling BuildPoints as its last step. CacheReferences fills in any unassigned
 * references from this object, and every public entry point calls it first, so a component made by
 * Create or added in the editor works without manual wiring. A separate child root holds spawned
 * tree, rock and rubble objects.
 */
using MicahW.PointGrass;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Scripting.APIUpdating;

/// <summary>
/// These attributes make sure both components exist, so the GetComponent lookups in CacheReferences
/// find them.
/// </summary>
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(PointGrassRenderer))]
[MovedFrom(false, null, null, "VegetationPatchController")]
public sealed class PropPatchController : MonoBehaviour
{
    [Tooltip("Transform that receives the generated patch position, rotation, and scale.")]
    [SerializeField]
    private Transform patchRoot;

    [Tooltip("MeshFilter used as the distribution source for the point grass renderer.")]
    [SerializeField]
    private MeshFilter distributionMeshFilter;

    [Tooltip("Point grass renderer responsible for building and drawing the patch.")]
    [SerializeField]
    private PointGrassRenderer pointGrassRenderer;

    [Tooltip("Parent transform for spawned tree, rock, and rubble instances.")]
    [SerializeField]
    private Transform spawnedObjectsRoot;

    public PointGrassRenderer PointGrassRenderer => pointGrassRenderer;

    public Transform PatchRoot => patchRoot;

    private void Reset()
    {
        CacheReferences();
    }

    private void OnValidate()
    {
        CacheReferences();
    }

    /// <summary>
    /// Returns early without changing anything when a reference is missing, the mesh or entries are
    /// null or empty, or no entry is valid.
    /// </summary>
    public void ApplyPatch(
        Mesh distributionMesh,
        LayerMask projectionMask,
        Vector3 worldPosition,
        Quaternion worldRotation,
        float uniformScale,
        float pointCount,
        bool randomiseSeed,
        int seed,
        VegetationScatterEntry[] contentEntries,
        float[] densityWeights)
    {
        CacheReferences();

        if (!distributionMeshFilter || !pointGrassRenderer || !patchRoot)
        {
            return;
        }

        if (distributionMesh == null || contentEntries == null || contentEntries.Length == 0)
        {
            return;
        }

        // The first pass only counts valid entries so the three output arrays can be sized
        // exactly.
        int validCount = 0;
        for (int i = 0; i < contentEntries.Length; i++)
        {
            if (contentEntries[i].IsValid)
            {
                validCount++;
            }
        }

        if (validCount == 0)
        {
            return;
        }

        Mesh[] meshes = new Mesh[validCount];
        Material[] materials = new Material[validCount];
        float[] weights = new float[validCount];

        int writeIndex = 0;
        for (int i = 0; i < contentEntries.Length; i++)
        {
            VegetationScatterEntry entry = contentEntries[i];
            if (!entry.IsValid)
            {
                continue;
            }

            meshes[writeIndex] = entry.mesh;
            materials[writeIndex] = entry.material;
            // Weights are looked up by the entry's original index, not by its compacted position.
            // For entries [invalid, B, C] and weights [0.5, 0.2, -1], the result is [0.2, 0]:
            // negatives clamp to 0 and a missing weight becomes 1.
            weights[writeIndex] = densityWeights != null && i < densityWeights.Length
                ? Mathf.Max(0f, densityWeights[i])
                : 1f;
            writeIndex++;
        }

        distributionMeshFilter.sharedMesh = distributionMesh;
        patchRoot.SetPositionAndRotation(worldPosition, worldRotation);
        // The clamp keeps the scale positive, so a uniformScale of 0 or below gives 0.001.
        patchRoot.localScale = Vector3.one * Mathf.Max(0.001f, uniformScale);

        pointGrassRenderer.SetDistributionSource(distributionMeshFilter);
        pointGrassRenderer.SetProjection(PointGrassCommon.ProjectionType.RAYCAST, projectionMask);
        // Density, length, normal overwrite and shadow mode are fixed here and do not come from
        // the caller.
        pointGrassRenderer.SetDensity(false, 0.5f);
        pointGrassRenderer.SetLength(false, 0.25f, 1f);
        pointGrassRenderer.SetOverwriteNormal(false);
        pointGrassRenderer.SetShadowMode(ShadowCastingMode.Off);
        pointGrassRenderer.SetPointCount(pointCount, true);

        // With randomiseSeed set, the seed argument is ignored.
        if (randomiseSeed)
        {
            pointGrassRenderer.SetSeed(true);
        }
        else
        {
            pointGrassRenderer.SetSeed(seed);
        }

        // A single valid entry uses the single-mesh setters, so its weight is not used.
        if (meshes.Length == 1)
        {
            pointGrassRenderer.SetBladeMesh(meshes[0]);
            pointGrassRenderer.SetMaterial(materials[0]);
        }
        else
        {
            pointGrassRenderer.SetBladeMesh(meshes, weights, materials);
        }

        // This runs after every setting above, so the points are built from the new mesh,
        // transform and seed.
        pointGrassRenderer.BuildPoints();
    }

    /// <summary>
    /// References are cached here because AddComponent does not call Reset.
    /// </summary>
    public static PropPatchController Create(string objectName, Transform parent)
    {
        GameObject patchObject = new(objectName);
        if (parent)
        {
            patchObject.transform.SetParent(parent, false);
        }

        PropPatchController controller = patchObject.AddComponent<PropPatchController>();
        controller.CacheReferences();
        return controller;
    }

    /// <summary>
    /// Looks in the cached field, then for an existing child named "Spawned Objects", and creates
    /// that child only if both are missing.
    /// </summary>
    public Transform GetOrCreateSpawnedObjectsRoot()
    {
        CacheReferences();

        if (spawnedObjectsRoot)
        {
            return spawnedObjectsRoot;
        }

        Transform existingRoot = transform.Find("Spawned Objects");
        if (existingRoot)
        {
            spawnedObjectsRoot = existingRoot;
            return spawnedObjectsRoot;
        }

        GameObject spawnedRootObject = new("Spawned Objects");
        spawnedObjectsRoot = spawnedRootObject.transform;
        spawnedObjectsRoot.SetParent(transform, false);
        // The inverse scale is taken once, when the root is created. With a lossy scale of (2, 0,
        // 4) it becomes (0.5, 1, 0.25), so children keep about their own size on the non-zero
        // axes.
        spawnedObjectsRoot.localScale = GetInverseLossyScale(transform);
        return spawnedObjectsRoot;
    }

    /// <summary>
    /// This only fills empty references, so values assigned in the inspector are kept.
    /// </summary>
    private void CacheReferences()
    {
        if (!patchRoot)
        {
            patchRoot = transform;
        }

        if (!distributionMeshFilter)
        {
            distributionMeshFilter = GetComponent<MeshFilter>();
        }

        if (!pointGrassRenderer)
        {
            pointGrassRenderer = GetComponent<PointGrassRenderer>();
        }
    }

    /// <summary>
    /// An axis at about zero maps to 1 so that it never divides by zero.
    /// </summary>
    private static Vector3 GetInverseLossyScale(Transform target)
    {
        Vector3 lossyScale = target.lossyScale;
        return new Vector3(
            Mathf.Approximately(lossyScale.x, 0f) ? 1f : 1f / lossyScale.x,
            Mathf.Approximately(lossyScale.y, 0f) ? 1f : 1f / lossyScale.y,
            Mathf.Approximately(lossyScale.z, 0f) ? 1f : 1f / lossyScale.z);
    }
}
