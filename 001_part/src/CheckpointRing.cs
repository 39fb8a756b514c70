/*
 * Gives a CheckpointSpawner points when a collider with the required tag enters this trigger. The
 * spawner must be set, either in the inspector or through Initialize, before any trigger, because
 * OnTriggerEnter calls it without a check. When visuals are disabled on trigger, the ring also
 * turns off its collider and child renderers and can destroy itself.
 */
using UnityEngine;

public class CheckpointRing : MonoBehaviour
{
    [SerializeField] private CheckpointSpawner checkpointSpawner;
    [SerializeField] private string requiredTag = "Player";
    [SerializeField] private bool disableVisualsOnTrigger = true;
    [SerializeField] private int scoreDelta = 1;
    [SerializeField] private bool destroyOnTrigger;
    
    private bool hasTriggered;
    private Collider col;
    private Renderer[] renderers;

    void Awake()
    {
        col = GetComponent<Collider>();
        renderers = GetComponentsInChildren<Renderer>();
    }

    void OnTriggerEnter(Collider other)
    {
        // The repeat guard only applies when visuals are disabled, so otherwise each tagged entry
        // scores again.
        if (disableVisualsOnTrigger && hasTriggered) return;
        if (!other.CompareTag(requiredTag)) return;

        hasTriggered = true;

        checkpointSpawner.AddPoint(scoreDelta);
        
        if (disableVisualsOnTrigger)
        {
            if (col) col.enabled = false;
            foreach (Renderer r in renderers)
                if (r) r.enabled = false;
            if (destroyOnTrigger) Destroy(gameObject);
        }
    }

    public void Initialize(CheckpointSpawner spawner)
    {
        checkpointSpawner = spawner;
        hasTriggered = false;
    }
}
