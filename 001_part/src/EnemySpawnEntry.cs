/*
 * Serializable Inspector data telling spawning code which archetype and prefab to place for one
 * enemy type. It also sets which part of the path the enemy may appear on, how often and how far
 * apart, how many at most, and its footprint.
 */
using System;
using UnityEngine;

/// <summary>
/// Per-enemy spawn configuration.
/// </summary>
[Serializable]
public struct EnemySpawnEntry
{
	[Header("Archetype")]
	[Tooltip("Enemy archetype that defines stats and behaviour.")]
	public EnemyArchetypeData archetype;

	[Header("Prefab")]
	[Tooltip("Enemy prefab to spawn.")]
	public GameObject enemyPrefab;

	[Header("Spawn Rules")]
	[Tooltip("Normalized path range [0,1] where this enemy can spawn.")]
	[MinMaxFloatOptions(0, 1)]
	public MinMaxFloat spawnProgress;

	/// <summary>
	/// Range only shapes the Inspector slider, so values assigned from script outside 0 to 1 are
	/// not clamped.
	/// </summary>
	[Tooltip("Chance per eligible path point to spawn this enemy.")]
	[Range(0f, 1f)]
	public float spawnChancePerPoint;

	/// <summary>
	/// Min(0) likewise bounds only Inspector input for this and the integer limits that follow.
	/// </summary>
	[Tooltip("Minimum number of path segments between spawns of this entry.")]
	[Min(0)]
	public int minSegmentSpacing;

	[Tooltip("Maximum number of enemies that can spawn on a single segment (0 = unlimited).")]
	[Min(0)]
	public int maxSpawnPerSegment;

	[Header("Band Constraints")]
	[Tooltip("Minimum number of bands between spawns of this entry.")]
	[Min(0)]
	public int minBandSpacing;

	[Tooltip("Maximum number of enemies that can spawn in a single band (0 = unlimited).")]
	[Min(0)]
	public int maxPerBand;

	[Tooltip("Maximum number of enemies spawned for this entry. 0 = no spawn.")]
	[Min(0)]
	public int maxCount;

	[Tooltip("Centered cubic cell footprint used for occupancy and clearance checks.")]
	public CellFootprint footprint;
}
