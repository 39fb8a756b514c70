/*
 * Fills TestController's component properties for ability tests by writing the private fields
 * behind them through reflection, then sets up the handlers. Start gathers components from the
 * same GameObject, stores them, initialises the weapon, ability and health handlers in that order,
 * subscribes to death, and zeroes the rigidbody's motion. The empty overrides stop the base
 * OnEnable, OnDisable and FixedUpdate from running, and death only deactivates the object.
 */
using System.Reflection;
using UnityEngine;

[DisallowMultipleComponent]
public sealed class TestAbilityHarnessController : TestController
{
    private const BindingFlags PrivateInstanceFlags = BindingFlags.Instance | BindingFlags.NonPublic;

    /// <summary>
    /// Each field is looked up by name once; if TestController has no field of that name, GetField
    /// returns null and the ?. in Start skips that assignment, leaving the property unset.
    /// </summary>
    private static readonly FieldInfo PlaneRigidbodyBackingField =
        typeof(TestController).GetField("<PlaneRigidbody>k__BackingField", PrivateInstanceFlags);
    private static readonly FieldInfo StatusHandlerBackingField =
        typeof(TestController).GetField("<StatusHandler>k__BackingField", PrivateInstanceFlags);
    private static readonly FieldInfo WeaponHandlerBackingField =
        typeof(TestController).GetField("<WeaponHandler>k__BackingField", PrivateInstanceFlags);
    private static readonly FieldInfo HealthComponentBackingField =
        typeof(TestController).GetField("<HealthComponent>k__BackingField", PrivateInstanceFlags);
    private static readonly FieldInfo PlaneColliderBackingField =
        typeof(TestController).GetField("<PlaneCollider>k__BackingField", PrivateInstanceFlags);
    private static readonly FieldInfo AbilityHandlerBackingField =
        typeof(TestController).GetField("<AbilityHandler>k__BackingField", PrivateInstanceFlags);

    protected override void Start()
    {
        // Stops a second run from re-initialising handlers and adding a second OnDeath
        // subscription.
        if (hasInitialized)
        {
            return;
        }

        Rigidbody rb = GetComponent<Rigidbody>();
        StatusHandler statusHandler = GetComponent<StatusHandler>();
        TestWeaponHandler weaponHandler = GetComponent<TestWeaponHandler>();
        TestHealthComponent healthComponent = GetComponent<TestHealthComponent>();
        Collider planeCollider = GetComponent<Collider>();
        TestPlaneAbilitySet abilityHandler = GetComponent<TestPlaneAbilitySet>();

        PlaneRigidbodyBackingField?.SetValue(this, rb);
        StatusHandlerBackingField?.SetValue(this, statusHandler);
        WeaponHandlerBackingField?.SetValue(this, weaponHandler);
        HealthComponentBackingField?.SetValue(this, healthComponent);
        PlaneColliderBackingField?.SetValue(this, planeCollider);
        AbilityHandlerBackingField?.SetValue(this, abilityHandler);

        weaponHandler?.Initialize(this, null);
        abilityHandler?.Initialize(this, true);
        healthComponent?.Initialise();

        if (healthComponent)
        {
            healthComponent.OnDeath += StartDeathSequence;
        }

        if (rb)
        {
            rb.linearVelocity = Vector3.zero;
            rb.angularVelocity = Vector3.zero;
        }

        hasInitialized = true;
    }

    /// <summary>
    /// Overridden without calling base, so the base logic does not run; the same holds for
    /// OnDisable and FixedUpdate.
    /// </summary>
    protected override void OnEnable()
    {
    }

    protected override void OnDisable()
    {
    }

    protected override void OnDestroy()
    {
        // Unsubscribing keeps the health component's event from still referencing this destroyed
        // controller.
        TestHealthComponent healthComponent = GetComponent<TestHealthComponent>();
        if (healthComponent)
        {
            healthComponent.OnDeath -= StartDeathSequence;
        }
    }

    protected override void FixedUpdate()
    {
    }

    protected override void StartDeathSequence()
    {
        // hasInitialized stays true, so re-enabling the object does not repeat the setup in Start.
        gameObject.SetActive(false);
    }
}
