/*
 * Orders scoreboard entries by one chosen stat, highest first. OrderByKeyDesc and ThenByKeyDesc
 * build lazy LINQ chains for a primary key and further keys. SortByKeyDesc instead sorts a List in
 * place with a struct comparer that breaks ties by ascending controllerId, so equal stats still
 * come out in a fixed order.
 */
using System.Collections.Generic;
using System.Linq;

public static class PlayerScoreEntryExtensions
{
    public static IOrderedEnumerable<PlayerScoreEntry> OrderByKeyDesc(this IEnumerable<PlayerScoreEntry> src, PlayerScoreSortKey key)
    {
        // An unrecognized key falls back to ordering by kills.
        return key switch
        {
            PlayerScoreSortKey.Kills => src.OrderByDescending(e => e.kills),
            PlayerScoreSortKey.Assists => src.OrderByDescending(e => e.assists),
            PlayerScoreSortKey.Deaths => src.OrderByDescending(e => e.deaths),
            PlayerScoreSortKey.DamageDone => src.OrderByDescending(e => e.damageDone),
            PlayerScoreSortKey.DamageReceived => src.OrderByDescending(e => e.damageReceived),
            PlayerScoreSortKey.HealingDone => src.OrderByDescending(e => e.healingDone),
            PlayerScoreSortKey.HealingReceived => src.OrderByDescending(e => e.healingReceived),
            PlayerScoreSortKey.LifelinesDestroyed => src.OrderByDescending(e => e.lifelinesDestroyed),
            _ => src.OrderByDescending(e => e.kills),
        };
    }

    public static IOrderedEnumerable<PlayerScoreEntry> ThenByKeyDesc(this IOrderedEnumerable<PlayerScoreEntry> src, PlayerScoreSortKey key)
    {
        // An unrecognized key returns the chain unchanged and adds no extra ordering, unlike the
        // kills fallback in OrderByKeyDesc.
        return key switch
        {
            PlayerScoreSortKey.Kills => src.ThenByDescending(e => e.kills),
            PlayerScoreSortKey.Assists => src.ThenByDescending(e => e.assists),
            PlayerScoreSortKey.Deaths => src.ThenByDescending(e => e.deaths),
            PlayerScoreSortKey.DamageDone => src.ThenByDescending(e => e.damageDone),
            PlayerScoreSortKey.DamageReceived => src.ThenByDescending(e => e.damageReceived),
            PlayerScoreSortKey.HealingDone => src.ThenByDescending(e => e.healingDone),
            PlayerScoreSortKey.HealingReceived => src.ThenByDescending(e => e.healingReceived),
            PlayerScoreSortKey.LifelinesDestroyed => src.ThenByDescending(e => e.lifelinesDestroyed),
            _ => src
        };
    }

    // Avoids LINQ allocation for tiny lists
    public static void SortByKeyDesc(this List<PlayerScoreEntry> list, PlayerScoreSortKey key)
    {
        // List.Sort is not stable, so the comparer's controllerId tiebreak is what keeps equal
        // entries in a repeatable order.
        list.Sort(new PlayerScoreEntryDescComparer(key));
    }

    private readonly struct PlayerScoreEntryDescComparer : IComparer<PlayerScoreEntry>
    {
        private readonly PlayerScoreSortKey key;
        public PlayerScoreEntryDescComparer(PlayerScoreSortKey key) => this.key = key;

        public int Compare(PlayerScoreEntry a, PlayerScoreEntry b)
        {
            // Each stat is widened to long so that one comparison serves every field.
            long va = Get(in a, key);
            long vb = Get(in b, key);
            // Comparing b to a reverses the order: with 5 kills for a and 3 for b, the result is
            // negative and a sorts first.
            int cmp = vb.CompareTo(va); // desc
            if (cmp != 0) return cmp;

            // On equal stats, the lower controllerId comes first.
            return a.controllerId.CompareTo(b.controllerId);
        }

        /// <summary>
        /// An unrecognized key gives 0 for every entry, so the order then rests on controllerId
        /// alone.
        /// </summary>
        private static long Get(in PlayerScoreEntry e, PlayerScoreSortKey k) => k switch
        {
            PlayerScoreSortKey.Kills => e.kills,
            PlayerScoreSortKey.Assists => e.assists,
            PlayerScoreSortKey.Deaths => e.deaths,
            PlayerScoreSortKey.DamageDone => e.damageDone,
            PlayerScoreSortKey.DamageReceived => e.damageReceived,
            PlayerScoreSortKey.HealingDone => e.healingDone,
            PlayerScoreSortKey.HealingReceived => e.healingReceived,
            PlayerScoreSortKey.LifelinesDestroyed => e.lifelinesDestroyed,
            _ => 0
        };
    }
}
