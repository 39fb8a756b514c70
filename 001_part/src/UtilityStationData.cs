/*
 * Configures a utility station emplacement: how long it lasts, its effect range, a tick interval,
 * an effect prefab and an activation sound.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "UtilityStationData", menuName = "Scriptable/Emplacement Data/Utility Station")]
public class UtilityStationData : EmplacementData
{
    public float duration;

    [Header("Core Settings")]
    public float range = 10f;

    // For things like healing ticks or continuous effects (optional)
    public float tickInterval = 1f;

    [Tooltip("Visual or functional zone (e.g., healing aura, radar pulse)")]
    public GameObject effectPrefab;

    [Tooltip("Sound when deployed or triggered")]
    public AudioClip activationSound;
}
