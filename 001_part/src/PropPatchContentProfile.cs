/*
 * Serialized asset holding what a single foliage patch may contain and the random ranges it is
 * generated from: a pool of distribution meshes, grass, flower, tree, rock and rubble entries, and
 * ranges for scale, point count, rotation and how many of each kind to use. It only stores data
 * and has no methods of its own.
 */
using UnityEngine;
using UnityEngine.Scripting.APIUpdating;
using UnityEngine.Serialization;

/// <summary>
/// Authoritative random GPU foliage patch content contract.
/// </summary>
[MovedFrom(false, null, null, "VegetationPatchContentProfile")]
[CreateAssetMenu(fileName = "PropPatchContentProfile", menuName = "EvriVex/Props/Patch Content Profile")]
public sealed class PropPatchContentProfile : ScriptableObject
{
    [Header("Patch Variation")]
    [Tooltip("Distribution meshes used to shape the grass patch footprint before projection onto the target surface.")]
    public Mesh[] distributionMeshes;

    /// <summary>
    /// Nothing in this asset checks the entries or the ranges, so empty arrays or a min above its
    /// max are stored exactly as set.
    /// </summary>
    [Header("Patch Content")]
    [Tooltip("Grass mesh/material entries. One valid grass entry is chosen per patch.")]
    public VegetationScatterEntry[] grassEntries;

    [Tooltip("Optional flower mesh/material entries mixed into the grass renderer.")]
    public VegetationScatterEntry[] flowerEntries;

    /// <summary>
    /// The FormerlySerializedAs attributes let assets saved under either listed field name still
    /// fill this array when they load.
    /// </summary>
    [Tooltip("Tree prefabs that can be spawned into each patch.")]
    [FormerlySerializedAs("propEntries")]
    [FormerlySerializedAs("treeEntries")]
    public PropScatterEntry[] treeEntries;

    [Tooltip("Rock prefabs that can be spawned into each patch.")]
    public PropScatterEntry[] rockEntries;

    [Tooltip("Small rubble prefabs that can be spawned into each patch.")]
    public PropScatterEntry[] rubbleEntries;

    [Tooltip("Uniform scale range applied to the patch distribution mesh.")]
    public MinMaxFloat uniformScaleRange = new(0.85f, 1.35f);

    /// <summary>
    /// Point count is a float range, while the prop count ranges below are integer ranges.
    /// </summary>
    [Tooltip("Point count range sent to the grass renderer for each generated patch.")]
    public MinMaxFloat pointCountRange = new(120f, 320f);

    [Tooltip("Local rotation axis used when rotating a patch in transform and tube modes.")]
    public Vector3 rotationAxis = Vector3.up;

    [Tooltip("Random rotation range applied around the patch rotation axis.")]
    public MinMaxFloat rotationDegreesRange = new(0f, 360f);

    /// <summary>
    /// A value of 2 means two flower types are mixed in, each with its own density weight, not two
    /// individual flowers.
    /// </summary>
    [Tooltip("How many distinct flower entries to mix into a patch, not how many individual flowers to spawn.")]
    [FormerlySerializedAs("flowerCountRange")]
    public MinMaxInt flowerEntryCountRange = new(0, 2);

    [Tooltip("How many tree props to attempt to place per patch.")]
    [FormerlySerializedAs("propCountRange")]
    [FormerlySerializedAs("treeCountRange")]
    public MinMaxInt treeCountRange = new(0, 2);

    [Tooltip("How many rock props to attempt to place per patch.")]
    public MinMaxInt rockCountRange = new(0, 2);

    [Tooltip("How many rubble props to attempt to place per patch.")]
    public MinMaxInt rubbleCountRange = new(0, 4);

    [Tooltip("Relative density weight applied to each selected flower entry compared to the chosen grass entry.")]
    public MinMaxFloat flowerDensityRange = new(0.03f, 0.12f);
}
