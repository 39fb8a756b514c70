/*
 * Kills this object the first time it collides with something tagged Environment or holding its
 * own HealthComponent, and only the server does this; objects that also carry a Lifeline skip this
 * crash logic entirely.
 */
using UnityEngine;
using Unity.Netcode;

public class DestructibleCrashHandler : MonoBehaviour
{
    HealthComponent healthComponent;

    bool applyCrashLogic = true;

    private void Start()
    {
        if (!TryGetComponent(out healthComponent))
            Debug.LogError("[DestructibleCrashHandler] HealthComponent not found on " + gameObject.name);

        if (TryGetComponent(out Lifeline _))
        {
            applyCrashLogic = false;
        }
    }

    public void OnCollisionEnter(Collision col)
    {
        if (!applyCrashLogic)
            return;

        if (!NetworkManager.Singleton.IsServer)
            return;

        // Any collider that is neither tagged Environment nor holds health does nothing.
        if (!col.collider.CompareTag("Environment") && !col.collider.TryGetComponent(out HealthComponent _))
            return;

        if (healthComponent.IsDead.Value)
            return;

        healthComponent.ForceKill();
    }
}
