using UnityEngine;

public static class ShieldUtility
{
    private static readonly RaycastHit[] raycastHits = new RaycastHit[32];

    private class RaycastHitDistanceComparer : System.Collections.Generic.IComparer<RaycastHit>
    {
        private readonly Vector3 origin;
        public RaycastHitDistanceComparer(Vector3 origin) => this.origin = origin;

        public int Compare(RaycastHit a, RaycastHit b)
        {
            float distA = (a.point - origin).sqrMagnitude;
            float distB = (b.point - origin).sqrMagnitude;
            return distA.CompareTo(distB);
        }
    }

    /// <summary>
    /// Shoots a ray from shooterObject toward "targetPoint" (usually where 
    /// the crosshair or screen center points), up to "range" distance.
    /// Checks for any Shield blocking the shot before hitting the Lifeline.
    /// </summary>
    public static ShieldHitResult CheckShieldBlock(GameObject shooterObject, Vector3 targetPoint, float range, Team shooterTeam)
    {
        var result = new ShieldHitResult();
        Vector3 origin = shooterObject.transform.position;

        int hitCount = PerformRaycast(shooterObject, targetPoint, range, ref origin);
        if (hitCount <= 0) return result;

        for (int i = 0; i < hitCount; i++)
        {
            var hit = raycastHits[i];
            if (hit.collider.transform.root == shooterObject.transform) continue; // skip the shooter itself

            // handle target
            if (!result.Target && hit.collider.transform.root.TryGetComponent(out HealthComponent target))
                result.Target = target;

            // handle shield
            if (!result.Shield && hit.collider.TryGetComponent(out Shield shield))
                result.Shield = shield;

            // Early exit once both found
            if (result.Target && result.Shield) break;
        }

        if (result.Target && result.Target.TryGetComponent<Lifeline>(out Lifeline targetLifeline) &&
            targetLifeline.ShieldIsActive &&
            targetLifeline.shield == result.Shield &&
            targetLifeline.team.Value != shooterTeam &&
            !targetLifeline.shield.ShieldBounds.Contains(origin))
        {
            result.Blocked = true;
            result.Owner = targetLifeline;
        }

        return result;
    }

    /// <summary>
    /// Shoots a ray from shooterObject toward "targetPoint" (usually where 
    /// the crosshair or screen center points), up to "range" distance.
    /// Checks for any Shield blocking the shot before hitting the TestLifeline.
    /// </summary>
    public static TestShieldHitResult CheckTestShieldBlock(GameObject shooterObject, Vector3 targetPoint, float range, Team shooterTeam)
    {
        var result = new TestShieldHitResult();
        Vector3 origin = shooterObject.transform.position;

        int hitCount = PerformRaycast(shooterObject, targetPoint, range, ref origin);
        if (hitCount <= 0) return result;

        for (int i = 0; i < hitCount; i++)
        {
            var hit = raycastHits[i];
            if (!hit.collider.transform.parent || hit.collider.transform.parent == shooterObject.transform) continue; // skip the shooter itself

            // handle target
            if (!result.TestHealthComponent) hit.collider.transform.parent.TryGetComponent(out result.TestHealthComponent);

            // handle shield
            if (!result.Shield) hit.collider.TryGetComponent(out result.Shield);

            // Early exit once both found
            if (result.TestHealthComponent && result.Shield) break;
        }

        if (result.TestHealthComponent) result.TestLifeline = result.TestHealthComponent.GetComponentInParent<TestLifeline>();
        if (result.TestLifeline && result.Shield && result.TestLifeline.ShieldIsActive &&
            result.Shield.GetComponentInParent<TestLifeline>() == result.TestLifeline &&
            result.TestLifeline.Team != shooterTeam &&
            !result.Shield.ShieldBounds.Contains(origin))
        {
            result.Blocked = true;
        }

        return result;
    }

    private static int PerformRaycast(GameObject shooterObject, Vector3 targetPoint, float range, ref Vector3 origin)
    {
        origin = shooterObject.transform.position;
        Vector3 dir = (targetPoint - origin).normalized;
        var ray = new Ray(origin, dir);

        int hitCount = Physics.RaycastNonAlloc(ray, raycastHits, range);
        if (hitCount > 1)
            System.Array.Sort(raycastHits, 0, hitCount, new RaycastHitDistanceComparer(origin));

        return hitCount;
    }
}
