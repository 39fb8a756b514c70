/*
 * Kills the object through its health component when it hits an Environment-tagged collider or
 * another health-bearing object (missiles excepted), or when it leaves an Environment trigger.
 */
using UnityEngine;

[RequireComponent(typeof(TestHealthComponent))]
public class TestDestructibleCrashHandler : MonoBehaviour
{
    [SerializeField] private TestHealthComponent healthComponent;
    
    private void OnCollisionEnter(Collision collision)
    {
        if ((collision.collider.CompareTag("Environment") ||
             collision.collider.TryGetComponent<TestHealthComponent>(out _)) &&
            !collision.collider.TryGetComponent<TestMissile>(out _))
        {
            healthComponent.Die();
        }
    }

    /// <summary>
    /// Leaving an Environment trigger volume also counts as a crash.
    /// </summary>
    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Environment"))
        {
            healthComponent.Die();
        }
    }
}
