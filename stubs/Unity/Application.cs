// Stand-in for Unity's engine (UnityEngine.Application, RuntimePlatform and LogType), not the real engine.
// The host plays the part of a running player: isPlaying is true, the platform is a desktop one.
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>The kinds of message that Debug and the log callback carry.</summary>
    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    /// <summary>The platforms a player can run on.</summary>
    public enum RuntimePlatform
    {
        LinuxPlayer,
        IPhonePlayer,
        Android
    }

    /// <summary>Access to application run-time data.</summary>
    public static class Application
    {
        /// <summary>Signature of the handlers of <see cref="logMessageReceived"/>.</summary>
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        /// <summary>Environment variable that chooses the data folder (PlayerPrefs file, saves).</summary>
        internal const string DataDirVariable = "GAME_DATA_DIR";

        /// <summary>Raised for every message that Debug logs (and for exceptions the engine reports).</summary>
        public static event LogCallback logMessageReceived;

        /// <summary>The stand-in always runs as a player, never in edit mode.</summary>
        public static bool isPlaying { get; internal set; } = true;

        /// <summary>The host is a desktop program; tests may switch this on to exercise mobile paths.</summary>
        public static bool isMobilePlatform { get; internal set; }

        /// <summary>The platform the host runs on: a desktop one.</summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

        /// <summary>Version text of the engine the game runs on.</summary>
        public static string unityVersion => "6000.0.0f1";

        /// <summary>Frame rate the game asks for; -1 is the platform default. The stand-in only stores it.</summary>
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>
        /// Folder for data that lasts between runs: the folder named by GAME_DATA_DIR, otherwise a
        /// folder under the user's local application data. It is created on first use.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable(DataDirVariable);
                if (string.IsNullOrEmpty(path))
                {
                    string root = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                    if (string.IsNullOrEmpty(root))
                        root = Path.GetTempPath();
                    path = Path.Combine(root, "GameStandIn");
                }
                path = Path.GetFullPath(path);
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>Hands one log message to every <see cref="logMessageReceived"/> handler.</summary>
        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }
    }
}
