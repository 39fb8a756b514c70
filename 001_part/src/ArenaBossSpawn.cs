/*
 * Serializable description of one group of bosses in an arena wave. It sets the archetype, an
 * optional prefab, how many to spawn, which spawn point group to use and the difficulty tier.
 */
using System;
using UnityEngine;

[Serializable]
public struct ArenaBossSpawn
{
	[Tooltip("Boss archetype that defines identity, scoring, and prefab defaults.")]
	public BossArchetypeData archetype;

	[Tooltip("Optional prefab override. If empty, the archetype prefab is used.")]
	public GameObject prefabOverride;

	/// <summary>
	/// Min(0) limits only Inspector input, and zero is a permitted count.
	/// </summary>
	[Tooltip("Number of bosses to spawn.")]
	[Min(0)]
	public int count;

	[Tooltip("Spawn point group id. Empty means any spawn point.")]
	public string spawnPointGroupId;

	[Tooltip("Preset difficulty tier used by the spawned boss to enable/tune combat behavior.")]
	public DifficultyRank presetDifficultyRank;

	[Tooltip("If true, this spawn does not contribute to the boss-defeated win condition.")]
	public bool excludeFromCompletion;
}
