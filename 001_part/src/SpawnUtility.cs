/*
 * Finds spawn poses that no collider on the Destructible, Obstacle or Player layers overlaps. The
 * public methods cover four cases: an emplacement slot ahead of and above an owner, one slot in a
 * grid relative to the owner, a random point inside a renderer's bounds, and team lifelines. For
 * lifelines, one method spreads them across an area and another places a player near one
 * lifeline's shield. Candidates are tested with Physics overlap queries against the shared layer
 * mask. Most searches retry up to MaxAttempts times, then return false or log a warning and fall
 * back to a default point.
 */
using UnityEngine;
using Unity.Netcode;
using System;
using System.Collections.Generic;
using Random = UnityEngine.Random;

/// <summary>
/// Helpers for choosing spawn poses and positions across controller-owned player setups.
/// </summary>
public static class SpawnUtility
{
    /// <summary>
    /// Shared cap on every retry loop in this class.
    /// </summary>
    private const int MaxAttempts = 30;
    /// <summary>
    /// A candidate counts as blocked if it overlaps a collider on any of these layers; colliders on
    /// other layers never block.
    /// </summary>
    private static readonly LayerMask DefaultSpawnMask = LayerMask.GetMask("Destructible", "Obstacle", "Player");

    /// <summary>
    /// Evaluates an emplacement slot ahead of and above the owner, stepping upward along the owner's up axis
    /// until the prefab's clearance box is free.
    /// </summary>
    public static bool TryGetClearEmplacementSpawnPose(Transform ownerTransform, GameObject prefab, float offsetDistance, out Vector3 spawnPosition, out Quaternion spawnRotation)
    {
        // On null input both outputs stay default. If the search runs out of attempts,
        // spawnRotation keeps the owner-aligned value while spawnPosition stays default.
        spawnPosition = default;
        spawnRotation = default;

        if (!ownerTransform || !prefab)
            return false;

        spawnRotation = Quaternion.LookRotation(ownerTransform.forward, ownerTransform.up);

        // Turning forward by -45 degrees around the right axis tilts it 45 degrees toward the
        // owner's up, so the base sample sits diagonally ahead of and above the owner.
        Vector3 sampleDirection = Quaternion.AngleAxis(-45f, ownerTransform.right) * ownerTransform.forward;
        Vector3 normalizedSampleDirection = sampleDirection.sqrMagnitude > 0.0001f
            ? sampleDirection.normalized
            : ownerTransform.forward;
        Vector3 baseSampleOrigin = ownerTransform.position + normalizedSampleDirection * offsetDistance;
        Vector3 halfExtents = GetPrefabClearanceHalfExtents(prefab);

        for (int i = 0; i < MaxAttempts; i++)
        {
            // Attempt 0 tests the base origin, and each later attempt rises 2.5 box heights along
            // the owner's up. With halfExtents.y of 0.5 the step is 1.25, so the 30th attempt sits
            // 36.25 units above the base.
            Vector3 candidatePosition = baseSampleOrigin + ownerTransform.up * (halfExtents.y * 2.5f * i);

            // The box uses the spawn rotation so the test matches how the prefab will face;
            // trigger colliders are ignored.
            if (!Physics.CheckBox(candidatePosition, halfExtents, spawnRotation, DefaultSpawnMask, QueryTriggerInteraction.Ignore))
            {
                spawnPosition = candidatePosition;
                return true;
            }
        }

        return false;
    }

    public static bool TryGetClearOwnerGridSpawnPose(Transform ownerTransform, GameObject prefab, Vector3Int slotCoordinate, float blockSize, out Vector3 spawnPosition, out Quaternion spawnRotation)
    {
        spawnPosition = default;
        spawnRotation = default;

        if (!ownerTransform || !prefab)
            return false;

        spawnRotation = Quaternion.LookRotation(ownerTransform.forward, ownerTransform.up);

        // Converts the grid slot to an owner-local offset. For example, slot (1, 0, 2) with
        // blockSize 2 gives (2, 0, 4), and TransformPoint then applies the owner's position,
        // rotation and scale.
        Vector3 localPosition = new Vector3(slotCoordinate.x * blockSize, slotCoordinate.y * blockSize, slotCoordinate.z * blockSize);
        Vector3 candidatePosition = ownerTransform.TransformPoint(localPosition);
        Vector3 halfExtents = GetPrefabClearanceHalfExtents(prefab);
        // Only one test is made: if the slot is occupied, the method fails at once and does not
        // look for a nearby free slot.
        if (Physics.CheckBox(candidatePosition, halfExtents, spawnRotation, DefaultSpawnMask, QueryTriggerInteraction.Ignore))
            return false;

        spawnPosition = candidatePosition;
        return true;
    }

    public static Vector3 GetRandomPositionWithinRenderer(Renderer boundsRenderer, GameObject referenceObject)
    {
        Bounds bounds = boundsRenderer.bounds;
        // The reference size comes from the first Renderer found on the object or its children.
        Vector3 size = referenceObject.GetComponentInChildren<Renderer>().bounds.size;
        // Half the size diagonal gives a sphere that encloses the reference box; for example, size
        // (2, 2, 1) gives radius 1.5.
        float radius = size.magnitude * 0.5f;

        for (int i = 0; i < MaxAttempts; i++)
        {
            // Each axis range is inset by half the reference size, so the whole reference box
            // stays inside the bounds.
            float x = Random.Range(bounds.min.x + size.x / 2f, bounds.max.x - size.x / 2f);
            float y = Random.Range(bounds.min.y + size.y / 2f, bounds.max.y - size.y / 2f);
            float z = Random.Range(bounds.min.z + size.z / 2f, bounds.max.z - size.z / 2f);

            Vector3 spawnPoint = new Vector3(x, y, z);

            if (!Physics.CheckSphere(spawnPoint, radius, DefaultSpawnMask))
                return spawnPoint;
        }

        Debug.LogWarning($"[SpawnUtility] Failed to find clear position within bounds after {MaxAttempts}.");
        // The centre fallback is returned without any overlap test.
        return bounds.center;
    }

    public static List<(Vector3 position, Quaternion rotation)> GetSectionedLifelineSpawnPoints(Renderer spawnArea, GameObject lifelinePrefab, int lifelineCount)
    {
        Bounds bounds = spawnArea.bounds;
        Quaternion rotation = spawnArea.transform.rotation;

        // Splits the area's world X extent into one equal section per lifeline. A 30-wide area
        // with 3 lifelines gives sections 10 wide, centred at min.x + 5, 15 and 25.
        float sectionWidth = (bounds.max.x - bounds.min.x) / lifelineCount;
        float wiggle = GetWiggleRoom(lifelinePrefab, sectionWidth);
        float clearance = GetClearanceRadius(lifelinePrefab);

        var result = new List<(Vector3, Quaternion)>();

        for (int i = 0; i < lifelineCount; i++)
        {
            Vector3 position = GetRandomSectionedSpawn(bounds, i, sectionWidth, wiggle);
            // Resolving an overlap only raises Y, so each lifeline keeps its section's X and Z.
            position = FindClearSpawnPosition(position, clearance, DefaultSpawnMask);
            result.Add((position, rotation));
        }

        return result;
    }

    public static (Vector3 position, Quaternion rotation) GetSafeSpawnPointNearLifeline(Team team, GameObject playerPrefab, Lifeline targetLifeline = null)
    {
        // Team data and its lifeline network ids come from the TeamManager singleton. A team with
        // no entry or no lifelines throws instead of returning a position.
        var teamData = TeamManager.Instance.teamDataList.Find(t => t.team == team);
        if (teamData == null || teamData.teamLifelines.Count == 0)
            throw new Exception($"No lifelines found for ControllerTeam {team}");

        if (!targetLifeline)
        {
            // When no target is given, a random lifeline id is chosen and looked up in the network
            // spawn manager's spawned objects.
            ulong netId = teamData.teamLifelines[Random.Range(0, teamData.teamLifelines.Count)];
            targetLifeline = NetworkManager.Singleton.SpawnManager.SpawnedObjects[netId].GetComponent<Lifeline>();
        }

        Shield shield = targetLifeline.GetComponentInChildren<Shield>();
        if (!shield)
            throw new MissingComponentException("Target lifeline does not have a shield child!");

        // Candidates are sampled inside the shield child's collider bounds, and the returned
        // rotation is the shield's rotation.
        Bounds bounds = shield.GetComponent<Collider>().bounds;
        Quaternion rotation = shield.transform.rotation;

        float clearance = GetClearanceRadius(playerPrefab);
        // Minimum distance from the lifeline's position: its collider half-diagonal plus the
        // player's clearance radius.
        float lifelineClearance = targetLifeline.GetComponent<Collider>().bounds.extents.magnitude + clearance;

        if (TryGetClearSpawnNearBounds(bounds, targetLifeline.transform.position, clearance, lifelineClearance, out Vector3 result))
            return (result, rotation);

        return GetFallbackSpawnPoint(targetLifeline, clearance, rotation);
    }

    // -------------------------------
    // Internal Logic
    // -------------------------------

    private static Vector3 GetPrefabClearanceHalfExtents(GameObject prefab)
    {
        // The first collider or renderer bounds found replaces this start value, so the prefab's
        // pivot does not widen the union.
        Bounds combinedBounds = new Bounds(prefab.transform.position, Vector3.zero);
        bool hasBounds = false;

        foreach (Collider collider in prefab.GetComponentsInChildren<Collider>(true))
        {
            if (!hasBounds)
            {
                combinedBounds = collider.bounds;
                hasBounds = true;
                continue;
            }

            combinedBounds.Encapsulate(collider.bounds);
        }

        // Renderers are used only when the prefab has no colliders.
        if (!hasBounds)
        {
            foreach (Renderer renderer in prefab.GetComponentsInChildren<Renderer>(true))
            {
                if (!hasBounds)
                {
                    combinedBounds = renderer.bounds;
                    hasBounds = true;
                    continue;
                }

                combinedBounds.Encapsulate(renderer.bounds);
            }
        }

        // With no colliders and no renderers, the prefab is treated as a 2x2x2 box.
        if (!hasBounds)
            return Vector3.one;

        Vector3 halfExtents = combinedBounds.extents;
        // Each axis is floored at 0.5; for example, extents (0.2, 1, 0.3) become (0.5, 1, 0.5).
        halfExtents.x = Mathf.Max(halfExtents.x, 0.5f);
        halfExtents.y = Mathf.Max(halfExtents.y, 0.5f);
        halfExtents.z = Mathf.Max(halfExtents.z, 0.5f);
        return halfExtents;
    }

    private static float GetClearanceRadius(GameObject obj)
    {
        // Only a Collider on the root object is checked, and its half-diagonal gives an enclosing
        // sphere. If there is none, the radius is a fixed 2.
        return obj.TryGetComponent(out Collider col) ? col.bounds.extents.magnitude : 2f;
    }

    private static float GetWiggleRoom(GameObject prefab, float sectionWidth)
    {
        // The width comes from a Renderer on the first child only; if that child has no Renderer,
        // there is no jitter.
        if (!prefab.transform.GetChild(0).TryGetComponent(out Renderer rend)) return 0f;

        float width = rend.bounds.size.x;
        // A prefab wider than 80 percent of the section stays at the section centre.
        if (width > sectionWidth * 0.8f) return 0f;

        // Allows half the leftover width. For example, section 10 and width 4 give 3, so the
        // centre shifts up to 3 either way and the 4-wide renderer still fits inside its section.
        return Mathf.Clamp(sectionWidth - width, 0f, sectionWidth) / 2f;
    }

    private static Vector3 GetRandomSectionedSpawn(Bounds bounds, int index, float sectionWidth, float wiggle)
    {
        // Despite its name, this value is the section's centre X.
        float sectionStartX = bounds.min.x + index * sectionWidth + (sectionWidth / 2f);
        float randomX = wiggle > 0 ? Random.Range(sectionStartX - wiggle, sectionStartX + wiggle) : sectionStartX;
        // Y is pinned to the bottom of the bounds, while Z is random over the full depth.
        float y = bounds.min.y;
        float z = Random.Range(bounds.min.z, bounds.max.z);
        return new Vector3(randomX, y, z);
    }

    private static Vector3 FindClearSpawnPosition(Vector3 basePosition, float radius, LayerMask mask)
    {
        int attempts = 0;
        Vector3 result = basePosition;

        while (attempts < MaxAttempts)
        {
            if (!Physics.CheckSphere(result, radius, mask))
                return result;

            attempts++;
            // Each blocked test lifts the point by 1.5 radii; with radius 2 that is 3 units per
            // try.
            result.y += radius * 1.5f;
        }

        // The returned point is one step above the last tested position and has not itself been
        // tested.
        Debug.LogWarning($"[SpawnUtility] Sectioned spawn failed after {MaxAttempts} attempts, returning last candidate.");
        return result;
    }

    private static bool TryGetClearSpawnNearBounds(Bounds bounds, Vector3 centerPos, float radius, float lifelineClearance, out Vector3 result)
    {
        Vector3 center = bounds.center;
        Vector3 extents = bounds.extents;

        int attempts = 0;
        while (attempts < MaxAttempts)
        {
            Vector3 candidate = new Vector3(
                Random.Range(center.x - extents.x, center.x + extents.x),
                Random.Range(center.y - extents.y, center.y + extents.y),
                Random.Range(center.z - extents.z, center.z + extents.z)
            );

            // A candidate is rejected if it lies too close to the lifeline or overlaps the mask,
            // and each rejection uses up one attempt.
            if (Vector3.Distance(candidate, centerPos) < lifelineClearance || Physics.CheckSphere(candidate, radius, DefaultSpawnMask))
            {
                attempts++;
                continue;
            }

            result = candidate;
            return true;
        }

        result = default;
        return false;
    }

    private static (Vector3, Quaternion) GetFallbackSpawnPoint(Lifeline lifeline, float clearance, Quaternion rotation)
    {
        Debug.LogWarning($"[SpawnUtility] Could not find valid spawn near lifeline {lifeline.name}, using fallback.");
        // The fallback rises straight up from the lifeline's position by the player clearance,
        // with no overlap test.
        return (lifeline.transform.position + Vector3.up * clearance, rotation);
    }
}
