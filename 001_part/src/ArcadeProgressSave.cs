/*
 * Serializable container holding the area unlock list and level high-score list that are written
 * as JSON.
 */
using System;
using System.Collections.Generic;

[Serializable]
public sealed class ArcadeProgressSave
{
    public List<AreaUnlockProgress> areaUnlocks = new List<AreaUnlockProgress>();
    public List<LevelHighScore> highScores = new List<LevelHighScore>();
}
