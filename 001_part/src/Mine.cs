using Unity.Netcode;
using UnityEngine;

/// <summary>
/// This class handles a mine that can arm itself
/// after a delay, detonate after triggered and deal damage in an
/// area of space
/// </summary>
public class Mine : DamageDealerComponent
{
    // Shared collider buffer
    // to overlap objects hit
    static readonly Collider[] hitObjects = new Collider[0xA];
    // Settings of this mine
    public MineData mineData;
    // Private internal logic properties
    bool isTriggered;
    bool isArmed;

    /// <summary>
    /// Start runs on every peer, so the arming delay and armed sound happen locally on each one.
    /// </summary>
    void Start()
    {
        // Start the arming sequence
        // if the arming time is higher
        // than zero
        if (mineData.armingTime > 0)
        {
            StartCoroutine(Arming());
        }
        else
        {
            // A zero or negative arming time arms the mine at once.
            isArmed = true;
        }
    }

    // On collider trigger, detonate
    public override void OnTriggerEnter(Collider other)
    {
        // If the mine is not armed, return
        if (!isArmed) { return; }

        // If the mine is not server, return
        if (!IsServer) { return; }

        // Only colliders carrying a PlayerController set the mine off; anything else is ignored.
        if (other.TryGetComponent<PlayerController>(out _) && !isTriggered)
        {
            // Set before the delay starts, so further touches during the countdown cannot start a
            // second detonation.
            isTriggered = true;

            StartCoroutine(Detonate());
        }
    }

    // Mine arming sequence
    System.Collections.IEnumerator Arming()
    {
        yield return new WaitForSeconds(mineData.armingTime);

        isArmed = true;


        // Start the sound at location
        if(mineData.armedSound != null)
        {
            AudioSource.PlayClipAtPoint(mineData.armedSound, transform.position);
        }
    }

    // Mine detonation sequence
    System.Collections.IEnumerator Detonate()
    {
        // The countdown runs to the end even if the player leaves the radius.
        yield return new WaitForSeconds(mineData.detonationTime);

        Explode();
    }

    // Mine explotion
    void Explode()
    {
        // Reached only on the server, because detonation starts only after the server check, so
        // this sound and effect are created there.
        if (mineData.explosionSound != null)
        {
            // Play a sound at this position
            AudioSource.PlayClipAtPoint(mineData.explosionSound, transform.position);
        }

        // Create mine explotion effect
        Instantiate(mineData.explosionEffect, transform.position, Quaternion.identity);

        // Overlap anything in proximity
        int hits = Physics.OverlapSphereNonAlloc(
            transform.position,
            mineData.explosionRadius,
            hitObjects);

        // For any component that is found with a health component
        // apply damage
        for (int i = 0; i < hits; i++)
        {
            // Handle damaging hit components
            if (
                hitObjects[i].TryGetComponent(
                    out HealthComponent healthComponent))
            {
                // Each collider the shared buffer received is damaged, with owner and mine name
                // given as the source.
                healthComponent.ModifyHealth(
                    HealthModificationType.Damage,
                    mineData.damage,
                    owner,
                    gameObject.name);
            }
        }

        // Destroy this mine
        Destroy(gameObject);
    }
}
