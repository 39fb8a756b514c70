using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Per-team spawn configuration and runtime roster, held in TeamManager.teamDataList.
/// </summary>
[Serializable]
public class TeamData
{
    public Team team;

    /// <summary>
    /// Renderer whose bounds mark where this team's planes and lifelines spawn.
    /// </summary>
    public Renderer teamSpawnArea;

    /// <summary>
    /// Network object ids of the team's spawned lifelines (filled by the server as they spawn).
    /// </summary>
    [NonSerialized] public List<ulong> teamLifelines = new List<ulong>();
}
