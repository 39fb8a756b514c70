/*
 * Keys for configurable match settings, with Undefined as the default value.
 */
using UnityEngine;
using Unity.Netcode;

public enum MatchSettingType
{
	Undefined,
	GameMode,
	MinLevel,
	MaxLevel,
	MaxPlayers,
	MaxBots,
	Map,
	TimeLimit,
	ScoreLimit,
	Lifeline,
	Team,
	Laps,
}
