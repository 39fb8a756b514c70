// Host scene "BossArena": the boss harness, a direct start into the Spear of Eternity fight. It is
// ArcadeBattleScene (the same scene objects) holding, as its preset level, a boss-arena level with
// a short straight run-up: one tube segment without enemies or obstacles whose arena-entry cap
// stands 100 m ahead of the start, and no preloaded arena (the cap instantiates it). Its one boss
// wave spawns the Spear of Eternity at the Extreme preset rank (the shortest ability cooldowns).
// A level picked in the level select (SelectionCache) still wins over the preset, as in the arcade
// scene.
using System.Collections.Generic;
using Host.Content;
using UnityEngine;

namespace Host.Scenes
{
    public static class BossArenaScene
    {
        public const string Name = "BossArena";

        /// <summary>The harness level's id (an area of its own, so its results don't touch the campaign).</summary>
        public const string LevelId = "Arena-1";

        public static void Build()
        {
            ArcadeBattleScene.Build();
            var manager = Object.FindAnyObjectByType<ArcadeSceneManager>();
            manager.levelData = HarnessLevel();
        }

        /// <summary>The boss-arena campaign stage (2-3) cut down to a run-up to the arena.</summary>
        public static ArcadeLevelData HarnessLevel()
        {
            ArcadeLevelData campaign = ArcadeContent.Levels.Find(l => l.endMode == LevelEndMode.BossArena);
            ArcadeLevelData level = Object.Instantiate(campaign);
            level.name = "ArcadeLevel " + LevelId;
            level.levelId = LevelId;
            level.levelName = "Spear of Eternity (Arena)";
            level.maxSegments = 1;
            level.curveChance = 0f;
            level.verticalCurveChance = 0f;
            level.enemySpawns = new List<EnemySpawnEntry>();
            level.obstacleSpawns = new List<ObstacleSpawnEntry>();
            level.aerialSpawns = new List<AerialSpawnEntry>();
            level.capForwardOffsetMeters = -900f;
            level.preloadArena = false;
            level.bossWaves = new List<ArenaBossWave>
            {
                new ArenaBossWave
                {
                    delaySeconds = 2f,
                    spawns = new List<ArenaBossSpawn>
                    {
                        new ArenaBossSpawn { archetype = ArcadeContent.Bosses[0], count = 1, presetDifficultyRank = DifficultyRank.Extreme },
                    },
                },
            };
            // What the editor does with an authored level (see ArcadeContent).
            ArcadeContent.FillScoreAnalysis(level);
            Wire.Call(level, "OnValidate");
            return level;
        }
    }
}
