/*
 * Serializable per-carrier spawn settings edited in the Unity Inspector. It holds only data: the
 * prefab, the ad profiles to show, where along the path and how often a carrier may appear,
 * spacing and count limits, footprint and how far it may move between bands.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Scripting.APIUpdating;
using UnityEngine.Serialization;

[Serializable]
[MovedFrom(false, null, null, "AirshipSpawnEntry")]
public struct AerialSpawnEntry
{
	[Header("Prefab")]
	[Tooltip("Aerial ad carrier prefab to spawn.")]
	[FormerlySerializedAs("airshipPrefab")]
	public AerialAdCarrier aerialPrefab;

	[Header("Ads")]
	[Tooltip("Profiles available for this carrier to display. Spawned carriers iterate this list across their configured displays.")]
	public List<HologramAdProfile> adProfiles;

	[Header("Spawn Rules")]
	[Tooltip("Normalized path range [0,1] where this carrier can spawn.")]
	[MinMaxFloatOptions(0, 1)]
	public MinMaxFloat spawnProgress;

	/// <summary>
	/// Range and Min only constrain values entered in the Inspector; values assigned from script
	/// are not clamped.
	/// </summary>
	[Tooltip("Chance per eligible path point to spawn this carrier.")]
	[Range(0f, 1f)]
	public float spawnChancePerPoint;

	[Tooltip("Minimum number of path segments between spawns of this entry.")]
	[Min(0)]
	public int minSegmentSpacing;

	[Tooltip("Maximum number of carriers that can spawn on a single segment (0 = unlimited).")]
	[Min(0)]
	public int maxSpawnPerSegment;

	[Header("Band Constraints")]
	[Tooltip("Minimum number of bands between spawns of this entry.")]
	[Min(0)]
	public int minBandSpacing;

	[Tooltip("Maximum number of carriers that can spawn in a single band (0 = unlimited).")]
	[Min(0)]
	public int maxPerBand;

	[Tooltip("Maximum number of carriers spawned for this entry. 0 = no spawn.")]
	[Min(0)]
	public int maxCount;

	[Tooltip("Centered cubic cell footprint used for occupancy and clearance checks.")]
	public CellFootprint footprint;

	[Header("Motion")]
	[Tooltip("How many bands this carrier may move forward/back from its spawn band. 0 disables motion.")]
	[Min(0)]
	public int motionBandLimit;
}
