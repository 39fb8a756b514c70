/*
 * Trigger-based damage source: when a collider enters, it damages that object through its
 * HealthComponent, crediting the owner and this GameObject's name.
 */
using Unity.Netcode;
using UnityEngine;


public class DamageDealerComponent : NetworkBehaviour
{
    public int damage;
    public Controller owner;
    public bool isPiercingDamage;

    public virtual void OnTriggerEnter(Collider collision)
    {
        Debug.Log(collision.gameObject.name);
        if(collision.gameObject.TryGetComponent<HealthComponent>(out HealthComponent health))
        {
            // Colliders without a HealthComponent are only logged.
            health.ModifyHealth(HealthModificationType.Damage, damage, owner,name);
        }
        Debug.Log(gameObject.transform.position);
    }
}
