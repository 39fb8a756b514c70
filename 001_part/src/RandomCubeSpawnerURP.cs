/*  RandomCubeSpawnerURP.cs
 *
 *  Usage:
 *  1. Drop onto an empty GameObject (this acts as the "Frame" by default).
 *  2. Optionally assign a Cube prefab in the inspector. If left null, runtime spawns a primitive Cube.
 *  3. Provide a list of Materials (prefer your URP Lit/Unlit materials). Instancing should be enabled on them.
 *  4. Adjust “WorldSize” (20×5×20), Min/Max spawn scales, and Min/Max rotations.
 *  5. Click “Spawn Now (Reset)” (context menu on component).
 *  6. Use “Clear All Spawned” to tidy up.
 */

using UnityEngine;
using System.Collections.Generic;

public class RandomCubeSpawnerURP : MonoBehaviour
{
    [Header("Spawn Frame (World-Space Limits)")]
    [Tooltip("Pivot that defines the spawn box’s center & rotation. Its transform can be parented/scaled/rotated.\nThe Size below is interpreted as WORLD SIZE (meters), independent of this transform’s scale.")]
    [SerializeField] private Transform frame;
    [SerializeField] private Vector3 worldSize = new Vector3(20f, 5f, 20f);

    [Header("Batch Settings")]
    [SerializeField] private int count = 25;
    [SerializeField] private Vector3 minWorldSize = new Vector3(0.5f, 0.5f, 0.5f);
    [SerializeField] private Vector3 maxWorldSize = new Vector3(3.0f, 3.0f, 3.0f);
    [SerializeField] private Vector3 minEulerWorld = new Vector3(0f, 0f, 0f);
    [SerializeField] private Vector3 maxEulerWorld = new Vector3(0f, 360f, 0f);

    [Header("Cube Prefab / Parenting")]
    [Tooltip("If null, a default Cube primitive will be created.")]
    [SerializeField] private GameObject cubePrefab;
    [Tooltip("All cubes will be parented here. If null, uses this transform.")]
    [SerializeField] private Transform parentForCubes;

    [Header("URP Materials")]
    [Tooltip("Pick will be random per cube. Instancing should be ON on each material.")]
    [SerializeField] private List<Material> urpMaterials = new List<Material>();

    [Header("Overlap (Non-Alloc)")]
    [SerializeField] private bool preventOverlap = false;
    [SerializeField] private float overlapPadding = 0.05f;
    [SerializeField] private LayerMask overlapMask = ~0;
    [SerializeField] private int maxPlacementAttemptsPerCube = 20;

    // Reusable buffers to avoid GC
    private static readonly Collider[] _overlapBuffer = new Collider[16];

    private void Reset()
    {
        if (frame == null) frame = transform;
        if (parentForCubes == null) parentForCubes = transform;
    }

    private void OnValidate()
    {
        count = Mathf.Max(0, count);
        worldSize = MaxVec(worldSize, 0.001f);
        minWorldSize = MaxVec(minWorldSize, 0.01f);
        maxWorldSize = new Vector3(
            Mathf.Max(minWorldSize.x, maxWorldSize.x),
            Mathf.Max(minWorldSize.y, maxWorldSize.y),
            Mathf.Max(minWorldSize.z, maxWorldSize.z)
        );
        maxPlacementAttemptsPerCube = Mathf.Max(1, maxPlacementAttemptsPerCube);
    }

    private static Vector3 MaxVec(Vector3 v, float min)
    {
        return new Vector3(Mathf.Max(min, v.x), Mathf.Max(min, v.y), Mathf.Max(min, v.z));
    }

    private void OnDrawGizmosSelected()
    {
        if (frame == null) frame = transform;

        // Draw translucent worldSize box around the frame, aligned to frame rotation.
        Gizmos.color = new Color(0.1f, 0.6f, 1f, 0.25f);
        Matrix4x4 m = Matrix4x4.TRS(frame.position, frame.rotation, Vector3.one);
        Gizmos.matrix = m;
        Gizmos.DrawCube(Vector3.zero, worldSize);
        // Solid wire
        Gizmos.color = new Color(0.1f, 0.6f, 1f, 1f);
        Gizmos.DrawWireCube(Vector3.zero, worldSize);
        // restore
        Gizmos.matrix = Matrix4x4.identity;
    }

    [ContextMenu("Spawn Now (Reset)")]
    public void SpawnNowReset()
    {
        ClearAll();
        SpawnBatch(count);
    }

    [ContextMenu("Clear All Spawned")]
    public void ClearAll()
    {
        if (parentForCubes == null) return;

        for (int i = parentForCubes.childCount - 1; i >= 0; i--)
        {
            Transform child = parentForCubes.GetChild(i);
            if (child != null && child.name.StartsWith("Cube_", System.StringComparison.Ordinal))
            {
                if (Application.isPlaying)
                {
                    child.gameObject.SetActive(false);
                    Destroy(child.gameObject);
                }
                else
                {
                    DestroyImmediate(child.gameObject);
                }
            }
        }
    }

    public void SpawnBatch(int howMany)
    {
        if (frame == null) frame = transform;
        if (parentForCubes == null) parentForCubes = transform;

        // Convert our world-space box into the frame's parent local space,
        // so positions can be computed consistently in frame space.
        Vector3 localBoxSize = new Vector3(
            worldSize.x / Mathf.Max(1e-6f, frame.lossyScale.x),
            worldSize.y / Mathf.Max(1e-6f, frame.lossyScale.y),
            worldSize.z / Mathf.Max(1e-6f, frame.lossyScale.z)
        );

        for (int i = 0; i < howMany; i++)
        {
            TrySpawnOne(localBoxSize);
        }
    }

    private void TrySpawnOne(Vector3 localBoxSize)
    {
        // 1) Decide world scale for this cube
        float wx = Random.Range(minWorldSize.x, maxWorldSize.x);
        float wy = Random.Range(minWorldSize.y, maxWorldSize.y);
        float wz = Random.Range(minWorldSize.z, maxWorldSize.z);
        Vector3 worldScale = new Vector3(wx, wy, wz);

        // 2) Convert world scale to local scale relative to its eventual parent (parentForCubes)
        Transform parent = (parentForCubes != null) ? parentForCubes : transform;
        Vector3 parentWorldScale = parent.lossyScale;
        Vector3 localScale = new Vector3(
            worldScale.x / Mathf.Max(1e-6f, parentWorldScale.x),
            worldScale.y / Mathf.Max(1e-6f, parentWorldScale.y),
            worldScale.z / Mathf.Max(1e-6f, parentWorldScale.z)
        );

        // 3) Random world rotation (Euler range)
        Quaternion worldRot = Quaternion.Euler(
            Random.Range(minEulerWorld.x, maxEulerWorld.x),
            Random.Range(minEulerWorld.y, maxEulerWorld.y),
            Random.Range(minEulerWorld.z, maxEulerWorld.z)
        );

        // 4) Pick a random position inside the localBoxSize (then transform to world)
        // We operate in frame space for position sampling:
        int attempts = maxPlacementAttemptsPerCube;
        while (attempts-- > 0)
        {
            Vector3 localPos = new Vector3(
                Random.Range(-0.5f * localBoxSize.x, 0.5f * localBoxSize.x),
                Random.Range(-0.5f * localBoxSize.y, 0.5f * localBoxSize.y),
                Random.Range(-0.5f * localBoxSize.z, 0.5f * localBoxSize.z)
            );
            Vector3 worldPos = frame.TransformPoint(localPos);

            // Optional overlap avoidance via Physics.OverlapBoxNonAlloc
            if (preventOverlap && IsOverlapping(worldPos, worldRot, worldScale))
            {
                continue; // try again
            }

            // 5) Instantiate
            GameObject inst = CreateCube(worldPos, worldRot, localScale);
            ApplyMaterial(SelectMaterial(), inst, worldScale);
            return;
        }
    }

    private bool IsOverlapping(Vector3 worldPos, Quaternion worldRot, Vector3 worldScale)
    {
        // The Unity Cube primitive is 1x1x1 at scale 1. We treat “worldScale” as its world size.
        Vector3 halfExtents = 0.5f * worldScale + overlapPadding * Vector3.one;

        Physics.SyncTransforms();
        int hits = Physics.OverlapBoxNonAlloc(
            worldPos,
            halfExtents,
            _overlapBuffer,
            worldRot,
            overlapMask,
            QueryTriggerInteraction.Ignore
        );

        return hits > 0;
    }

    private GameObject CreateCube(Vector3 worldPos, Quaternion worldRot, Vector3 localScale)
    {
        GameObject go;

        if (cubePrefab != null)
        {
            go = Instantiate(cubePrefab, worldPos, worldRot, parentForCubes);
        }
        else
        {
            // Create primitive cube (BOX COLLIDER included)
            go = GameObject.CreatePrimitive(PrimitiveType.Cube);
            go.transform.SetPositionAndRotation(worldPos, worldRot);
            go.transform.SetParent(parentForCubes, true);
        }

        go.transform.localScale = localScale;
        go.name = $"Cube_{go.GetEntityId()}";

        return go;
    }

    private Material SelectMaterial()
    {
        if (urpMaterials == null || urpMaterials.Count == 0) return null;
        int idx = Random.Range(0, urpMaterials.Count);
        return urpMaterials[idx];
    }

    private void ApplyMaterial(Material mat, GameObject go, Vector3 worldScale)
    {
        if (mat == null) return;
        if (!go.TryGetComponent(out MeshRenderer mr)) return;

        mr.sharedMaterial = mat;

        // Set UV tiling via a MaterialPropertyBlock
        var mpb = new MaterialPropertyBlock();
        mr.GetPropertyBlock(mpb);

        // Basic tiling by world size: repeats ~1 unit per tile. Adjust factors as desired.
        Vector2 tiling = new Vector2(worldScale.x, worldScale.z);
        Vector4 st = new Vector4(tiling.x, tiling.y, 0f, 0f);

        // URP Lit uses "_BaseMap_ST", URP Unlit often uses "_MainTex_ST". We will set both.
        mpb.SetVector("_BaseMap_ST", st);
        mpb.SetVector("_MainTex_ST", st);

        mr.SetPropertyBlock(mpb);
    }
}
