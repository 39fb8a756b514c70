using System.Collections.Generic;
using UnityEngine;

/// <summary>
///     Accepts an <c>Orphan Parent</c> and <c>Required Scale</c> in the inspector.
///     Right-click the component to "Relocate Problem Children".
/// </summary>
/// <remarks>
///     When relocated, an orphan's world position, rotation and scale are preserved.
/// </remarks>
public class OrphanHandler : MonoBehaviour
{
    [Header("References")]
    [Tooltip("Quarantine for children whose scale does not match the target scale.")]
    [SerializeField] private Transform orphanParent;

    [Tooltip("Children with a local scale different from this will be relocated.")]
    [SerializeField] private Vector3 requiredScale = Vector3.one;

    [ContextMenu("Relocate Problem Children")]
    public void RelocateProblemChildren()
    {
        if (!orphanParent)
        {
            Debug.LogWarning($"[OrphanHandler] Orphan Parent not set.");
            return;
        }

        int moved = 0;

        Transform transform = this.transform;
        
        // Snapshot first – reparenting inside a loop over children is a mess.
        List<Transform> snapshot = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
            snapshot.Add(transform.GetChild(i));

        foreach (Transform child in snapshot)
        {
            if (Vector3.Distance(child.localScale, requiredScale) > 0.001f)
            {
                child.GetPositionAndRotation(out Vector3 worldPos, out Quaternion worldRot);

                Vector3 worldScale = child.lossyScale;

                child.SetParent(orphanParent, worldPositionStays: false);
                child.SetPositionAndRotation(worldPos, worldRot);
                SetWorldScale(child, worldScale);

                moved++;
            }
        }

        Debug.Log($"[OrphanHandler] Relocated {moved} child{(moved == 1 ? "." : "ren.")}");
    }

    private static void SetWorldScale(Transform t, Vector3 worldScale)
    {
        if (!t.parent)
        {
            t.localScale = worldScale;
            return;
        }

        Vector3 parentScale = t.parent.lossyScale;
        t.localScale = new Vector3(
            worldScale.x / parentScale.x,
            worldScale.y / parentScale.y,
            worldScale.z / parentScale.z);
    }
}
