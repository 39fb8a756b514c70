/*
 * Server-side base for networked utility stations. Spawning caches station data, health and
 * storage, then deploys. Each server frame advances sync charge, runs OnExpire and force-kills the
 * station once its duration passes, and calls OnTick every tick interval.
 */
using Unity.Netcode;
using UnityEngine;

[RequireComponent(typeof(HealthComponent))]
public abstract class UtilityStation : Emplacement
{
    protected UtilityStationData utilityData;
    protected HealthComponent healthComponent;
    protected StorageHandler storageHandler;

    protected float tickTimer, activeTime;

    [SerializeField]
    protected LayerMask destructibleLayerMask;
    [SerializeField]
    protected LayerMask playerLayerMask;

    protected abstract void OnTick();

    public override void OnNetworkSpawn()
    {
        base.OnNetworkSpawn();

        if (!IsServer)
            return;

        utilityData = emplacementData as UtilityStationData;
        healthComponent = GetComponent<HealthComponent>();
        storageHandler = GetComponent<StorageHandler>();

        // Without station data OnDeploy is skipped and Update returns early on every frame.
        if (utilityData == null)
        {
            Debug.LogError("[Utility Station] Missing UtilityData.");
            return;
        }

        OnDeploy();
    }

    protected virtual void Update()
    {
        if (!IsServer || !utilityData)
            return;

        TickPassiveSyncCharge(Time.deltaTime);

        tickTimer += Time.deltaTime;
        activeTime += Time.deltaTime;

        // A duration of zero or less disables timed expiry.
        if (utilityData.duration > 0 && activeTime >= utilityData.duration)
        {
            OnExpire();
            healthComponent.ForceKill();
            return;
        }

        if (tickTimer < utilityData.tickInterval)
            return;

        // Leftover time past the interval is dropped when the timer resets.
        tickTimer = 0;

        OnTick();
    }

    protected virtual void OnDeploy()
    {
        if (utilityData.effectPrefab)
            Instantiate(utilityData.effectPrefab, transform.position, Quaternion.identity);
    }

    protected virtual void OnExpire()
    {
    }
}
