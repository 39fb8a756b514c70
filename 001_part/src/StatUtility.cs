using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Provides utilities for calculating modified player stats from flat and percentage bonuses.
/// </summary>
public static class StatUtility
{
    /// <summary>
    /// Applies flat and percentage bonuses to a base value.
    /// </summary>
    /// <param name="baseValue">The base value before any bonuses</param>
    /// <param name="flatBonus">Flat value to add to base</param>
    /// <param name="percentBonus">Percentage multiplier (e.g., 0.5 = +50%)</param>
    /// <returns>Modified value with bonuses applied</returns>
    public static float CalculateModifiedValue(float baseValue, float flatBonus, float percentBonus)
    {
        return (baseValue + flatBonus) * (1f + percentBonus);
    }

    /// <summary>
    /// Applies modifiers to a base value.
    /// </summary>
    public static float CalculateModifiedValue(float baseValue, (float flatBonus, float percentBonus) modifiers)
    {
        return CalculateModifiedValue(baseValue, modifiers.flatBonus, modifiers.percentBonus);
    }

    /// <summary>
    /// Applies flat and percentage bonuses to an integer base value, then rounds the result.
    /// The result is clamped at zero so stat displays and gameplay both read as non-negative values.
    /// Optional positive anchoring prevents small negative penalties from collapsing a positive stat to exactly zero.
    /// </summary>
    public static int CalculateModifiedInt(int baseValue, float flatBonus, float percentBonus, bool preservePositiveAsOne = false)
    {
        float modifiedValue = CalculateModifiedValue(baseValue, flatBonus, percentBonus);
        int roundedValue = Mathf.RoundToInt(modifiedValue);

        if (roundedValue < 0)
            roundedValue = 0;

        if (preservePositiveAsOne && roundedValue == 0 && modifiedValue > 0f)
            roundedValue = 1;

        return roundedValue;
    }

    /// <summary>
    /// Applies modifiers to an integer base value and rounds the result.
    /// </summary>
    public static int CalculateModifiedInt(int baseValue, (float flatBonus, float percentBonus) modifiers, bool preservePositiveAsOne = false)
    {
        return CalculateModifiedInt(baseValue, modifiers.flatBonus, modifiers.percentBonus, preservePositiveAsOne);
    }

    /// <summary>
    /// Sums all flat and percentage bonuses for a specific stat type from a modifier list.
    /// </summary>
    public static (float flatBonus, float percentBonus) SumModifiers(List<StatModifier> modifiers, StatType statType)
    {
        float totalFlat = 0f;
        float totalPercent = 0f;

        foreach (var modifier in modifiers)
        {
            if (modifier.statType == statType)
            {
                totalFlat += modifier.flatBonus;
                totalPercent += modifier.percentBonus;
            }
        }

        return (totalFlat, totalPercent);
    }
}
