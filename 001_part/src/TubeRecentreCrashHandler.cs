/*
 * Reacts to a craft's contacts inside a path tube. A solid hit on an environment-tagged collider
 * moves the craft toward the tracker's closest path point, zeroes its velocities and kills it.
 * Entering an obstacle-tagged trigger instead costs health based on current speed and makes the
 * obstacle explode. It also starts a hit-stop if a scene manager was bound with
 * SetArcadeSceneManager. Once health reports death, both paths stop doing anything.
 */
using UnityEngine;

[RequireComponent(typeof(PathSegmentTracker))]
[RequireComponent(typeof(TestHealthComponent))]
[RequireComponent(typeof(Rigidbody))]
public class TubeRecentreCrashHandler : MonoBehaviour
{
    [Header("Tags")]
    [SerializeField] private string environmentTag = "Environment";
    [SerializeField] private string obstacleTag = "Obstacle";

    [Header("Recentering")]
    [SerializeField] private float recenterFactor = 1.0f; // 1 = snap to closest path point, 0 = no move

    [Header("Shield / HP Cost")]
    [SerializeField] private int baseDamage = 5; // per hit, minimum chip damage
    [SerializeField] private float damagePerSpeed = 0.5f; // bonus damage scales with hit speed

    private PathSegmentTracker tracker;
    private TestHealthComponent health;
    private Rigidbody rb;
    private TestController ownerController;
    private ArcadeSceneManager arcadeSceneManager;

    private void Awake()
    {
        tracker = GetComponent<PathSegmentTracker>();
        health = GetComponent<TestHealthComponent>();
        rb = GetComponent<Rigidbody>();
        // May be null; it is only passed along as the damage source.
        ownerController = GetComponent<TestController>();
    }

    public void SetArcadeSceneManager(ArcadeSceneManager manager)
    {
        arcadeSceneManager = manager;
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (!CanProcess()) return;

        Collider other = collision.collider;
        if (other == null) return;

        if (!other.CompareTag(environmentTag)) return;

        HandleEnvironmentCollision();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!CanProcess()) return;
        if (other == null) return;

        if (!other.CompareTag(obstacleTag)) return;

        HandleObstacleTrigger(other);
    }

    /// <summary>
    /// Recentering comes before the velocity reset and death, so the craft dies at the adjusted
    /// position with no motion left over.
    /// </summary>
    private void HandleEnvironmentCollision()
    {
        ApplyRecentering();
        ResetVelocity();
        TriggerDeath();
    }

    private void HandleObstacleTrigger(Collider triggerCollider)
    {
        // Damage is applied before the obstacle explodes, and the craft is neither moved nor
        // stopped on this path.
        ApplyDamage();

        // Force obstacle explosion if applicable
        if (triggerCollider.TryGetComponent<ObstacleBehaviour>(out var obstacle))
        {
            obstacle.TriggerExplosionAction();
        }

        // Trigger arcade hit-stop sequence if a manager is bound
        if (arcadeSceneManager != null)
        {
            arcadeSceneManager.TriggerHitStopSequence();
        }
    }

    private bool CanProcess()
    {
        if (health == null || rb == null) return false;
        if (health.IsDead) return false;
        return true;
    }

    private void TriggerDeath()
    {
        if (health == null) return;
        if (health.IsDead) return;

        health.Die();
    }

    private void ApplyRecentering()
    {
        if (tracker == null) return;

        Vector3 currentPos = transform.position;
        Vector3 targetPos = tracker.ClosestPoint;

        // Clamping keeps the result between the current position and the path point. For example,
        // a factor of 0.5 with the craft 4 units off the path moves it 2 units toward the path.
        float factor = Mathf.Clamp01(recenterFactor);
        Vector3 newPos = Vector3.Lerp(currentPos, targetPos, factor);

        // Keep rotation aligned with the tangent of current segment
        transform.SetPositionAndRotation(newPos, tracker.PathRotation);
    }

    private void ResetVelocity()
    {
        rb.linearVelocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;
    }

    private void ApplyDamage()
    {
        if (health == null) return;

        // Speed is read when the trigger is entered. For example, a base of 5, a speed of 12 and
        // 0.5 per unit of speed give 5 + 6 = 11 damage.
        float speed = rb.linearVelocity.magnitude;
        int totalDamage = baseDamage + Mathf.RoundToInt(speed * damagePerSpeed);

        // A total of zero or less sends no request at all.
        if (totalDamage <= 0) return;

        var req = new TestHealthModificationRequest(HealthModificationType.Damage, totalDamage, ownerController, "TubeCollision", null);

        health.ModifyHealth(req);
    }
}
