/*
 * Bundles the scene manager, arena manager, player, a completion-exclusion flag and a preset
 * difficulty rank into one read-only value, so spawning code can take a single argument; every
 * property is set once by the constructor and cannot change afterwards.
 */
using UnityEngine;

/// <summary>A structure that bundles up common input values mostly used in spawning functions.</summary>
public readonly struct BossSpawnRuntimeData {
  public ArcadeSceneManager SceneManager { get; }
  public BossArenaManager ArenaManager { get; }
  public TestPlayerController Player { get; }
  public bool ExcludesFromCompletion { get; }
  public DifficultyRank PresetDifficultyRank { get; }

  public BossSpawnRuntimeData(ArcadeSceneManager sceneManager, BossArenaManager arenaManager, TestPlayerController player, bool excludesFromCompletion, DifficultyRank presetDifficultyRank) {
    SceneManager = sceneManager;
    ArenaManager = arenaManager;
    Player = player;
    ExcludesFromCompletion = excludesFromCompletion;
    PresetDifficultyRank = presetDifficultyRank;
  }
}
