/*
 * Runs an enemy missile launcher that fires timed salvos at one target through the manager's
 * LaunchMissile call. Each Update ticks the cooldown, then the active salvo, then tries to open a
 * new salvo. Firing is automatic once the cooldown reaches zero and the range and line-of-sight
 * gates pass. A salvo fires its first missile at once and the rest after a fixed delay, cycling
 * through the launch points. Any missile that fails the gates ends the salvo early, and ending a
 * salvo starts the cooldown. Listeners get salvo events and the remaining cooldown as a 0-to-1
 * fraction.
 */
using System;
using UnityEngine;

[DisallowMultipleComponent]
public sealed class EnemyMissileBattery : MonoBehaviour
{
    [Header("Dependencies")]
    [SerializeField] private DemoFlightSceneManager demoFlightManager;
    [SerializeField] private Transform[] launchPoints;

    [Header("Target")]
    [SerializeField] private Transform targetTransform;
    [SerializeField] private TestHealthComponent targetHealth;

    [Header("LOS")]
    [SerializeField] private LayerMask losMask;

    [Header("Range Gate")]
    [Min(0f)]
    [SerializeField] private float minFireRange = 220f;
    [Min(0f)]
    [SerializeField] private float maxFireRange = 1200f;
    [Min(0f)]
    [SerializeField] private float losExtraDistance = 2f;

    [Header("Cooldown")]
    [Min(0f)]
    [SerializeField] private float cooldownSeconds = 14f;

    [Header("Salvo")]
    [Min(1)]
    [SerializeField] private int missilesPerSalvo = 6;
    [Min(0f)]
    [SerializeField] private float interMissileDelaySeconds = 0.18f;

    [Header("Launch Data")]
    [SerializeField] private string weaponKey = "Enemy_MissileBattery";
    [SerializeField] private Sprite weaponIcon;
    /// <summary>
    /// Set through SetOwner and copied into every MissileLaunchData. It is null until set.
    /// </summary>
    private TestController owner;

    /// <summary>
    /// Seconds left before another salvo may start; zero means ready.
    /// </summary>
    private float cooldownRemaining;
    /// <summary>
    /// Salvo state: firing stays true from TryStartSalvo until FinishSalvo or Cancel,
    /// remainingInSalvo counts the missiles still to fire, and delayRemaining is the wait before
    /// the next one.
    /// </summary>
    private bool firing;
    private int remainingInSalvo;
    private float delayRemaining;
    /// <summary>
    /// Round-robin cursor into launchPoints, advanced by GetNextLaunchPoint.
    /// </summary>
    private int launchIndex;

    /// <summary>
    /// Shared by every battery. HasLos reads it right after filling it, so no call sees another
    /// call's hits. At most four hits per ray are kept.
    /// </summary>
    private static readonly RaycastHit[] RayHits = new RaycastHit[4];

    public event Action OnSalvoStarted;
    public event Action OnMissileFired;
    public event Action OnSalvoFinished;
    /// <summary>
    /// Reports remaining cooldown as a fraction: 1 just after a salvo ends, falling to 0 when
    /// ready.
    /// </summary>
    public event Action<float> OnCooldown01;

    public void SetOwner(TestController o) => owner = o;

    public void SetTarget(Transform t, TestHealthComponent h)
    {
        targetTransform = t;
        targetHealth = h;
    }

    public void ClearTarget()
    {
        targetTransform = null;
        targetHealth = null;
    }

    /// <summary>
    /// Checks the gates without changing salvo state: not already firing, cooldown done, manager
    /// and launch points present, and an active target. It then checks range and line of sight from
    /// the launch point the next missile would use.
    /// </summary>
    public bool CanStartSalvo()
    {
        if (firing)
        {
            return false;
        }

        if (cooldownRemaining > 0f)
        {
            return false;
        }

        if (demoFlightManager == null)
        {
            return false;
        }

        if (launchPoints == null || launchPoints.Length == 0)
        {
            return false;
        }

        if (targetTransform == null)
        {
            return false;
        }

        if (!targetTransform.gameObject.activeInHierarchy)
        {
            return false;
        }

        // GetLaunchPosition advances the round-robin cursor, so the cursor is restored to keep
        // this probe from skipping a launch point.
        int savedLaunchIndex = launchIndex;
        Vector3 from = GetLaunchPosition();
        launchIndex = savedLaunchIndex;
        Vector3 to = GetTargetPoint(from);

        Vector3 delta = to - from;
        float dSqr = delta.sqrMagnitude;

        float min = minFireRange;
        float max = maxFireRange;

        float minSqr = min * min;
        float maxSqr = max * max;

        if (dSqr < minSqr)
        {
            return false;
        }

        // With maxFireRange at 0 the upper gate is off. With a maximum of 1200, any squared
        // distance above 1,440,000 is rejected.
        if (max > 0f && dSqr > maxSqr)
        {
            return false;
        }

        if (!HasLos(from, to))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Opens a salvo and fires its first missile in the same call, so there is no delay before the
    /// first shot.
    /// </summary>
    public bool TryStartSalvo()
    {
        if (!CanStartSalvo())
        {
            return false;
        }

        firing = true;
        remainingInSalvo = missilesPerSalvo;
        delayRemaining = 0f;

        OnSalvoStarted?.Invoke();

        FireOne();
        return true;
    }

    /// <summary>
    /// Unlike FinishSalvo, this stops without starting a cooldown or raising OnSalvoFinished. The
    /// next Update may open a fresh salvo at once if the gates pass.
    /// </summary>
    public void Cancel()
    {
        firing = false;
        remainingInSalvo = 0;
        delayRemaining = 0f;
    }

    /// <summary>
    /// Resets to a ready state and reports a cooldown fraction of 0.
    /// </summary>
    private void Awake()
    {
        cooldownRemaining = 0f;

        firing = false;
        remainingInSalvo = 0;
        delayRemaining = 0f;
        launchIndex = 0;

        OnCooldown01?.Invoke(0f);
    }

    private void Update()
    {
        float dt = Time.deltaTime;
        // The cooldown is ticked before the salvo, so a cooldown started by FinishSalvo this frame
        // is not reduced until the next frame, and the TryStartSalvo below sees it as still
        // running.
        TickCooldown(dt);
        TickSalvo(dt);

        // Nothing else starts a salvo: the battery fires whenever its gates (cooldown, range, LOS) allow.
        if (!firing)
            TryStartSalvo();
    }

    /// <summary>
    /// Counts the cooldown down, clamped at zero, and reports remaining / cooldownSeconds clamped
    /// to 0..1. For example, 7 s left of 14 reports 0.5. Nothing is reported once the cooldown is
    /// already zero.
    /// </summary>
    private void TickCooldown(float dt)
    {
        if (cooldownRemaining <= 0f)
        {
            return;
        }

        cooldownRemaining -= dt;
        if (cooldownRemaining < 0f)
        {
            cooldownRemaining = 0f;
        }

        float total = cooldownSeconds;
        float t01;

        // A cooldownSeconds of 0 reports 0 instead of dividing by zero.
        if (total > 0f)
        {
            t01 = cooldownRemaining / total;
        }
        else
        {
            t01 = 0f;
        }

        if (t01 < 0f)
        {
            t01 = 0f;
        }

        if (t01 > 1f)
        {
            t01 = 1f;
        }

        OnCooldown01?.Invoke(t01);
    }

    /// <summary>
    /// Waits out the inter-missile delay and fires the next missile on the frame the delay reaches
    /// zero. Time that overshoots zero is dropped rather than carried into the next gap.
    /// </summary>
    private void TickSalvo(float dt)
    {
        if (!firing)
        {
            return;
        }

        if (remainingInSalvo <= 0)
        {
            FinishSalvo();
            return;
        }

        if (delayRemaining > 0f)
        {
            delayRemaining -= dt;
            if (delayRemaining > 0f)
            {
                return;
            }

            delayRemaining = 0f;
        }

        FireOne();
    }

    /// <summary>
    /// Fires one missile from the next launch point after rechecking the target, range and line of
    /// sight for that point. Any failure ends the whole salvo and starts the cooldown. With 6
    /// missiles and a 0.18 s delay, the last missile leaves about 0.9 s after the first.
    /// </summary>
    private void FireOne()
    {
        if (remainingInSalvo <= 0)
        {
            FinishSalvo();
            return;
        }

        if (targetTransform == null)
        {
            FinishSalvo();
            return;
        }

        Transform launchT = GetNextLaunchPoint();
        if (launchT == null)
        {
            FinishSalvo();
            return;
        }

        Vector3 from = launchT.position;
        Vector3 to = GetTargetPoint(from);

        Vector3 delta = to - from;
        float dSqr = delta.sqrMagnitude;

        float min = minFireRange;
        float max = maxFireRange;

        float minSqr = min * min;
        float maxSqr = max * max;

        bool tooClose = dSqr < minSqr;
        bool tooFar = max > 0f && dSqr > maxSqr;
        bool noLos = !HasLos(from, to);

        if (tooClose || tooFar || noLos)
        {
            FinishSalvo();
            return;
        }

        Vector3 dir;
        // When the target point is almost at the launch point, the direction falls back to the
        // launch point's forward, so LookRotation gets a non-zero vector.
        if (dSqr > 0.0001f)
        {
            dir = delta.normalized;
        }
        else
        {
            dir = launchT.forward;
        }

        Quaternion rot = Quaternion.LookRotation(dir);

        MissileLaunchData launchData = new MissileLaunchData
        {
            Target = targetTransform,
            TargetPoint = to,
            Owner = owner,
            WeaponKey = weaponKey,
            WeaponIcon = weaponIcon
        };

        demoFlightManager.LaunchMissile(from, rot, launchData);

        remainingInSalvo -= 1;
        OnMissileFired?.Invoke();

        // The delay is set only while missiles remain. The last shot finishes the salvo here
        // rather than on the next tick.
        if (remainingInSalvo > 0)
        {
            float delay = interMissileDelaySeconds;
            if (delay < 0f)
            {
                delay = 0f;
            }

            delayRemaining = delay;
        }
        else
        {
            FinishSalvo();
        }
    }

    /// <summary>
    /// Ends a salvo whether it completed or was cut short, and always starts the full cooldown
    /// before raising OnSalvoFinished.
    /// </summary>
    private void FinishSalvo()
    {
        firing = false;
        remainingInSalvo = 0;
        delayRemaining = 0f;

        StartCooldown();

        OnSalvoFinished?.Invoke();
    }

    /// <summary>
    /// A negative cooldownSeconds counts as 0, which reports 0 and leaves the battery ready.
    /// </summary>
    private void StartCooldown()
    {
        float cd = cooldownSeconds;
        if (cd < 0f)
        {
            cd = 0f;
        }

        cooldownRemaining = cd;

        float t01;
        if (cd > 0f)
        {
            t01 = 1f;
        }
        else
        {
            t01 = 0f;
        }

        OnCooldown01?.Invoke(t01);
    }

    /// <summary>
    /// Advances the cursor like GetNextLaunchPoint, and falls back to the battery's own position
    /// when the picked launch point is null.
    /// </summary>
    private Vector3 GetLaunchPosition()
    {
        Transform t = GetNextLaunchPoint();
        return t != null ? t.position : transform.position;
    }

    /// <summary>
    /// Returns launchPoints in turn and wraps around; with three points the order is 0, 1, 2, 0. An
    /// out-of-range cursor, such as after the array shrinks, restarts at 0. Entries may be null,
    /// and callers handle that.
    /// </summary>
    private Transform GetNextLaunchPoint()
    {
        if (launchPoints == null || launchPoints.Length == 0)
        {
            return null;
        }

        int i = launchIndex;
        if (i < 0)
        {
            i = 0;
        }

        if (i >= launchPoints.Length)
        {
            i = 0;
        }

        Transform t = launchPoints[i];

        launchIndex = i + 1;
        if (launchIndex >= launchPoints.Length)
        {
            launchIndex = 0;
        }

        return t;
    }

    /// <summary>
    /// Aims at the point on the target's collider closest to the launch point, so range is measured
    /// to the surface. The collider is looked up on the health object, not on targetTransform.
    /// Without a health component the transform's position is used, and with no target at all the
    /// result is from itself, giving a distance of zero.
    /// </summary>
    private Vector3 GetTargetPoint(Vector3 from)
    {
        if (targetHealth == null)
        {
            return targetTransform != null ? targetTransform.position : from;
        }

        Collider col = targetHealth.GetComponent<Collider>();
        if (col == null)
        {
            return targetHealth.transform.position;
        }

        return col.ClosestPoint(from);
    }

    /// <summary>
    /// Casts only against losMask and ignores triggers. No hit means the path is clear. Otherwise
    /// the nearest hit decides: clear if it is the health object, the target transform or a child
    /// of either, and blocked if it is anything else.
    /// </summary>
    private bool HasLos(Vector3 from, Vector3 to)
    {
        Vector3 delta = to - from;
        float distSqr = delta.sqrMagnitude;
        // A target point within 0.01 units of the launch point counts as visible without a cast.
        if (distSqr <= 0.0001f)
        {
            return true;
        }

        float dist = Mathf.Sqrt(distSqr);
        float invDist = 1f / dist;
        Vector3 dir = delta * invDist;
        float maxDist = dist + losExtraDistance;

        int hitCount = Physics.RaycastNonAlloc(
            from,
            dir,
            RayHits,
            maxDist,
            losMask,
            QueryTriggerInteraction.Ignore);

        if (hitCount <= 0)
        {
            return true;
        }

        // RaycastNonAlloc does not return hits in distance order, so the filled part of the buffer
        // is insertion-sorted by distance before the nearest hit is examined.
        for (int s = 1; s < hitCount; s++)
        {
            RaycastHit h = RayHits[s];
            int j = s - 1;
            while (j >= 0 && RayHits[j].distance > h.distance)
            {
                RayHits[j + 1] = RayHits[j];
                j--;
            }

            RayHits[j + 1] = h;
        }

        for (int i = 0; i < hitCount; i++)
        {
            Collider col = RayHits[i].collider;
            // A null collider is skipped, so the next-nearest hit decides.
            if (col == null)
            {
                continue;
            }

            Transform t = col.transform;

            if (targetHealth != null)
            {
                Transform ht = targetHealth.transform;
                if (t == ht)
                {
                    return true;
                }

                if (t.IsChildOf(ht))
                {
                    return true;
                }
            }

            if (targetTransform != null)
            {
                Transform tt = targetTransform;
                if (t == tt)
                {
                    return true;
                }

                if (t.IsChildOf(tt))
                {
                    return true;
                }
            }

            return false;
        }

        return true;
    }
}
