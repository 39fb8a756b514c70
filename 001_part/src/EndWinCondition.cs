/*
 * Win conditions: reaching the level cap or defeating the boss.
 */
using UnityEngine;
using Unity.Netcode;

public enum EndWinCondition
{
	ReachLevelCap,
	BossDefeated,
}
