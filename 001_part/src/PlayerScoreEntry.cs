using System;

/// <summary>
/// One controller's running match score. The server keeps one entry per controller (players and
/// bots alike) in TeamManager, keyed by the controller's network object id, and PlayerScoreUtility
/// adds to it as damage, healing, kills and deaths happen.
/// </summary>
[Serializable]
public class PlayerScoreEntry
{
    public ulong controllerId;
    public int kills;
    public int assists;
    public int deaths;
    public int damageDone;
    public int damageReceived;
    public int healingDone;
    public int healingReceived;
    public int lifelinesDestroyed;

    public PlayerScoreEntry(ulong controllerId) => this.controllerId = controllerId;
}
