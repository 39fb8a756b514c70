using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using ServicesServer;
using Unity.Services.Authentication;
using Unity.Services.CloudSave;
using Xunit;

namespace Game.Tests.Services
{
    /// <summary>The Cloud Save facade against the server stand-in. Environment and sign-in are process-wide: engine collection.</summary>
    [Collection("Engine")]
    public class FacadeTests : IDisposable
    {
        private static readonly string[] Variables = { "UGS_BASE_URL", "UGS_PROJECT_ID", "GAME_PLAYER_ID", "GAME_DATA_DIR" };

        private readonly Dictionary<string, string> previous = new Dictionary<string, string>();
        private readonly StandInServer server = StandInServer.Start(0);
        private readonly string playerId = "facade-" + Guid.NewGuid().ToString("N").Substring(0, 12);
        private readonly string dataDir = Path.Combine(Path.GetTempPath(), "facade-test-" + Guid.NewGuid().ToString("N"));

        public FacadeTests()
        {
            foreach (var name in Variables) previous[name] = Environment.GetEnvironmentVariable(name);
            Environment.SetEnvironmentVariable("UGS_BASE_URL", server.BaseUrl);
            Environment.SetEnvironmentVariable("UGS_PROJECT_ID", "facade-project");
            Environment.SetEnvironmentVariable("GAME_PLAYER_ID", playerId);
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
            AuthenticationService.Instance.SignOut();
        }

        public void Dispose()
        {
            AuthenticationService.Instance.SignOut();
            foreach (var entry in previous) Environment.SetEnvironmentVariable(entry.Key, entry.Value);
            server.Dispose();
            if (Directory.Exists(dataDir)) Directory.Delete(dataDir, true);
        }

        [Fact]
        public async Task SavedValuesComeBackThroughLoad()
        {
            server.PageSize = 2; // four keys: LoadAsync must follow links.next
            await AuthenticationService.Instance.SignInAnonymouslyAsync();
            Assert.Equal(playerId, AuthenticationService.Instance.PlayerId);

            await CloudSaveService.Instance.Data.Player.SaveAsync(new Dictionary<string, object>
            {
                { "PlayerName", "Ace" },
                { "PlayerLevel", 7 },
                { "ProfilePicture", "ammo" },
                { "OwnedPlanes", new List<string> { "VXN-09", "BRN-77" } },
            });
            var loaded = await CloudSaveService.Instance.Data.Player.LoadAsync(
                new HashSet<string> { "PlayerName", "PlayerLevel", "ProfilePicture", "OwnedPlanes", "NeverSaved" });

            Assert.Equal(4, loaded.Count);
            Assert.Equal("Ace", loaded["PlayerName"].Value.GetAsString());
            Assert.Equal("7", loaded["PlayerLevel"].Value.GetAsString());
            Assert.Equal(new List<string> { "VXN-09", "BRN-77" }, loaded["OwnedPlanes"].Value.GetAs<List<string>>());
        }

        [Fact]
        public async Task WithoutTheServiceAddressSavingFailsWithTheReason()
        {
            Environment.SetEnvironmentVariable("UGS_BASE_URL", null);
            await AuthenticationService.Instance.SignInAnonymouslyAsync();

            var error = await Assert.ThrowsAsync<CloudSaveException>(() =>
                CloudSaveService.Instance.Data.Player.SaveAsync(new Dictionary<string, object> { { "PlayerName", "Ace" } }));
            Assert.Contains("UGS_BASE_URL", error.Message);
        }
    }
}
