/*
 * Serializable spawn settings for one pickup type, holding weighted variants.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PickupCategoryEntry
{
    public PickUpType type;
    public GameObject prefab;
    public float spawnInterval = 10f;
    public int poolSize = 10;
    public int initialSpawnCount = 5;

    /// <summary>
    /// Runtime-only state, reset on deserialization and never saved with the asset.
    /// </summary>
    [NonSerialized] public float spawnTimer;
    [NonSerialized] public int activeCount;

    public List<WeightedPickupEntry> entries = new();

    [NonSerialized] public List<PickUp> pooledPickups = new();
}
