/*
 * Relays this object's trigger enter and exit callbacks to whichever assigned behaviour implements
 * IAreaTriggerReceiver. The cast receiver is recached in Awake and OnValidate, and whenever
 * SetReceiver changes the assignment.
 */
using UnityEngine;

/// <summary>
/// Forwards trigger events to a designated receiver.
/// </summary>
public sealed class AreaTriggerProxy : MonoBehaviour
{
    [SerializeField] private MonoBehaviour receiverBehaviour;

    private IAreaTriggerReceiver receiver;

    private void Awake()
    {
        CacheReceiver();
    }

    private void OnValidate()
    {
        CacheReceiver();
    }

    public void SetReceiver(MonoBehaviour behaviour)
    {
        receiverBehaviour = behaviour;
        CacheReceiver();
    }

    private void OnTriggerEnter(Collider other)
    {
        receiver?.HandleAreaTriggerEnter(other);
    }

    private void OnTriggerExit(Collider other)
    {
        receiver?.HandleAreaTriggerExit(other);
    }

    private void CacheReceiver()
    {
        // A behaviour that does not implement the interface leaves receiver null, so later trigger
        // events are dropped without error.
        receiver = receiverBehaviour as IAreaTriggerReceiver;
    }
}
