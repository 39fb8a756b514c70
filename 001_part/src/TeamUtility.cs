/*
 * Holds the four assignable teams, picks one at random and maps a team to a display colour; any
 * other team value gets rosyBrown.
 */
using UnityEngine;

public static class TeamUtility
{
    public static readonly Team[] assignableTeams = { Team.Red, Team.Blue, Team.Green, Team.Yellow };

    public static Team RandomTeam => assignableTeams[Random.Range(0, assignableTeams.Length)];

    public static Color GetTeamColor(Team team)
    {
        return team switch
        {
            Team.Red => Color.red,
            Team.Blue => Color.blue,
            Team.Green => Color.green,
            Team.Yellow => Color.yellow,
            _ => Color.rosyBrown
        };
    }
}
