using UnityEngine;

public static class KnockbackUtility
{
    //  Knockback force per level
    public const float LightForce = 25f;
    public const float MediumForce = 50f;
    public const float HeavyForce = 75f;

    //  Get force magnitude by knockback enum
    public static float GetForce(KnockbackStrength strength)
    {
        return strength switch
        {
            KnockbackStrength.Light => LightForce,
            KnockbackStrength.Medium => MediumForce,
            KnockbackStrength.Heavy => HeavyForce,
            _ => MediumForce // Fallback
        };
    }

    //  Apply explosive force to a Rigidbody
    public static void ApplyExplosionForce(Rigidbody rb, KnockbackStrength strength, Vector3 origin, float radius, float upwardModifier = 0f)
    {
        if (!rb)
            return;

        float force = GetForce(strength);
        rb.AddExplosionForce(force, origin, radius, upwardModifier, ForceMode.Impulse);
    }

    //  Apply directional force to a Rigidbody
    public static void ApplyForce(Rigidbody rb, Vector3 direction, KnockbackStrength strength)
    {
        if (!rb)
            return;

        float force = GetForce(strength);
        rb.AddForce(direction.normalized * force, ForceMode.Impulse);
    }
}
