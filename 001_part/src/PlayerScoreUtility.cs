/*
 * Increments one scoreboard stat for a client id. Each call fetches the entry through
 * TeamManager.Instance.GetOrCreateScoreEntry, so the first stat recorded for an unseen player
 * creates that player's entry. Damage and healing add the amount exactly as given, while kills,
 * deaths, assists and lifelines add one.
 */
using UnityEngine;

public static class PlayerScoreUtility
{
    public static void AddDamageDone(ulong player, int amount)
    {
        // The amount is not checked, so a negative value lowers the total.
        var entry = TeamManager.Instance.GetOrCreateScoreEntry(player);
        entry.damageDone += amount;
    }
    public static void AddDamageReceived(ulong player, int amount)
    {
        var entry = TeamManager.Instance.GetOrCreateScoreEntry(player);
        entry.damageReceived += amount;
    }

    public static void RegisterKill(ulong killer)
    {
        var entry = TeamManager.Instance.GetOrCreateScoreEntry(killer);
        // Each call counts one kill, so a caller that reports the same kill twice records two.
        entry.kills++;
    }

    public static void RegisterDeath(ulong victim)
    {
        var entry = TeamManager.Instance.GetOrCreateScoreEntry(victim);
        entry.deaths++;
    }

    public static void AddHealingDone(ulong healer, int amount)
    {
        var entry = TeamManager.Instance.GetOrCreateScoreEntry(healer);
        entry.healingDone += amount;
    }
    public static void AddHealingReceived(ulong receiver, int amount)
    {
        var entry = TeamManager.Instance.GetOrCreateScoreEntry(receiver);
        entry.healingReceived += amount;
    }
    public static void RegisterAssist(ulong assister)
    {
        var entry = TeamManager.Instance.GetOrCreateScoreEntry(assister);
        entry.assists++;
    }
    public static void RegisterLifelineDestroyed(ulong killer)
    {
        var entry = TeamManager.Instance.GetOrCreateScoreEntry(killer);
        entry.lifelinesDestroyed++;
    }
}
