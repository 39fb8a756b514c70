using System.Collections.Generic;
using UnityEngine;

[DisallowMultipleComponent]
/// <summary>
/// Scene-local boss arena helper.
/// This lives on the manually built boss arena in the main scene and provides:
/// 1. a player spawn pose for that encounter,
/// 2. safe boss-entry timing through explicit ready callbacks,
/// 3. simple runtime item placement inside the arena volume.
/// It is deliberately not authority, chain state, or encounter flow control.
/// </summary>
public class BossArenaManager : MonoBehaviour
{
    [SerializeField] private Collider spawnBounds;
    [SerializeField] private Transform playerSpawnPoint;
    [SerializeField, Min(1)] private int sampleAttempts = 20;
    [SerializeField] private bool logWhenFallbackUsed = true;

    private const int OverlapBufferSize = 64;
    /// <summary>
    /// Pending holds every boss registered for this entry, and ready holds those that reported
    /// ready. The player is released only when every pending boss is also ready.
    /// </summary>
    private readonly HashSet<BossController> pendingReadyBosses = new HashSet<BossController>();
    private readonly HashSet<BossController> readyBosses = new HashSet<BossController>();
    /// <summary>
    /// This static buffer is shared by all arenas. Its contents are valid only until the next
    /// overlap query.
    /// </summary>
    private static readonly Collider[] OverlapBuffer = new Collider[OverlapBufferSize];
    private ArcadeSceneManager sceneManager;
    private bool waitingForBossReady;

    public Transform PlayerSpawnPoint => playerSpawnPoint;

    /// <summary>
    /// Lets the central manager bind this arena object at runtime.
    /// </summary>
    public void Initialise(ArcadeSceneManager ownerSceneManager)
    {
        sceneManager = ownerSceneManager;
        ResetEncounterState();
    }

    /// <summary>
    /// Called before boss spawn so the manager can hold player release until ready.
    /// </summary>
    public void PrepareEntry()
    {
        pendingReadyBosses.Clear();
        readyBosses.Clear();
        waitingForBossReady = true;
    }

    /// <summary>
    /// The boss spawner calls this once the encounter instance exists.
    /// </summary>
    public void RegisterBossSpawned(BossController boss)
    {
        if (!waitingForBossReady || !boss)
        {
            return;
        }

        pendingReadyBosses.Add(boss);
        // A boss that reported ready before registering can trigger the release here.
        TryReleasePlayer();
    }

    /// <summary>
    /// The boss says when it is positioned, materialised, and safe for player arrival.
    /// </summary>
    public void NotifyBossReady(BossController boss)
    {
        // A ready notice may arrive before registration. It is kept and counts once that boss
        // registers.
        if (!waitingForBossReady || !boss)
        {
            return;
        }

        readyBosses.Add(boss);
        TryReleasePlayer();
    }

    /// <summary>
    /// Simple helper for scene-owned arenas that want a pose directly from the manager.
    /// </summary>
    public bool TryGetPlayerSpawnPose(out Vector3 spawnPosition, out Quaternion spawnRotation)
    {
        // Falls back to this object's transform when no spawn point is set, so this always returns
        // true.
        Transform spawnAnchor = playerSpawnPoint ? playerSpawnPoint : transform;
        spawnPosition = spawnAnchor.position;
        spawnRotation = spawnAnchor.rotation;
        return true;
    }

    /// <summary>
    /// Best-effort placement for simple runtime items. This is a convenience helper rather than a
    /// guarantee that every possible entity bounds shape will always fit.
    /// </summary>
    public Vector3 PlaceObjectWithinSpawnBounds(GameObject target)
    {
        Vector3 spawnPosition;
        if (!TryGetSpawnPositionWithinBounds(target, out spawnPosition))
        {
            // On failure the target is not moved. The call returns its current position, or zero
            // when the target is null.
            return target ? target.transform.position : Vector3.zero;
        }

        target.transform.position = spawnPosition;
        return spawnPosition;
    }

    /// <summary>
    /// Tries several random candidate points inside the spawn volume before falling back to a
    /// safe centre-based pose.
    /// </summary>
    public bool TryGetSpawnPositionWithinBounds(GameObject target, out Vector3 spawnPosition)
    {
        spawnPosition = default;

        if (!spawnBounds || !target)
        {
            return false;
        }

        Bounds localTargetBounds;
        if (!TryGetTargetBounds(target, out localTargetBounds))
        {
            return false;
        }

        // Candidates are pivot positions, so every test adds this offset back. For example, with
        // the pivot at the feet and the bounds centre 1 unit higher, the test box sits at the
        // candidate plus (0,1,0).
        Vector3 localCenterOffset = localTargetBounds.center - target.transform.position;
        Vector3 halfExtents = localTargetBounds.extents;
        Quaternion rotation = Quaternion.identity;
        // Candidates are drawn from the axis-aligned box around the collider. Points outside its
        // real shape are rejected by the corner test.
        Bounds spawnBoundsWorld = spawnBounds.bounds;

        // Random attempts first keep the arena from always favouring its exact centre.
        for (int attempt = 0; attempt < sampleAttempts; attempt++)
        {
            Vector3 candidatePosition = new Vector3(
                Random.Range(spawnBoundsWorld.min.x, spawnBoundsWorld.max.x),
                Random.Range(spawnBoundsWorld.min.y, spawnBoundsWorld.max.y),
                Random.Range(spawnBoundsWorld.min.z, spawnBoundsWorld.max.z));

            if (!IsBoundsVolumeInsideSpawn(candidatePosition + localCenterOffset, halfExtents))
            {
                continue;
            }

            if (HasOverlap(candidatePosition + localCenterOffset, halfExtents, rotation, target))
            {
                continue;
            }

            spawnPosition = candidatePosition;
            return true;
        }

        // Places the target so its bounds centre sits on the arena's centre.
        Vector3 fallbackPosition = spawnBounds.bounds.center - localCenterOffset;
        if (IsBoundsVolumeInsideSpawn(fallbackPosition + localCenterOffset, halfExtents) &&
            !HasOverlap(fallbackPosition + localCenterOffset, halfExtents, rotation, target))
        {
            spawnPosition = fallbackPosition;
            return true;
        }

        if (logWhenFallbackUsed)
        {
            Debug.LogWarning("[BossArenaManager] Failed to find clear spawn for " +
                             target.name + " within " + spawnBounds.name + ".");
        }

        return false;
    }

    /// <summary>
    /// Checks the target's sampled bounds volume rather than just a single point. This is more
    /// appropriate for items and props than checking only the pivot position.
    /// </summary>
    private bool IsBoundsVolumeInsideSpawn(Vector3 boundsCenter, Vector3 halfExtents)
    {
        // Checks all eight corners of an axis-aligned box, the same world-aligned box that
        // HasOverlap tests.
        for (int xSign = -1; xSign <= 1; xSign += 2)
        {
            for (int ySign = -1; ySign <= 1; ySign += 2)
            {
                for (int zSign = -1; zSign <= 1; zSign += 2)
                {
                    Vector3 corner = boundsCenter + Vector3.Scale(halfExtents,
                        new Vector3(xSign, ySign, zSign));
                    if (!IsPointInsideSpawnBounds(corner))
                    {
                        return false;
                    }
                }
            }
        }

        return true;
    }

    private bool IsPointInsideSpawnBounds(Vector3 point)
    {
        Vector3 closest = spawnBounds.ClosestPoint(point);
        // For a point inside the collider, ClosestPoint returns that point. The tolerance here is
        // 0.01 units, the square root of 0.0001.
        return (closest - point).sqrMagnitude <= 0.0001f;
    }

    private bool HasOverlap(Vector3 center, Vector3 halfExtents, Quaternion rotation, GameObject target)
    {
        int overlapCount = Physics.OverlapBoxNonAlloc(
            center,
            halfExtents,
            OverlapBuffer,
            rotation,
            ~0,
            QueryTriggerInteraction.Ignore);

        // A full buffer may hide further hits, so it is treated as blocked.
        if (overlapCount >= OverlapBufferSize)
        {
            return true;
        }

        Transform targetTransform = target.transform;
        for (int i = 0; i < overlapCount; i++)
        {
            Collider overlap = OverlapBuffer[i];
            if (!overlap)
            {
                continue;
            }

            // Neither the arena's own volume nor the target's own colliders count as obstacles.
            if (overlap == spawnBounds)
            {
                continue;
            }

            if (overlap.transform == targetTransform || overlap.transform.IsChildOf(targetTransform))
            {
                continue;
            }

            return true;
        }

        return false;
    }

    private static bool TryGetTargetBounds(GameObject target, out Bounds bounds)
    {
        // Uses only enabled, non-trigger colliders and merges their world bounds. When there are
        // none, the first renderer found is used instead.
        Collider[] colliders = target.GetComponentsInChildren<Collider>();
        bool hasBounds = false;
        bounds = default;

        foreach (Collider collider in colliders)
        {
            if (!collider || !collider.enabled || collider.isTrigger)
            {
                continue;
            }

            if (!hasBounds)
            {
                bounds = collider.bounds;
                hasBounds = true;
            }
            else
            {
                bounds.Encapsulate(collider.bounds);
            }
        }

        if (hasBounds)
        {
            return true;
        }

        Renderer renderer = target.GetComponentInChildren<Renderer>();
        if (!renderer)
        {
            return false;
        }

        bounds = renderer.bounds;
        return true;
    }

    private void TryReleasePlayer()
    {
        if (!waitingForBossReady)
        {
            return;
        }

        if (pendingReadyBosses.Count == 0)
        {
            return;
        }

        // A destroyed boss or one not yet ready stops the release.
        foreach (BossController boss in pendingReadyBosses)
        {
            if (!boss || !readyBosses.Contains(boss))
            {
                return;
            }
        }

        // Cleared before notifying, so later ready calls cannot release a second time within the
        // same entry.
        waitingForBossReady = false;

        // Let the central manager decide what "ready" means for the overall run flow.
        if (sceneManager)
        {
            sceneManager.NotifyBossArenaReadyForPlayer(this);
        }
    }

    private void ResetEncounterState()
    {
        pendingReadyBosses.Clear();
        readyBosses.Clear();
        waitingForBossReady = false;
    }
}
