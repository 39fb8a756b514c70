/*
 * Holds a boss's archetype display data and the runtime data it gets at spawn, and relays its
 * lifecycle to the managers. Initialise stores the runtime data, registers with the arena manager
 * and raises OnInitialised. NotifyReady reports to the arena manager and NotifyDefeated to the
 * scene manager, each at most once. The player accessors resolve through the scene manager, so the
 * boss sees only its own player.
 */
using System;
using UnityEngine;

/// <summary>
/// Holds BossArchetypeData (public display data) and the spawn runtime data,
/// and reports spawn, readiness and defeat to the arena and scene managers.
/// </summary>
[DisallowMultipleComponent]
public sealed class BossController : MonoBehaviour
{
    [Header("Boss Data")]
    [SerializeField] private BossArchetypeData archetype;

    public event Action<BossController> OnInitialised;

    // Archetype-driven public display properties
    public BossArchetypeData Archetype   => archetype;
    /// <summary>
    /// Each display property returns an empty string, null or zero when no archetype is assigned.
    /// </summary>
    public string BossId                 => (archetype != null) ? archetype.BossId          : string.Empty;
    public string DisplayName            => (archetype != null) ? archetype.DisplayName      : string.Empty;
    public Sprite DisplayImage           => (archetype != null) ? archetype.DisplayImage     : null;
    public string FlavorText             => (archetype != null) ? archetype.FlavorText       : string.Empty;
    public int    DifficultyRating       => (archetype != null) ? archetype.DifficultyRating : 0;
    public int    DefeatScore            => (archetype != null) ? archetype.DefeatScore      : 0;

    // Spawn runtime properties
    public BossSpawnRuntimeData SpawnRuntimeData { get; private set; }

    /// <summary>
    /// These read SpawnRuntimeData, which only Initialise sets, so use them after initialisation.
    /// </summary>
    public DifficultyRank PresetDifficultyRank => SpawnRuntimeData.PresetDifficultyRank;
    public bool ExcludesFromCompletion         => SpawnRuntimeData.ExcludesFromCompletion;

    public bool IsInitialised { get; private set; }
    public bool IsDefeated    { get; private set; }
    public bool IsReady       { get; private set; }

    public ArcadeSceneManager   SceneManager => SpawnRuntimeData.SceneManager;
    public BossArenaManager     ArenaManager => SpawnRuntimeData.ArenaManager;
    public TestPlayerController Player       => SpawnRuntimeData.Player;

    public Transform PlayerTarget
    {
        get
        {
            // With no scene manager, the stored player is used directly. Otherwise the transform
            // is returned only while that player is the scene's active target, and null at other
            // times.
            if (SceneManager == null) return Player ? Player.transform : null;
            if (SceneManager.TryGetActivePlayerTarget(out TestPlayerController t) && t == Player)
                return t.transform;
            return null;
        }
    }

    public TestHealthComponent PlayerHealth
    {
        get
        {
            // Resolves the player the same way as PlayerTarget, but returns the health component.
            if (SceneManager == null) return Player ? Player.HealthComponent : null;
            if (SceneManager.TryGetActivePlayerTarget(out TestPlayerController t) && t == Player)
                return t.HealthComponent;
            return null;
        }
    }

    private void Awake()
    {
        // This only logs, and the display properties then use their fallbacks.
        if (archetype == null)
            Debug.LogError("[BossController] '" + name + "' is missing a BossArchetypeData reference.", this);
    }

    public void Initialise(BossSpawnRuntimeData spawnRuntimeData)
    {
        // Repeat calls are ignored. Flags are set before the arena and listeners are told, so they
        // see an initialised boss that is neither ready nor defeated.
        if (IsInitialised) return;
        SpawnRuntimeData = spawnRuntimeData;
        IsInitialised    = true;
        IsDefeated       = false;
        IsReady          = false;
        if (ArenaManager != null) ArenaManager.RegisterBossSpawned(this);
        OnInitialised?.Invoke(this);
    }

    public void NotifyReady()
    {
        if (IsReady) return;
        IsReady = true;
        if (ArenaManager != null) ArenaManager.NotifyBossReady(this);
    }

    public void NotifyDefeated()
    {
        // Defeat goes to the scene manager, not the arena manager.
        if (IsDefeated) return;
        IsDefeated = true;
        // Forward defeat to the scene manager.
        if (SceneManager != null) SceneManager.RegisterArenaBossDefeated(this);
    }
}
