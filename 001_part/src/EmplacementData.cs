using UnityEngine;

/// <summary>
/// Container for all descriptive and instance-specific data for an Emplacement (Playbook, Loadout, Spawn-in choice).
/// </summary>
public abstract class EmplacementData : ScriptableObject
{
    /// <summary>
    /// The class is abstract, so only subclasses can exist as assets.
    /// </summary>
    [Header("Basic Info")]
    public string emplacementName;
    public Sprite icon;
    public GameObject prefab;
    
    [Header("Classification")]
    public EmplacementType emplacementType;
    public MobilityType mobilityType;
    [TextArea] public string description;

    [Header("Sync Charge")]
    public float maxCharge;
    public float startCharge;
    public float passiveChargeGain;
    public bool destroyOnChargeDepletion;

    [Header("Limits & Description")]
    public int maxDeployCount = 1;
}
