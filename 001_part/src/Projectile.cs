/*
 * Rigidbody projectile that Initialize launches and that destroys itself once its lifetime runs
 * out.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class Projectile : DamageDealerComponent
{
    public float speed;
    public float maxLifetime;
    public float currentLifetime;
    public Rigidbody projectileRigidbody;
    private Vector3 direction;

    public void Initialize(Vector3 shootDirection)
    {
        currentLifetime = 0;
        projectileRigidbody = GetComponent<Rigidbody>();
        direction = shootDirection;
        // The direction is not normalized here: (0, 0, 2) with a speed of 10 gives 20 units per
        // second.
        projectileRigidbody.linearVelocity = direction * speed;
        Debug.Log(shootDirection);
    }

    public virtual void FixedUpdate()
    {
        // Inside FixedUpdate, Time.deltaTime returns the fixed step, so this counts physics time.
        currentLifetime += Time.deltaTime;
        if (currentLifetime > maxLifetime)
        {
            Destroy(gameObject);
        }
    }
}
