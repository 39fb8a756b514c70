/*
 * Holds the serializable mesh and material for one point-grass vegetation entry.
 */
using UnityEngine;

[System.Serializable]
public struct VegetationScatterEntry
{
    [Tooltip("Inspector label used to identify this vegetation entry.")]
    public string label;

    [Tooltip("Blade mesh used by the point grass renderer for this entry.")]
    public Mesh mesh;

    [Tooltip("Material used by the point grass renderer for this entry.")]
    public Material material;

    /// <summary>
    /// Both assets must be assigned and not destroyed for the entry to count.
    /// </summary>
    public readonly bool IsValid => mesh && material;
}
