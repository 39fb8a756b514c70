using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Host;
using Host.Scenes;
using ServicesServer;
using Unity.Services.Authentication;
using Unity.Services.CloudSave;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs
{
    // Inside Game.Tests the name Engine is a test folder's namespace; this is the stand-in driver.
    using Engine = UnityEngine.StandIn.Engine;
    using static JobScene;

    /// <summary>
    /// Jobs G4 (loadouts kept in cloud save) and G5 (the player's profile in cloud save) in the Home
    /// scene, and the rules they rest on (LoadoutData equality and its cloud round trip, loadout
    /// validation, the profile defaults, the not-signed-in branches). Cloud Save is the server
    /// stand-in started here, keeping its items in a file so a restarted server still has them.
    /// </summary>
    [Collection("Engine")]
    public class ProfileLoadoutTests : IDisposable
    {
        private readonly JobScene scene = JobScene.Online("profile-test-", "profile-project", startServer: false, createDataDir: true);
        private readonly List<string> log = new List<string>();

        public ProfileLoadoutTests()
        {
            StartServer();
            Application.logMessageReceived += OnLog;
        }

        public void Dispose()
        {
            Application.logMessageReceived -= OnLog;
            scene.Dispose();
        }

        private void OnLog(string condition, string stackTrace, LogType type) => log.Add(condition);

        /// <summary>Cloud Save keeps its items in the data folder; the scene stops whichever server runs last.</summary>
        private void StartServer()
        {
            scene.Server = StandInServer.Start(0, Path.Combine(scene.DataDir, "cloud-save.json"));
            Environment.SetEnvironmentVariable("UGS_BASE_URL", scene.Server.BaseUrl);
        }

        /// <summary>The host starts anew: the services come back up from their file, the player signs in again.</summary>
        private void RestartHost()
        {
            Engine.Reset();
            AuthenticationService.Instance.SignOut();
            scene.Server.Dispose();
            StartServer();
            log.Clear();
            StartHome();
        }

        private static void StartHome()
        {
            Load(HomeScene.Name);
            Assert.True(StepUntil(ProfileLoaded), "the profile never loaded");
        }

        /// <summary>Steps frames until <paramref name="done"/>, for at most ten seconds of wall clock (the services answer over HTTP).</summary>
        private static bool StepUntil(Func<bool> done)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (!done() && clock.Elapsed.TotalSeconds < 10)
            {
                Engine.Step();
                Thread.Sleep(1);
            }
            return done();
        }

        private static void Click(string name)
        {
            JobScene.Click(name);
            Engine.Step();
        }

        /// <summary>Runs a call of the game's that awaits the services, stepping frames until it ends.</summary>
        private static T Await<T>(Task<T> task)
        {
            Assert.True(StepUntil(() => task.IsCompleted), "the call never finished");
            return task.GetAwaiter().GetResult();
        }

        private static void Await(Task task) => Await(task.ContinueWith(t => { t.GetAwaiter().GetResult(); return 0; }));

        private static LoadoutData Loadout(string plane, params string[] weapons)
        {
            var loadout = new LoadoutData { planeModel = plane };
            foreach (string weapon in weapons) loadout.equippedWeapons.Add(weapon);
            return loadout;
        }

        private static Dictionary<string, string> CloudItems(params string[] keys)
        {
            var items = new Dictionary<string, string>();
            foreach (var entry in Await(CloudSaveService.Instance.Data.Player.LoadAsync(new HashSet<string>(keys))))
                items[entry.Key] = entry.Value.Value.GetAsString();
            return items;
        }

        // ---- G4 -----------------------------------------------------------------------------

        [Fact]
        public void ALoadoutEditedInTheMenusComesBackInItsSlotAfterARestart()
        {
            StartHome();

            // The hangar hands the selected owned plane to the loadouts; a weapon slot doesn't take
            // a plane, the plane slot of the second loadout does.
            Click("Hangar Tab");
            Click("Save Plane To Loadout");
            Click("Loadout 2/Weapon Slot");
            Click("Loadout 2/Plane Slot");
            Click("Close Loadouts Button");
            Assert.True(StepUntil(() => log.Contains("Loadouts saved successfully.")), "the loadouts were never saved");

            RestartHost();

            Assert.Equal(3, ProfileManager.Instance.Loadouts.Count);
            Assert.True(ProfileManager.Instance.Loadouts[0].IsNull);
            Assert.Equal("VXN-09", ProfileManager.Instance.Loadouts[1].planeModel.ToString());
            Assert.Equal(0, ProfileManager.Instance.Loadouts[1].equippedWeapons.Length);

            Click("Loadouts Tab");
            Click("Edit Loadouts Button");
            Click("Loadout 2/Plane Slot");
            Click("Loadout 2/Plane Slot/Remove Button");
            Assert.Equal("Remove VXN-09 from Loadout 2?", Text("Remove Confirm Panel/Text"));
        }

        // ---- G5 -----------------------------------------------------------------------------

        [Fact]
        public void ANewPlayerGetsTheDefaultsAndChangedValuesComeBackOnLoad()
        {
            StartHome();
            ProfileManager profile = ProfileManager.Instance;
            Assert.Equal(("Guest", 1, "ammo"), (profile.PlayerName, profile.PlayerLevel, profile.ProfilePicture));
            Assert.Equal(new[] { "VXN-09" }, profile.OwnedPlanes);
            Assert.Equal("[\"VXN-09\"]", CloudItems("OwnedPlanes")["OwnedPlanes"]);

            Await(PlayerDataUtility.SavePlayerInfo("Ace", 7));
            Await(PlayerDataUtility.SaveProfilePicture("comet"));
            Await(PlayerDataUtility.SaveOwnedPlanes(new List<string> { "VXN-09", "BRN-77" }));

            RestartHost();

            profile = ProfileManager.Instance;
            Assert.Equal(("Ace", 7, "comet"), (profile.PlayerName, profile.PlayerLevel, profile.ProfilePicture));
            Assert.Equal(new[] { "VXN-09", "BRN-77" }, profile.OwnedPlanes);
            Assert.DoesNotContain("Default hero and/or plane added.", log);
        }

        // ---- rules ----------------------------------------------------------------------------

        [Fact]
        public void OnlyAListWithASetLoadoutIsSaved()
        {
            SceneHost.Setup();
            Await(AuthenticationService.Instance.SignInAnonymouslyAsync().ContinueWith(_ => 0));
            Await(LoadoutUtility.SaveLoadoutsToCloud(new List<LoadoutData> { Loadout("BRN-77") }));

            // Nothing set, or no list at all: the saved loadouts stay as they were.
            Await(LoadoutUtility.SaveLoadoutsToCloud(new List<LoadoutData> { default, Loadout("", "LMG-7") }));
            Await(LoadoutUtility.SaveLoadoutsToCloud(null));

            Assert.Contains("No valid loadouts to save.", log);
            Assert.Contains("Loadout list is null.", log);
            LoadoutData kept = Assert.Single(Await(LoadoutUtility.LoadLoadoutsFromCloud()));
            Assert.Equal("BRN-77", kept.planeModel.ToString());
        }

        [Fact]
        public void AfterAFailedLoadNoSaveReplacesTheStoredLoadoutsOrPlanes()
        {
            SceneHost.Setup();
            Await(AuthenticationService.Instance.SignInAnonymouslyAsync().ContinueWith(_ => 0));
            Await(LoadoutUtility.SaveLoadoutsToCloud(new List<LoadoutData> { Loadout("BRN-77") }));
            Await(PlayerDataUtility.SaveOwnedPlanes(new List<string> { "VXN-09", "BRN-77" }));

            // Cloud Save is down for the loads: the player has neither in hand, so the next saves are refused.
            scene.Server.Dispose();
            Assert.Empty(Await(LoadoutUtility.LoadLoadoutsFromCloud()));
            List<string> planes = Await(PlayerDataUtility.LoadPlayerData()).planes;
            StartServer();
            AuthenticationService.Instance.SignOut();
            Await(AuthenticationService.Instance.SignInAnonymouslyAsync().ContinueWith(_ => 0));
            Await(LoadoutUtility.SaveLoadoutsToCloud(new List<LoadoutData> { Loadout("VXN-09") }));
            Await(PlayerDataUtility.EnsureDefaultsExist(planes));
            Assert.Equal(new[] { "VXN-09" }, planes);

            Assert.Equal("BRN-77", Assert.Single(Await(LoadoutUtility.LoadLoadoutsFromCloud())).planeModel.ToString());
            Assert.Equal(new[] { "VXN-09", "BRN-77" }, Await(PlayerDataUtility.LoadPlayerData()).planes);
            Assert.Contains("Loadouts failed to load — not saving over the stored ones.", log);
        }

        [Fact]
        public void EnsureDefaultsGivesTheStarterPlaneOnlyToAPlayerWithoutPlanes()
        {
            SceneHost.Setup();
            Await(AuthenticationService.Instance.SignInAnonymouslyAsync().ContinueWith(_ => 0));

            var none = new List<string>();
            Await(PlayerDataUtility.EnsureDefaultsExist(none));
            Assert.Equal(new[] { "VXN-09" }, none);

            var owned = new List<string> { "BRN-77" };
            Await(PlayerDataUtility.EnsureDefaultsExist(owned));
            Assert.Equal(new[] { "BRN-77" }, owned);

            // Only the empty list was written; the loaded profile has it and the other defaults.
            var (name, level, picture, _, planes) = Await(PlayerDataUtility.LoadPlayerData());
            Assert.Equal(("Guest", 1, "ammo"), (name, level, picture));
            Assert.Equal(new[] { "VXN-09" }, planes);
        }

        [Fact]
        public void WithoutASignInNothingReachesTheCloudAndTheDefaultsServe()
        {
            SceneHost.Setup();
            Assert.False(AuthenticationService.Instance.IsSignedIn);

            Await(LoadoutUtility.SaveLoadoutsToCloud(new List<LoadoutData> { Loadout("BRN-77") }));
            Await(PlayerDataUtility.SavePlayerInfo("Ace", 9));
            Assert.Empty(Await(LoadoutUtility.LoadLoadoutsFromCloud()));
            var (name, level, picture, _, planes) = Await(PlayerDataUtility.LoadPlayerData());
            Assert.Equal(("Guest", 1, "ammo"), (name, level, picture));
            Assert.Empty(planes);
            Assert.Contains("Player not signed in — cannot save to cloud.", log);
            Assert.Contains("Player not signed in — cannot load from cloud.", log);

            // Nothing was written for the player: signed in, the cloud holds no item.
            Await(AuthenticationService.Instance.SignInAnonymouslyAsync().ContinueWith(_ => 0));
            Assert.Empty(CloudItems("SavedLoadouts", "PlayerName", "PlayerLevel"));
        }
    }
}
