/*
 * Keeps one object's stat modifiers and status effects, and caches summed flat and percent totals
 * per StatType for GetTotals to return. Each add, replacement, removal or expiry rebuilds the
 * totals only for the affected stat types through StatUtility.SumModifiers, then raises
 * OnStatChanged and the modifier events. FixedUpdate drives time: timed modifiers count down by
 * fixedDeltaTime, and status effects are ticked and dropped once finished. A modifier matching an
 * existing one on stat type, buff name and non-empty source id replaces it instead of stacking.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// Lifecycle is driven by FixedUpdate.
[DisallowMultipleComponent]
public sealed class StatusHandler : MonoBehaviour
{

    #region Events

    // Stat values changed
    public event Action<StatType> OnStatChanged;

    // New modifier added/replaced
    public event Action<StatModifier> OnModifierApplied;

    // Modifier removed
    public event Action<StatModifier> OnModifierRemoved;

    // Status effect removed
    public event Action<StatusEffect> OnStatusEffectRemoved;

    #endregion

    #region Public API

    /// <summary>
    /// These return the live lists as read-only views, so callers see later changes and must not
    /// hold them across frames expecting a snapshot.
    /// </summary>
    public IReadOnlyList<StatModifier> ActiveModifiers => modifiers;
    public IReadOnlyList<StatusEffect> ActiveStatusEffects => statusEffects;

    #endregion

    #region Update

    private void FixedUpdate()
    {
        if (modifiers.Count > 0)
            ProcessExpirations(Time.fixedDeltaTime);

        if (statusEffects.Count > 0)
            ProcessStatusEffects(Time.fixedDeltaTime);
    }

    #endregion

    #region API

    public void ApplyModifier(StatModifier modifier)
    {
        if (modifier == null) return;

        // Replacement keeps the list position and count unchanged, so refreshing a buff from the
        // same source resets it instead of stacking a second copy.
        int existing = FindReplaceIndex(modifier);
        if (existing >= 0)
        {
            // Swap in-place and re-aggregate once.
            StatModifier oldMod = modifiers[existing];
            modifiers[existing] = modifier;
            RebuildTotals(modifier.statType);
            // Listeners get OnStatChanged first, then the removal of the old modifier, then the
            // application of the new one.
            OnStatChanged?.Invoke(modifier.statType);
            OnModifierRemoved?.Invoke(oldMod);
            OnModifierApplied?.Invoke(modifier);
        }
        else
        {
            modifiers.Add(modifier);
            RebuildTotals(modifier.statType);
            OnStatChanged?.Invoke(modifier.statType);
            OnModifierApplied?.Invoke(modifier);
        }
    }

    // Removes the first matching instance, if present
    public void RemoveModifier(StatModifier modifier)
    {
        if (modifier == null) return;

        int idx = modifiers.IndexOf(modifier);
        if (idx < 0) return;

        modifiers.RemoveAt(idx);
        RebuildTotals(modifier.statType);
        OnStatChanged?.Invoke(modifier.statType);
        OnModifierRemoved?.Invoke(modifier);
    }

    // Removes all active modifiers with a matching name
    public void RemoveByBuffName(string buffName)
    {
        if (string.IsNullOrEmpty(buffName)) return;
        // A null or empty name removes nothing, so it cannot match modifiers that carry no name.
        RemoveWhere(m => m.buffName == buffName);
    }

    // Removes all modifiers that originate from a source id.
    public void RemoveBySourceId(string sourceId)
    {
        if (string.IsNullOrEmpty(sourceId)) return;
        RemoveWhere(m => m.source != null && m.source.SourceId == sourceId);
    }

    // Targeted removal combining SourceId + buffName - refresh path
    public void RemoveBySourceAndBuffName(string sourceId, string buffName)
    {
        if (string.IsNullOrEmpty(sourceId) || string.IsNullOrEmpty(buffName)) return;
        RemoveWhere(m => m.buffName == buffName && m.source != null && m.source.SourceId == sourceId);
    }

    #endregion

    #region Internals

    // Decrements timers, removes expired modifiers, rebuilds totals only when somehing actually changed
    private void ProcessExpirations(float dt)
    {
        HashSet<StatType> dirty = null;

        // Walks backwards so RemoveAt does not shift entries that are still to be visited.
        for (int i = modifiers.Count - 1; i >= 0; i--)
        {
            StatModifier m = modifiers[i];

            // A duration of exactly zero marks a permanent modifier; its timeRemaining is never
            // touched.
            if (m.duration == 0f) continue; // Permanent Modifier

            m.timeRemaining -= dt;
            if (m.timeRemaining > 0f)
            {
                modifiers[i] = m;
                continue;
            }

            // The set is allocated only when something expires, and each stat type is rebuilt
            // once; two ResonanceSpeed modifiers expiring on one step give one rebuild and one
            // OnStatChanged.
            dirty ??= new HashSet<StatType>();
            dirty.Add(m.statType);

            modifiers.RemoveAt(i);
            // Removal events fire during the loop, before the totals are rebuilt, so a handler
            // reading GetTotals here still sees the old values.
            OnModifierRemoved?.Invoke(m);
        }

        if (dirty == null || dirty.Count == 0) return;

        foreach (var type in dirty)
        {
            RebuildTotals(type);
            OnStatChanged?.Invoke(type);
        }
    }

    /// <summary>
    /// Shared by the three public removal methods, with the same backward walk and the same
    /// per-type rebuild as expiry.
    /// </summary>
    private void RemoveWhere(Func<StatModifier, bool> predicate)
    {
        HashSet<StatType> dirty = null;

        for (int i = modifiers.Count - 1; i >= 0; i--)
        {
            StatModifier m = modifiers[i];
            if (!predicate(m)) continue;

            dirty ??= new HashSet<StatType>();
            dirty.Add(m.statType);

            modifiers.RemoveAt(i);
            OnModifierRemoved?.Invoke(m);
        }

        if (dirty == null || dirty.Count == 0) return;

        foreach (var type in dirty)
        {
            RebuildTotals(type);
            OnStatChanged?.Invoke(type);
        }
    }

    // Returns the index of existing modifier the incoming should replace or -1
    private int FindReplaceIndex(StatModifier incoming)
    {
        // If missing either key part or source is null then can't reliably replace - stack normally
        if (string.IsNullOrEmpty(incoming.buffName)) return -1;
        // Replacement needs a buff name, a source and a non-empty source id; if any is missing,
        // the modifier is appended and stacks.
        if (incoming.source == null) return -1;

        string sourceId = incoming.source.SourceId;
        if (string.IsNullOrEmpty(sourceId)) return -1;

        string buffName = incoming.buffName;
        StatType type = incoming.statType;

        for (int i = 0; i < modifiers.Count; i++)
        {
            StatModifier m = modifiers[i];
            if (m.statType != type) continue;
            if (m.buffName != buffName) continue;
            // Entries with no source can never be replaced, even when the name and type match.
            if (m.source == null) continue; // Defensive
            if (m.source.SourceId != sourceId) continue;
            return i;
        }
        return -1;
    }

    private void RebuildTotals(StatType type)
    {
        var sum = StatUtility.SumModifiers(modifiers, type);
        // Near-zero sums are dropped instead of stored, so the dictionary only holds stat types
        // that have an effect, and GetTotals reports (0, 0) for the rest.
        if (Mathf.Approximately(sum.flatBonus, 0f) && Mathf.Approximately(sum.percentBonus, 0f))
        {
            totals.Remove(type);
        }
        else
            totals[type] = sum;
    }

    #endregion

    private readonly List<StatModifier> modifiers = new List<StatModifier>();
    /// <summary>
    /// Cache of summed bonuses per stat type, kept in step with the modifier list by RebuildTotals.
    /// </summary>
    private readonly Dictionary<StatType, (float Flat, float Percent)> totals = new Dictionary<StatType, (float Flat, float Percent)>();

    #region Status Effects

    private readonly List<StatusEffect> statusEffects = new List<StatusEffect>();

    private void ProcessStatusEffects(float dt)
    {
        for (int i = statusEffects.Count - 1; i >= 0; i--)
        {
            StatusEffect effect = statusEffects[i];
            // Each effect is ticked before its IsFinished is checked, so an effect that finishes
            // on this step is removed on the same step.
            effect.Tick(dt);

            if (!effect.IsFinished) continue;
            statusEffects.RemoveAt(i);
            OnStatusEffectRemoved?.Invoke(effect);
        }
    }

    // Add a status effect
    public void AddStatusEffect(StatusEffect effect)
    {
        if (effect == null) return;
        // There is no duplicate check, so adding the same effect twice makes it tick twice per
        // step.
        statusEffects.Add(effect);
    }

    // Remove a status effect
    public void RemoveStatusEffect(StatusEffect effect)
    {
        // IndexOf finds only the first occurrence, and null never matches because AddStatusEffect
        // rejects null.
        var idx = statusEffects.IndexOf(effect);
        if (idx < 0) return;
        statusEffects.RemoveAt(idx);
        OnStatusEffectRemoved?.Invoke(effect);
    }

    public int RemoveStatusEffects<T>() where T : StatusEffect
    {
        int removed = 0;
        for (int i = statusEffects.Count - 1; i >= 0; i--)
        {
            // The type test also matches subclasses of T; the return value counts every effect
            // removed and fires one event each.
            if (statusEffects[i] is not T) continue;
            var st = statusEffects[i];
            statusEffects.RemoveAt(i);
            OnStatusEffectRemoved?.Invoke(st);
            removed++;
        }

        return removed;
    }

    // Returns true for any effect derived from T
    public bool HasStatusEffect<T>() where T : StatusEffect
    {
        for (int i = 0; i < statusEffects.Count; i++)
            if (statusEffects[i] is T) return true;
        return false;
    }

    #endregion

    #region Query Helpers

    // Has at least one currently active modifier matching this buff name?
    public bool HasModifier(string buffName)
    {
        // Compares by exact buff name, so a null argument matches modifiers whose name is null.
        for (int i = 0; i < modifiers.Count; i++)
            if (modifiers[i].buffName == buffName) return true;
        return false;
    }

    // Has at least one currently active modifier on this stat type?
    public bool HasModifier(StatType type)
    {
        for (int i = 0; i < modifiers.Count; i++)
            if (modifiers[i].statType == type) return true;
        return false;
    }

    // Has at least one currently active modifier sourced via a specific source ID?
    public bool HasModifier(IStatModSource source)
    {
        // A source with no usable id always reports false, matching the rule FindReplaceIndex
        // uses.
        if (source == null) return false;
        string id = source.SourceId;
        if (string.IsNullOrEmpty(id)) return false;

        for (int i = 0; i < modifiers.Count; i++)
        {
            IStatModSource src = modifiers[i].source;
            if (src == null) continue;
            if (src.SourceId == id) return true;
        }
        return false;
    }

    #endregion

    /// <summary>
    /// Missing entries mean no active bonus, so callers always get a pair and never need a contains
    /// check.
    /// </summary>
    public (float Flat, float Percent) GetTotals(StatType type)
        => totals.TryGetValue(type, out var t) ? t : (0f, 0f);
}
