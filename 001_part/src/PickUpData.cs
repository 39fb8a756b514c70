/*
 * Base class for pickup assets: shared display data, a type tag, a usability check and a use
 * action, each taking the handler.
 */
using UnityEngine;

public abstract class PickUpData : ScriptableObject
{
    public Sprite icon;

    public string displayName;

    public string description;

    public abstract PickUpType PickUpType { get; }

    public abstract bool CanUsePickup(PickUpHandler handler);

    public abstract void TriggerUse(PickUpHandler handler);
}
