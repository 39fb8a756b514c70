/*
 * Initialize must run right after spawning, because Update reads the direction, speed, range and
 * lifetime it stores. Each frame, Update sweeps a sphere along the step it is about to take and
 * sorts the hits by distance. It damages the first target not on the owner's team through that
 * target's TestHealthComponent, then stops at the hit point. Otherwise the projectile advances,
 * and it is destroyed when its range or lifetime runs out or when it cannot move.
 */
using UnityEngine;

/// <summary>
/// Minimal projectile for the test arena: moves forward each frame and destroys itself on hit.
/// </summary>
public class TestProjectile : MonoBehaviour
{
    /// <summary>
    /// Shared by all instances and reused every frame. Hits beyond 32 in one sweep are dropped.
    /// </summary>
    private static readonly RaycastHit[] sphereCastHits = new RaycastHit[32];
    private static readonly System.Collections.Generic.IComparer<RaycastHit> nearestFirst =
        System.Collections.Generic.Comparer<RaycastHit>.Create((a, b) => a.distance.CompareTo(b.distance));

    private TestController owner;
    private Vector3 direction;
    private float speed;
    private float remainingDistance;
    private int damage;
    private LayerMask hitMask;
    private string weaponName;
    private float radius;
    private float lifetime;
    private float aliveTime;

    public void Initialize(
        TestController ownerController,
        Vector3 shootDirection,
        float projectileSpeed,
        float range,
        int projectileDamage,
        LayerMask mask,
        string sourceWeapon,
        float projectileRadius,
        float maxLifetime)
    {
        owner = ownerController;
        // A direction of near-zero length falls back to the owner's facing, or to world forward
        // when there is no owner.
        direction = shootDirection.sqrMagnitude > 0.0001f
            ? shootDirection.normalized
            : (ownerController != null ? ownerController.transform.forward : Vector3.forward);
        if (direction.sqrMagnitude <= 0.0001f)
            direction = Vector3.forward;
        speed = Mathf.Max(0f, projectileSpeed);
        remainingDistance = Mathf.Max(0f, range);
        damage = Mathf.Max(0, projectileDamage);
        hitMask = mask;
        // Without a weapon name, the GameObject's name is reported as the weapon key.
        weaponName = string.IsNullOrWhiteSpace(sourceWeapon) ? name : sourceWeapon;
        radius = Mathf.Max(0f, projectileRadius);
        // The 0.1 second floor keeps a zero or negative lifetime from destroying the projectile on
        // its first frame.
        lifetime = Mathf.Max(0.1f, maxLifetime);
        aliveTime = 0f;
    }

    private void Update()
    {
        var deltaTime = Time.deltaTime;
        aliveTime += deltaTime;
        if (aliveTime >= lifetime)
        {
            Destroy(gameObject);
            return;
        }
        // A paused frame with zero delta moves nothing but still counts toward the lifetime.
        if (deltaTime <= 0f)
            return;
        var travelDistance = speed * deltaTime;
        // Zero speed would never travel, so the projectile is removed instead of lingering.
        if (travelDistance <= 0f)
        {
            Destroy(gameObject);
            return;
        }
        // The last step is shortened to the range that is left. Example: speed 20 and delta 0.05
        // give 1 unit, but with 0.4 units left the sweep covers only 0.4.
        travelDistance = Mathf.Min(travelDistance, remainingDistance);
        if (travelDistance <= 0f)
        {
            Destroy(gameObject);
            return;
        }
        var startPosition = transform.position;
        var endPosition = startPosition + (direction * travelDistance);
        // SphereCast instead of Raycast to give projectiles a forgiving hit radius.
        var hitCount = Physics.SphereCastNonAlloc(
            startPosition,
            radius,
            direction,
            sphereCastHits,
            travelDistance,
            hitMask,
            QueryTriggerInteraction.Collide);
        if (hitCount > 0)
        {
            // Sorting is needed because the non-alloc cast does not return hits ordered by
            // distance.
            System.Array.Sort(sphereCastHits, 0, hitCount, nearestFirst);
            for (var i = 0; i < hitCount; i++)
            {
                var hit = sphereCastHits[i];
                // Any non-friendly hit stops the projectile, even an object with no
                // TestHealthComponent.
                if (!IsFriendly(hit.transform))
                {
                    ApplyDamage(hit.transform);
                    transform.position = hit.point;
                    Destroy(gameObject);
                    return;
                }
            }
        }
        transform.position = endPosition;
        remainingDistance -= travelDistance;
        if (remainingDistance <= 0f)
            Destroy(gameObject);
    }

    private bool IsFriendly(Transform hitTransform)
    {
        // Without an owner no team is known, so every hit counts as hostile.
        if (owner == null)
            return false;
        var hitController = hitTransform.GetComponentInParent<TestController>();
        if (hitController != null && hitController.Team == owner.Team)
            return true;
        var hitLifeline = hitTransform.GetComponentInParent<TestLifeline>();
        if (hitLifeline != null && hitLifeline.Team == owner.Team)
            return true;
        return false;
    }

    private void ApplyDamage(Transform hitTransform)
    {
        var hitHealth = hitTransform.GetComponentInParent<TestHealthComponent>();
        if (hitHealth == null)
            return;
        // ApplyDamage runs before the projectile moves to the hit point, so the reported source
        // location is where this frame's sweep started. No source controller or icon is passed.
        hitHealth.ModifyHealth(new TestHealthModificationRequest(
            HealthModificationType.Damage,
            damage,
            transform.position,
            null,
            weaponName,
            null));
    }
}
