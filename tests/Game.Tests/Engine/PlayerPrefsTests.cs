using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests.EngineStandIn
{
    // GAME_DATA_DIR is process-wide: run with the other engine tests, one at a time.
    [Collection("Engine")]
    public class PlayerPrefsTests : IDisposable
    {
        private readonly string previousDataDir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
        private readonly string dataDir = Path.Combine(Path.GetTempPath(), "prefs-test-" + Guid.NewGuid().ToString("N"));

        public PlayerPrefsTests()
        {
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
            PlayerPrefs.Reload();
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", previousDataDir);
            PlayerPrefs.Reload();
            if (Directory.Exists(dataDir)) Directory.Delete(dataDir, true);
        }

        [Fact]
        public void SavedValuesSurviveAReload()
        {
            PlayerPrefs.SetInt("PrefUIMargin", 42);
            PlayerPrefs.SetFloat("MasterVolume", 0.25f);
            PlayerPrefs.SetString("PlayerName", "Ace");
            PlayerPrefs.SetInt("Gone", 1);
            PlayerPrefs.DeleteKey("Gone");
            PlayerPrefs.Save();

            PlayerPrefs.Reload(); // as a new process would: nothing left in memory

            Assert.Equal(42, PlayerPrefs.GetInt("PrefUIMargin", 0));
            Assert.Equal(0.25f, PlayerPrefs.GetFloat("MasterVolume", 1f));
            Assert.Equal("Ace", PlayerPrefs.GetString("PlayerName", ""));
            Assert.False(PlayerPrefs.HasKey("Gone"));
            Assert.Equal(7, PlayerPrefs.GetInt("Missing", 7));
            Assert.True(File.Exists(Path.Combine(dataDir, "PlayerPrefs.json")));
        }

        [Fact]
        public void DeleteAllIsPersistedToo()
        {
            PlayerPrefs.SetInt("Level", 3);
            PlayerPrefs.DeleteAll();
            PlayerPrefs.Reload();

            Assert.False(PlayerPrefs.HasKey("Level"));
        }
    }
}
