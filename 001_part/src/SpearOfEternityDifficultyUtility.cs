/*
 * Maps a DifficultyRank to tuning numbers for the Spear of Eternity encounter. Each resolver tests
 * thresholds from the top down, so any rank at or above Extreme gets the Extreme value and any
 * rank below Medium gets the lowest-tier value. Cooldowns fall and the energy pool and
 * regeneration rise as rank increases. Energy costs subtract fixed amounts floored at zero, and
 * the HP resolvers add per-part bonuses to a health component's base max HP.
 */
using UnityEngine;

/// <summary>
/// Shared difficulty resolution helpers for Spear of Eternity encounters.
/// </summary>
public static class SpearOfEternityDifficultyUtility
{
    public static float ResolveMainCannonBaseCooldown(DifficultyRank presetDifficultyRank)
    {
        // Cooldown of 60, 50, 40 or 30 seconds going up the tiers.
        return presetDifficultyRank >= DifficultyRank.Extreme
            ? 30f
            : presetDifficultyRank >= DifficultyRank.Hard
                ? 40f
                : presetDifficultyRank >= DifficultyRank.Medium
                    ? 50f
                    : 60f;
    }

    public static float ResolveOrbitBreakerBaseCooldown(DifficultyRank presetDifficultyRank)
    {
        // Cooldown of 80, 70, 60 or 50 seconds going up the tiers.
        return presetDifficultyRank >= DifficultyRank.Extreme
            ? 50f
            : presetDifficultyRank >= DifficultyRank.Hard
                ? 60f
                : presetDifficultyRank >= DifficultyRank.Medium
                    ? 70f
                    : 80f;
    }

    public static float ResolveRepositionBaseCooldown(DifficultyRank presetDifficultyRank)
    {
        // Cooldown of 60, 55, 50 or 45 seconds going up the tiers; this is a smaller spread than
        // the other cooldowns.
        return presetDifficultyRank >= DifficultyRank.Extreme
            ? 45f
            : presetDifficultyRank >= DifficultyRank.Hard
                ? 50f
                : presetDifficultyRank >= DifficultyRank.Medium
                    ? 55f
                    : 60f;
    }

    public static float ResolveMaxEnergy(DifficultyRank presetDifficultyRank)
    {
        return presetDifficultyRank >= DifficultyRank.Extreme
            ? 1200f
            : presetDifficultyRank >= DifficultyRank.Hard
                ? 1050f
                : presetDifficultyRank >= DifficultyRank.Medium
                    ? 900f
                    : 750f;
    }

    public static float ResolveEnergyRegenPerSecond(DifficultyRank presetDifficultyRank)
    {
        return presetDifficultyRank >= DifficultyRank.Extreme
            ? 30f
            : presetDifficultyRank >= DifficultyRank.Hard
                ? 25f
                : presetDifficultyRank >= DifficultyRank.Medium
                    ? 20f
                    : 15f;
    }

    public static float ResolveOrbitBreakerEnergyCost(float baseEnergyCost, DifficultyRank presetDifficultyRank)
    {
        // Medium and Hard share the 50 discount and Extreme takes 100 off. A base cost of 120 at
        // Extreme gives 20, and a base of 80 floors to 0.
        return presetDifficultyRank >= DifficultyRank.Extreme
            ? Mathf.Max(0f, baseEnergyCost - 100f)
            : presetDifficultyRank >= DifficultyRank.Medium
                ? Mathf.Max(0f, baseEnergyCost - 50f)
                : baseEnergyCost;
    }

    public static float ResolveMainCannonEnergyCost(float baseEnergyCost, DifficultyRank presetDifficultyRank)
    {
        // Ranks at Hard and above pay 50 less, floored at zero; lower ranks pay the full base
        // cost.
        return presetDifficultyRank >= DifficultyRank.Hard ? Mathf.Max(0f, baseEnergyCost - 50f) : baseEnergyCost;
    }

    public static int ResolveCoreHp(TestHealthComponent health, DifficultyRank presetDifficultyRank)
    {
        // Core and heat sink share the same bonuses of 50, 100 and 150.
        return ResolveHpByRank(health, presetDifficultyRank, 50, 100, 150);
    }

    public static int ResolveHeatSinkHp(TestHealthComponent health, DifficultyRank presetDifficultyRank)
    {
        return ResolveHpByRank(health, presetDifficultyRank, 50, 100, 150);
    }

    public static int ResolveChargerHp(TestHealthComponent health, DifficultyRank presetDifficultyRank)
    {
        return ResolveHpByRank(health, presetDifficultyRank, 5, 15, 25);
    }

    public static int ResolveThrusterHp(TestHealthComponent health, DifficultyRank presetDifficultyRank)
    {
        return ResolveHpByRank(health, presetDifficultyRank, 10, 20, 30);
    }

    /// <summary>
    /// easyBonus applies from Medium up to just below Hard, hardBonus from Hard up to just below
    /// Extreme, and extremeBonus at Extreme and above.
    /// </summary>
    private static int ResolveHpByRank(TestHealthComponent health, DifficultyRank presetDifficultyRank, int easyBonus, int hardBonus, int extremeBonus)
    {
        // A missing health component counts as 1 HP, and a base max HP below 1 is raised to 1. For
        // example, a charger with BaseMaxHP 40 at Hard resolves to 55.
        int baseHp = health ? Mathf.Max(1, health.BaseMaxHP) : 1;
        return presetDifficultyRank >= DifficultyRank.Extreme
            ? baseHp + extremeBonus
            : presetDifficultyRank >= DifficultyRank.Hard
                ? baseHp + hardBonus
                : presetDifficultyRank >= DifficultyRank.Medium
                    ? baseHp + easyBonus
                    : baseHp;
    }
}
