/*
 * Holds the serializable settings for one scattered prop: the prefab to spawn, its random uniform
 * scale and yaw ranges, and which up axis it aligns to.
 */
using UnityEngine;
using UnityEngine.Scripting.APIUpdating;

[System.Serializable]
[MovedFrom(false, null, null, "VegetationPrefabScatterEntry")]
public struct PropScatterEntry
{
    [Tooltip("Inspector label used to identify this prop entry.")]
    public string label;

    [Tooltip("Prefab to instantiate when this entry is selected.")]
    public GameObject prefab;

    [Tooltip("Uniform world scale range applied to spawned instances of this prefab.")]
    public MinMaxFloat uniformScaleRange;

    [Tooltip("Random yaw rotation range in degrees applied around the chosen up axis.")]
    public MinMaxFloat yawDegreesRange;

    [Tooltip("Align this prop's up axis to the hit surface normal instead of the patch up direction.")]
    public bool alignToSurfaceNormal;

    /// <summary>
    /// Uses Unity's object-to-bool conversion, so an unassigned or destroyed prefab makes the entry
    /// invalid.
    /// </summary>
    public readonly bool IsValid => prefab;
}
