/*
 * Runs only on the server: at start, each category's prefabs are instantiated, spawned on the
 * network and switched off through DestructibleNetworkManager, then initialSpawnCount of them are
 * placed at once. After that, a per-category timer places one more hidden pooled pickup at a time,
 * at a SpawnUtility position for spawnRenderer, and gives it weighted-random pickup data.
 */
using System.Collections.Generic;
using Pickups;
using Unity.Netcode;
using UnityEngine;
using World;

public class PickupSpawner : NetworkBehaviour
{
    [Header("Spawn Area")] public Renderer spawnRenderer;

    [Header("Pickup Categories")] public List<PickupCategoryEntry> pickupCategoryEntries;

    public static PickupSpawner Instance { get; private set; }

    private void Awake()
    {
        // A second spawner destroys only its own component, so the first one stays the Instance.
        if (Instance != null && Instance != this)
            Destroy(this);
        else
            Instance = this;
    }

    private void Start()
    {
        if (!IsServer) return;

        foreach (var category in pickupCategoryEntries)
        {
            for (var i = 0; i < category.poolSize; i++)
            {
                var obj = Instantiate(category.prefab);

                if (!obj.TryGetComponent(out PickUp pickupComp))
                {
                    Debug.LogError($"[PickupSpawner] Prefab {category.prefab.name} missing PickUp component!");
                    // Such an object is still instantiated but never pooled or spawned, so the
                    // pool holds fewer than poolSize pickups.
                    continue;
                }

                category.pooledPickups.Add(pickupComp);

                var netObj = obj.GetComponent<NetworkObject>();
                netObj.SpawnWithOwnership(0, false);
                // Pooled objects start hidden; TryActivatePickup later takes one whose activeSelf
                // is false.
                DestructibleNetworkManager.Instance.RequestGameObjectStateChangeAtServerRpc(netObj, false);
            }

            for (var i = 0; i < category.initialSpawnCount; i++)
                TryActivatePickup(category);

            // The first timed placement comes one full interval after the initial batch.
            category.spawnTimer = category.spawnInterval;
        }
    }

    private void Update()
    {
        if (!IsServer) return;

        foreach (var category in pickupCategoryEntries)
        {
            // Placing stops while poolSize pickups lie in the field; a collected one frees its place.
            category.activeCount = category.pooledPickups.FindAll(p => p.isActive.Value && p.gameObject.activeSelf).Count;
            if (category.activeCount >= category.poolSize) continue;

            category.spawnTimer -= Time.deltaTime;
            if (category.spawnTimer > 0f) continue;

            category.spawnTimer = category.spawnInterval;
            TryActivatePickup(category);
        }
    }

    private void TryActivatePickup(PickupCategoryEntry category)
    {
        var pickup = category.pooledPickups.Find(p => !p.gameObject.activeSelf);
        if (pickup == null)
        {
            Debug.Log($"[Pickup Spawner] Failed to find a pickup in category pool {category.type}");
            return;
        }

        pickup.transform.SetPositionAndRotation(
            SpawnUtility.GetRandomPositionWithinRenderer(spawnRenderer, category.prefab),
            Quaternion.identity);

        var weightedPickup = GetWeightedRandomPickup(category.entries);

        if (weightedPickup != null)
            pickup.SetPickUpServerRpc(weightedPickup.displayName);

        // Update recounts activeCount every frame, so this increment lasts only until then.
        category.activeCount++;
    }

    private PickUpData GetWeightedRandomPickup(List<WeightedPickupEntry> entries)
    {
        if (entries == null || entries.Count == 0) return null;

        // With weights 0.2 and 0.8 and a roll of 0.5, the running total reaches 0.2 and then 1.0,
        // so the second entry is chosen; if the weights sum below the roll, the first entry is the
        // fallback.
        var roll = Random.value;
        var cumulative = 0f;

        foreach (var entry in entries)
        {
            cumulative += entry.normalizedWeight;
            if (roll <= cumulative)
                return entry.pickupData;
        }

        return entries[0].pickupData;
    }
}
