/*
 * Describes one health change as an immutable value: a type, an amount and optional source
 * details. The two constructors differ only in whether a source location is given.
 * _hasSourceLocation records which one ran, because a Vector3 cannot be null and (0,0,0) is also a
 * valid position. Check HasSourceLocation before trusting SourceLocation.
 */
using UnityEngine;

public readonly struct TestHealthModificationRequest
{
    // detect “unset” values without nullable readonly fields
    public bool HasSourceLocation => _hasSourceLocation;

    readonly HealthModificationType _type;
    readonly int _amount;
    readonly bool _hasSourceLocation;
    readonly Vector3 _sourceLocation;
    readonly TestController _sourceController;   // <- optional
    readonly string _weaponKey;                   // <- optional
    readonly Sprite _weaponIcon;                  // <- optional

    public HealthModificationType Type => _type;
    public int Amount => _amount;
    public Vector3 SourceLocation => _sourceLocation;
    public TestController SourceController => _sourceController;
    public string WeaponKey => _weaponKey;
    public Sprite WeaponIcon => _weaponIcon;

    // Base: no location
    public TestHealthModificationRequest(
        HealthModificationType type,
        int amount,
        TestController sourceController = null,
        string weaponKey = null,
        Sprite weaponIcon = null)
    {
        _type = type;
        // The amount is stored as given, with no sign or range check, so its meaning depends on
        // Type and on the consumer.
        _amount = amount;
        _hasSourceLocation = false;
        // The zeroed location is only a placeholder; the false flag on the line above marks it as
        // absent.
        _sourceLocation = default;
        _sourceController = sourceController;
        _weaponKey = weaponKey;
        _weaponIcon = weaponIcon;
    }

    // With location
    public TestHealthModificationRequest(
        HealthModificationType type,
        int amount,
        Vector3 sourceLocation,
        TestController sourceController = null,
        string weaponKey = null,
        Sprite weaponIcon = null)
    {
        _type = type;
        _amount = amount;
        _hasSourceLocation = true;
        _sourceLocation = sourceLocation;
        _sourceController = sourceController;
        _weaponKey = weaponKey;
        _weaponIcon = weaponIcon;
    }
}
