using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Host;
using ServicesServer;
using TMPro;
using Unity.Services.Authentication;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests.Jobs
{
    // Inside Game.Tests the name Engine is a test folder's namespace; this is the stand-in driver.
    using Engine = UnityEngine.StandIn.Engine;

    /// <summary>
    /// The world a job test runs in, and the hands that drive it. Opening one resets the engine and
    /// points GAME_DATA_DIR at a fresh temp folder; an online one also starts the server stand-in
    /// (UGS_BASE_URL), names the project and the player and signs out. Disposing it resets the
    /// engine, puts back the synchronization context and the environment, stops the server and
    /// deletes the folder.
    /// </summary>
    internal sealed class JobScene : IDisposable
    {
        private static readonly string[] Variables = { "UGS_BASE_URL", "UGS_PROJECT_ID", "GAME_PLAYER_ID", "GAME_DATA_DIR" };

        private readonly Dictionary<string, string> previous = new Dictionary<string, string>();
        private readonly SynchronizationContext previousContext = SynchronizationContext.Current;
        private readonly bool online;

        /// <summary>The temp folder GAME_DATA_DIR points at.</summary>
        public string DataDir { get; }

        /// <summary>The server stand-in the scene's services reach; stopped on Dispose (a test may swap it).</summary>
        public StandInServer Server { get; set; }

        private JobScene(string dataDirPrefix, bool online, StandInServer server)
        {
            this.online = online;
            Server = server;
            DataDir = Path.Combine(Path.GetTempPath(), dataDirPrefix + Guid.NewGuid().ToString("N"));
            Engine.Reset();
        }

        /// <summary>A scene that needs no services: a fresh engine and its own GAME_DATA_DIR.</summary>
        public static JobScene Offline(string dataDirPrefix, bool createDataDir)
        {
            var scene = new JobScene(dataDirPrefix, false, null);
            scene.Point("GAME_DATA_DIR", scene.DataDir);
            if (createDataDir) Directory.CreateDirectory(scene.DataDir);
            return scene;
        }

        /// <summary>
        /// A scene whose services are the server stand-in started here (or, without
        /// <paramref name="startServer"/>, the one the test puts in <see cref="Server"/> and points
        /// UGS_BASE_URL at), for <paramref name="playerId"/> or else a new pilot; signed out.
        /// </summary>
        public static JobScene Online(string dataDirPrefix, string projectId, string playerId = null,
            bool startServer = true, bool createDataDir = false)
        {
            var scene = new JobScene(dataDirPrefix, true, startServer ? StandInServer.Start(0) : null);
            foreach (var name in Variables) scene.previous[name] = Environment.GetEnvironmentVariable(name);
            if (scene.Server != null) Environment.SetEnvironmentVariable("UGS_BASE_URL", scene.Server.BaseUrl);
            Environment.SetEnvironmentVariable("UGS_PROJECT_ID", projectId);
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", scene.DataDir);
            Environment.SetEnvironmentVariable("GAME_PLAYER_ID", playerId ?? "pilot-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            if (createDataDir) Directory.CreateDirectory(scene.DataDir);
            AuthenticationService.Instance.SignOut();
            return scene;
        }

        private void Point(string name, string value)
        {
            previous[name] = Environment.GetEnvironmentVariable(name);
            Environment.SetEnvironmentVariable(name, value);
        }

        public void Dispose()
        {
            Engine.Reset();
            if (online)
            {
                SynchronizationContext.SetSynchronizationContext(previousContext);
                AuthenticationService.Instance.SignOut();
            }
            foreach (var entry in previous) Environment.SetEnvironmentVariable(entry.Key, entry.Value);
            Server?.Dispose();
            if (Directory.Exists(DataDir)) Directory.Delete(DataDir, true);
        }

        /// <summary>Registers the host's scenes and content, then loads <paramref name="sceneName"/> (it opens on the next frame).</summary>
        public static void Load(string sceneName)
        {
            SceneHost.Setup();
            SceneManager.LoadScene(sceneName);
        }

        /// <summary>Steps frames until <paramref name="done"/>, at most <paramref name="maxFrames"/> of them.</summary>
        public static bool StepUntil(Func<bool> done, int maxFrames = 600)
        {
            for (int i = 0; i < maxFrames && !done(); i++) Engine.Step();
            return done();
        }

        /// <summary>A tap as a keyboard gives it: pressed for one frame, then released.</summary>
        public static void Tap(string action)
        {
            InputDriver.Press(action);
            Engine.Step();
            InputDriver.Release(action);
            Engine.Step();
        }

        public static void Click(string name) => Assert.True(UIDriver.Click(name), "nothing took the click on " + name);

        public static string Text(string name) => UIDriver.Find(name).GetComponent<TMP_Text>().text;

        public static bool ProfileLoaded() => ProfileManager.Instance && ProfileManager.Instance.IsLoaded;
    }

    /// <summary>Every change to any health in the world while it is open: the health, the request and the hp before it.</summary>
    internal sealed class HitLog : List<(TestHealthComponent health, TestHealthModificationRequest request, int previousHp)>, IDisposable
    {
        public HitLog() => TestHealthComponent.AnyHealthModified += Record;

        private void Record(TestHealthComponent health, TestHealthModificationRequest request, int previousHp, int previousShield)
            => Add((health, request, previousHp));

        public void Dispose() => TestHealthComponent.AnyHealthModified -= Record;
    }
}
