/*
 * Keeps arcade progress, meaning the highest unlocked stage per area key and the best score per
 * level id, in two in-memory dictionaries backed by a JSON file under
 * Application.persistentDataPath. LoadOrCreate reads the primary file and falls back to its .tmp
 * and then .bak copies, and BuildLookups folds the loaded lists into the dictionaries. Getters and
 * the Try* mutators touch only those dictionaries. Nothing reaches disk until Save copies them
 * back into the lists and replaces the primary through a write-to-tmp-then-rename sequence. File
 * and JSON errors are logged instead of thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public sealed class ArcadeProgressSaveData
{
    private const string FileName = "arcade_progress.json";
    /// <summary>
    /// Sentinel that GetHighScore returns for a non-blank level id with no stored score, distinct
    /// from the 0 it returns for a blank id.
    /// </summary>
    public const int MissingHighScore = -9999;

    /// <summary>
    /// Save writes the .tmp file first and rotates the previous primary into .bak, so these three
    /// paths are the ones LoadOrCreate probes in order.
    /// </summary>
    private readonly string savePath;
    private readonly string tmpPath;
    private readonly string bakPath;
    private ArcadeProgressSave save;
    /// <summary>
    /// Ordinal comparers make keys case-sensitive, so "A1" and "a1" are separate areas or levels.
    /// </summary>
    private readonly Dictionary<string, int> maxUnlockedStageByArea = new Dictionary<string, int>(StringComparer.Ordinal);
    private readonly Dictionary<string, int> highScoreByLevelId = new Dictionary<string, int>(StringComparer.Ordinal);

    private ArcadeProgressSaveData(ArcadeProgressSave save, string savePath)
    {
        this.save = save ?? new ArcadeProgressSave();
        this.savePath = savePath;
        tmpPath = savePath + ".tmp";
        bakPath = savePath + ".bak";
        // Queries read only the dictionaries, never the save lists, so they must be filled here
        // before any getter is used.
        BuildLookups();
    }

    public static ArcadeProgressSaveData LoadOrCreate()
    {
        string savePath = Path.Combine(Application.persistentDataPath, FileName);
        string tmpPath = savePath + ".tmp";
        string bakPath = savePath + ".bak";

        if (TryReadSave(savePath, out ArcadeProgressSave loaded))
            return new ArcadeProgressSaveData(loaded, savePath);

        // A readable .tmp is tried before .bak because Save moves the old primary to .bak before
        // renaming .tmp, so a failure between those steps leaves the newest data in .tmp.
        if (TryReadSave(tmpPath, out loaded))
        {
            TryDuplicateRecoveredFile(tmpPath, savePath, bakPath);
            return new ArcadeProgressSaveData(loaded, savePath);
        }

        if (TryReadSave(bakPath, out loaded))
        {
            // Here the source is .bak itself, which already exists, so only the primary is
            // rewritten.
            TryDuplicateRecoveredFile(bakPath, savePath, bakPath);
            return new ArcadeProgressSaveData(loaded, savePath);
        }

        // With no readable file, progress starts empty, and nothing is written until Save is
        // called.
        return new ArcadeProgressSaveData(new ArcadeProgressSave(), savePath);
    }

    public int GetMaxUnlockedStage(string areaKey, int defaultValue)
    {
        if (string.IsNullOrWhiteSpace(areaKey))
            return defaultValue;

        return maxUnlockedStageByArea.TryGetValue(areaKey, out int stage) ? stage : defaultValue;
    }

    /// <summary>
    /// A blank id yields 0, while a valid id with no record yields MissingHighScore.
    /// </summary>
    public int GetHighScore(string levelId)
    {
        if (string.IsNullOrWhiteSpace(levelId))
            return 0;

        return highScoreByLevelId.TryGetValue(levelId, out int score) ? score : MissingHighScore;
    }

    /// <summary>
    /// Only raises a score, and only in memory, so Save is needed to persist it. With 500 stored,
    /// 500 returns false and 600 returns true. The first score for an id is stored whatever its
    /// value, even a negative one.
    /// </summary>
    public bool TrySetHighScore(string levelId, int score)
    {
        if (string.IsNullOrWhiteSpace(levelId))
        {
            Debug.LogError("ArcadeProgressSaveData: TrySetHighScore failed (levelId is null/empty).");
            return false;
        }

        if (highScoreByLevelId.TryGetValue(levelId, out int current) && current >= score)
            return false;

        highScoreByLevelId[levelId] = score;
        return true;
    }

    public bool TryUnlockNextStage(string areaKey, int stageNumber)
    {
        if (string.IsNullOrWhiteSpace(areaKey))
        {
            Debug.LogError("ArcadeProgressSaveData: TryUnlockNextStage failed (areaKey is null/empty).");
            return false;
        }

        // Clearing stage n unlocks stage n+1, with a floor of 1. stageNumber 3 requests 4, and
        // stageNumber -5 requests 1.
        int requestedMaxUnlocked = Mathf.Max(1, stageNumber + 1);
        // A default of 0 means an area with no record accepts any request of at least 1. An
        // existing value equal to or above the request is left unchanged and returns false.
        int current = GetMaxUnlockedStage(areaKey, 0);
        if (current >= requestedMaxUnlocked)
            return false;

        maxUnlockedStageByArea[areaKey] = requestedMaxUnlocked;
        return true;
    }

    /// <summary>
    /// Rebuilds the lists from the dictionaries, then serializes and swaps files. It returns
    /// nothing, and failures are only logged.
    /// </summary>
    public void Save()
    {
        SyncSaveLists();

        string json;
        try
        {
            json = JsonUtility.ToJson(save, prettyPrint: true);
        }
        catch (Exception ex)
        {
            Debug.LogError($"ArcadeProgressSaveData: Failed serializing JSON. {ex}");
            return;
        }

        try
        {
            // The full new JSON lands in .tmp before the current primary is touched, so a failed
            // write leaves the existing files as they were.
            File.WriteAllText(tmpPath, json);

            // File.Move throws when the destination exists, so an older .bak is deleted before the
            // current primary is moved onto it.
            if (File.Exists(savePath))
            {
                if (File.Exists(bakPath))
                    File.Delete(bakPath);
                File.Move(savePath, bakPath);
            }

            // After the rotation the primary is normally gone. It is deleted if it is still
            // present so the final Move cannot collide with it.
            if (File.Exists(savePath))
                File.Delete(savePath);
            File.Move(tmpPath, savePath);
        }
        catch (Exception ex)
        {
            Debug.LogError($"ArcadeProgressSaveData: Failed saving to '{savePath}'. {ex}");
        }
    }

    /// <summary>
    /// Copies a recovered file over the primary, and onto .bak only if no .bak exists, so an
    /// existing backup is never overwritten here. Failures are logged and the loaded data is used
    /// anyway.
    /// </summary>
    private static void TryDuplicateRecoveredFile(string sourcePath, string primaryPath, string bakPath)
    {
        try
        {
            File.Copy(sourcePath, primaryPath, overwrite: true);
            if (!File.Exists(bakPath))
                File.Copy(sourcePath, bakPath, overwrite: true);
            Debug.LogWarning($"ArcadeProgressSaveData: Recovered save from '{sourcePath}' and duplicated to primary.");
        }
        catch (Exception ex)
        {
            Debug.LogError($"ArcadeProgressSaveData: Recovery duplication failed. Source='{sourcePath}'. {ex}");
        }
    }

    /// <summary>
    /// Returns false for a missing file, blank content, a null deserialization result, or any
    /// exception. Only the exception case is logged.
    /// </summary>
    private static bool TryReadSave(string path, out ArcadeProgressSave loaded)
    {
        loaded = null;

        try
        {
            if (!File.Exists(path))
                return false;

            string json = File.ReadAllText(path);
            if (string.IsNullOrWhiteSpace(json))
                return false;

            loaded = JsonUtility.FromJson<ArcadeProgressSave>(json);
            return loaded != null;
        }
        catch (Exception ex)
        {
            Debug.LogError($"ArcadeProgressSaveData: Failed reading '{path}'. {ex}");
            loaded = null;
            return false;
        }
    }

    /// <summary>
    /// Blank keys are skipped, negative stages are clamped to 0, and duplicate keys collapse to
    /// their maximum. For example, ("A",2) then ("A",5) stores 5. Scores are not clamped.
    /// </summary>
    private void BuildLookups()
    {
        maxUnlockedStageByArea.Clear();
        highScoreByLevelId.Clear();

        if (save.areaUnlocks != null)
        {
            for (int i = 0; i < save.areaUnlocks.Count; i++)
            {
                AreaUnlockProgress entry = save.areaUnlocks[i];
                if (string.IsNullOrWhiteSpace(entry.areaKey))
                {
                    Debug.LogError("ArcadeProgressSaveData: Found AreaUnlockProgress with null/empty areaKey.");
                    continue;
                }

                int incomingStage = Mathf.Max(0, entry.maxUnlockedStage);
                if (maxUnlockedStageByArea.TryGetValue(entry.areaKey, out int existingStage))
                {
                    Debug.LogError(
                        $"ArcadeProgressSaveData: Duplicate areaKey '{entry.areaKey}' in save. " +
                        $"Existing={existingStage}, Incoming={incomingStage}. Using max.");
                    maxUnlockedStageByArea[entry.areaKey] = Mathf.Max(existingStage, incomingStage);
                    continue;
                }

                maxUnlockedStageByArea[entry.areaKey] = incomingStage;
            }
        }

        // Area unlocks are already loaded at this point, so a null score list skips only the
        // scores.
        if (save.highScores == null)
            return;

        for (int i = 0; i < save.highScores.Count; i++)
        {
            LevelHighScore entry = save.highScores[i];
            if (string.IsNullOrWhiteSpace(entry.levelId))
            {
                Debug.LogError("ArcadeProgressSaveData: Found LevelHighScore with null/empty levelId.");
                continue;
            }

            int incomingScore = entry.highScore;
            if (highScoreByLevelId.TryGetValue(entry.levelId, out int existingScore))
            {
                Debug.LogError(
                    $"ArcadeProgressSaveData: Duplicate levelId '{entry.levelId}' in save. " +
                    $"Existing={existingScore}, Incoming={incomingScore}. Using max.");
                highScoreByLevelId[entry.levelId] = Mathf.Max(existingScore, incomingScore);
                continue;
            }

            highScoreByLevelId[entry.levelId] = incomingScore;
        }
    }

    /// <summary>
    /// Lists are cleared and refilled from the dictionaries, so blank or duplicate entries dropped
    /// by BuildLookups disappear from the file on the next Save. Null lists or a null save are
    /// recreated first so serialization always has something to write.
    /// </summary>
    private void SyncSaveLists()
    {
        if (save == null)
            save = new ArcadeProgressSave();
        if (save.areaUnlocks == null)
            save.areaUnlocks = new List<AreaUnlockProgress>();
        if (save.highScores == null)
            save.highScores = new List<LevelHighScore>();

        save.areaUnlocks.Clear();
        foreach (KeyValuePair<string, int> kv in maxUnlockedStageByArea)
        {
            save.areaUnlocks.Add(new AreaUnlockProgress
            {
                areaKey = kv.Key,
                maxUnlockedStage = kv.Value
            });
        }

        save.highScores.Clear();
        foreach (KeyValuePair<string, int> kv in highScoreByLevelId)
        {
            save.highScores.Add(new LevelHighScore
            {
                levelId = kv.Key,
                highScore = kv.Value
            });
        }
    }
}
