/*
 * Serializable wave holding a start delay and the list of ArenaBossSpawn groups it releases.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public struct ArenaBossWave
{
	[Tooltip("Delay before this wave begins after the arena is activated.")]
	[Min(0f)]
	public float delaySeconds;

	public List<ArenaBossSpawn> spawns;
}
