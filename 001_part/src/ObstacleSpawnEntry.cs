/*
 * Serializable Inspector data for placing one obstacle type along the path. It holds the
 * obstacle's data asset and prefab, where on the path and how often it may appear, spacing and
 * count limits, and its footprint. It also sets an extra random rotation about the path's forward
 * axis.
 */
using System;
using UnityEngine;

/// <summary>
/// Per-obstacle spawn configuration.
/// </summary>
[Serializable]
public struct ObstacleSpawnEntry
{
	[Header("Data")]
	[Tooltip("Obstacle data defining stats and motion.")]
	public ArcadeObstacleData obstacleData;

	[Header("Prefab")]
	[Tooltip("Obstacle prefab to spawn.")]
	public ObstacleBehaviour obstaclePrefab;

	[Header("Spawn Rules")]
	[Tooltip("Normalized path range [0,1] where this obstacle can spawn.")]
	[MinMaxFloatOptions(0, 1)]
	public MinMaxFloat spawnProgress;

	/// <summary>
	/// Range only drives the Inspector slider and does not clamp values assigned in script.
	/// </summary>
	[Tooltip("Chance per eligible path point to spawn this obstacle.")]
	[Range(0f, 1f)]
	public float spawnChancePerPoint;

	/// <summary>
	/// Min(0) bounds Inspector input for this and the later integer limits, and enforces nothing at
	/// runtime.
	/// </summary>
	[Tooltip("Minimum number of path segments between spawns of this entry.")]
	[Min(0)]
	public int minSegmentSpacing;

	[Tooltip("Maximum number of obstacles that can spawn on a single segment (0 = unlimited).")]
	[Min(0)]
	public int maxSpawnPerSegment;

	[Header("Band Constraints")]
	[Tooltip("Minimum number of bands between spawns of this entry.")]
	[Min(0)]
	public int minBandSpacing;

	[Tooltip("Maximum number of obstacles that can spawn in a single band (0 = unlimited).")]
	[Min(0)]
	public int maxPerBand;

	[Tooltip("Maximum number of obstacles spawned for this entry. 0 = no spawn.")]
	[Min(0)]
	public int maxCount;

	[Tooltip("Centered cubic cell footprint used for occupancy and clearance checks.")]
	public CellFootprint footprint;

	[Tooltip("Random extra rotation around the path forward axis, in degrees.")]
	[MinMaxFloatOptions(0f, 180f)]
	public MinMaxFloat rotation;
}
