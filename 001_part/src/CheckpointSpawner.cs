/*
 * Scatters checkpoint ring prefabs at random points inside an oriented box collider and keeps a
 * score shown on a text label. SpawnRingsInBox can clear earlier rings first, then instantiates
 * each ring under the spawn parent with the box's rotation. Each ring is given a reference back to
 * this spawner, and AddPoint raises the score and refreshes the label.
 */
using UnityEngine;
using TMPro;
using UnityEngine.Serialization;

public class CheckpointSpawner : MonoBehaviour
{
    [Header("UI / Score")]
    [SerializeField] private TMP_Text scoreTMP;
    [SerializeField] private int currentScore = 0;

    [Header("Spawn Settings")]
    [Tooltip("Prefab with a Collider set as Trigger and a CheckpointRing component.")]
    [SerializeField] private GameObject ringPrefab;

    [Tooltip("The oriented volume to spawn inside. Size and rotation are respected.")]
    [SerializeField] private BoxCollider targetBox;

    [Tooltip("Where spawned rings will be parented. Defaults to this transform.")]
    [SerializeField] private Transform spawnParent;

    [SerializeField, Min(1)] private int spawnCount = 10;
    [SerializeField] private bool clearOldOnSpawn = true;

    private void Awake() => UpdateLabel();

    private void OnValidate()
    {
        // OnValidate runs in the Editor when values change, so there spawnParent falls back to
        // this transform.
        if (!spawnParent) spawnParent = transform;
    }

    public void AddPoint(int amount = 1)
    {
        currentScore += amount;
        UpdateLabel();
    }

    [ContextMenu("Reset Score")]
    public void ResetScore()
    {
        currentScore = 0;
        UpdateLabel();
    }

    private void UpdateLabel()
    {
        if (scoreTMP) scoreTMP.text = currentScore.ToString();
    }

    [ContextMenu("Spawn Rings In Target Box")]
    public void SpawnRingsInBox()
    {
        if (!ringPrefab || !targetBox)
        {
            Debug.LogWarning("[CheckpointSpawner] Assign ringPrefab and targetBox before spawning.");
            return;
        }

        // Clearing works only on children of spawnParent, so rings placed under a different parent
        // are left alone.
        if (clearOldOnSpawn) ClearSpawnedImmediate();

        for (int i = 0; i < spawnCount; i++)
        {
            var pos = GetRandomPointInsideBox(targetBox);
            var rot = targetBox.transform.rotation;
            // Every ring takes the box's rotation rather than a random one.
            var go = InstantiatePrefabSafe(ringPrefab, pos, rot, spawnParent);

            if (go && go.TryGetComponent(out CheckpointRing ring))
                ring.Initialize(this);
        }
    }

    [ContextMenu("Clear Spawned Rings")]
    public void ClearSpawnedImmediate()
    {
        if (!spawnParent) return;

        // The loop walks backwards because DestroyImmediate removes the child at once and shifts
        // the indices of later children.
        for (int i = spawnParent.childCount - 1; i >= 0; i--)
        {
            var child = spawnParent.GetChild(i);
            if (!child) continue;
            // Only children that carry a CheckpointRing are destroyed; other children of the
            // parent stay.
            if (child.GetComponent<CheckpointRing>() != null)
                DestroyImmediate(child.gameObject);
        }
    }

    private static Vector3 GetRandomPointInsideBox(BoxCollider box)
    {
        // Example: a size of (10, 2, 4) gives offsets of up to ±5, ±1 and ±2 around the box
        // centre. TransformPoint then applies the box's position, rotation and scale.
        Vector3 extents = 0.5f * box.size;
        Vector3 local = new Vector3(
            Random.Range(-extents.x, extents.x),
            Random.Range(-extents.y, extents.y),
            Random.Range(-extents.z, extents.z)
        );
        Vector3 localWithCenter = box.center + local;
        return box.transform.TransformPoint(localWithCenter);
    }

    private static GameObject InstantiatePrefabSafe(GameObject prefab, Vector3 pos, Quaternion rot, Transform parent)
        => Object.Instantiate(prefab, pos, rot, parent);
}
