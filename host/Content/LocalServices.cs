// Host content: the Unity services a player build reaches over the network. When UGS_BASE_URL is
// not set, the host starts the services server stand-in (stubs/ServicesServer) once for this
// process on a free loopback port and points the SDK facades at it by setting UGS_BASE_URL and,
// when unset, UGS_PROJECT_ID. Cloud Save items are kept in a file under the data folder, so a
// player's profile comes back in the next run, as the real cloud keeps it. With UGS_BASE_URL set
// (a server another run started) nothing is started. Lobbies live in the server's memory only.
using System;
using System.IO;
using ServicesServer;
using UnityEngine;

namespace Host.Content
{
    public static class LocalServices
    {
        private const string BaseUrlVariable = "UGS_BASE_URL";
        private const string ProjectIdVariable = "UGS_PROJECT_ID";
        private const string CloudSaveFile = "services-cloud-save.json";

        private static readonly object s_Gate = new object();
        private static StandInServer s_Server;

        /// <summary>The server this process started, or null (none yet, or UGS_BASE_URL came from outside).</summary>
        public static StandInServer Server => s_Server;

        /// <summary>
        /// Makes sure the facades have services to call; returns the base URL they use. Prints the
        /// URL when it starts the server, and one line per request the server answers.
        /// </summary>
        public static string EnsureStarted()
        {
            lock (s_Gate)
            {
                string existing = Environment.GetEnvironmentVariable(BaseUrlVariable);
                if (!string.IsNullOrWhiteSpace(existing))
                    return existing.Trim();

                string file = Path.Combine(Application.persistentDataPath, CloudSaveFile);
                s_Server = StandInServer.Start(0, file);
                s_Server.Log = line => Console.WriteLine("[services] " + line);
                Environment.SetEnvironmentVariable(BaseUrlVariable, s_Server.BaseUrl);
                if (string.IsNullOrWhiteSpace(Environment.GetEnvironmentVariable(ProjectIdVariable)))
                    Environment.SetEnvironmentVariable(ProjectIdVariable, StandInServer.DefaultProject);
                AppDomain.CurrentDomain.ProcessExit += (_, _) => s_Server?.Dispose();
                Console.WriteLine($"[host] services server stand-in at {s_Server.BaseUrl} "
                    + $"({BaseUrlVariable}, {ProjectIdVariable}={Environment.GetEnvironmentVariable(ProjectIdVariable)})");
                return s_Server.BaseUrl;
            }
        }
    }
}
