using System;
using UnityEngine;

/// <summary>
/// ScriptableObject event channel. Senders raise it with one of the payload kinds listed in
/// <see cref="GameEventType"/>; every listener subscribed to the matching event is called at once,
/// in subscription order. Raising with no listener does nothing.
/// </summary>
[CreateAssetMenu(fileName = "New Game Event", menuName = "Scriptable/Game Event")]
public class GameEvent : ScriptableObject
{
    [Tooltip("Payload kind this channel carries (documentation for the inspector).")]
    [SerializeField] private GameEventType eventType = GameEventType.NoParams;

    public event Action OnEventRaised;
    public event Action<bool> OnToggleEventRaised;
    public event Action<int, int> OnStatUpdateEventRaised;
    public event Action<Vector3> OnLocationEventRaised;
    public event Action<Color, float> OnColorEventRaised;
    public event Action<TestWeapon> OnTestWeaponEventRaised;
    public event Action<Weapon> OnWeaponEventRaised;
    public event Action<PickUpData> OnItemEventRaised;
    public event Action<HealthComponent, HealthModificationType, int, int, Controller, string> OnHealthModifiedEventRaised;

    public void RaiseEvent() => OnEventRaised?.Invoke();

    public void RaiseEvent(bool toggle) => OnToggleEventRaised?.Invoke(toggle);

    public void RaiseEvent(int first, int second) => OnStatUpdateEventRaised?.Invoke(first, second);

    public void RaiseEvent(Vector3 location) => OnLocationEventRaised?.Invoke(location);

    public void RaiseEvent(Color color, float value) => OnColorEventRaised?.Invoke(color, value);

    public void RaiseEvent(TestWeapon weapon) => OnTestWeaponEventRaised?.Invoke(weapon);

    public void RaiseEvent(Weapon weapon) => OnWeaponEventRaised?.Invoke(weapon);

    public void RaiseEvent(PickUpData item) => OnItemEventRaised?.Invoke(item);

    public void RaiseEvent(HealthComponent health, HealthModificationType type, int amount, int previousAmount, Controller source, string weaponName)
        => OnHealthModifiedEventRaised?.Invoke(health, type, amount, previousAmount, source, weaponName);

    /// <summary>
    /// True when anything listens for weapon payloads, so senders can skip building one.
    /// </summary>
    public bool HasWeaponSubscribers() => OnWeaponEventRaised != null;
}
