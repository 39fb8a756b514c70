// Stand-in for the Unity Services SDK facade (Unity.Services.Authentication), not the real SDK.
// A sign-in stand-in: SignInAnonymouslyAsync signs in locally, without a service. The player id is
// the environment variable GAME_PLAYER_ID when set (so two runs can be the same player); otherwise
// an id made on the first sign-in and kept in a file under Application.persistentDataPath. The
// access token is an unsigned JWT whose "sub" claim is the player id; the server stand-in reads
// the player from it.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Unity.Services.Core;
using UnityEngine;

namespace Unity.Services.Authentication
{
    /// <summary>The player's sign-in state and the calls that change it.</summary>
    public interface IAuthenticationService
    {
        bool IsSignedIn { get; }

        /// <summary>The signed-in player's id; null before the first sign-in.</summary>
        string PlayerId { get; }

        /// <summary>The token the services accept for this player; null when signed out.</summary>
        string AccessToken { get; }

        /// <summary>Signs in as the anonymous player of this device (see the file comment).</summary>
        Task SignInAnonymouslyAsync(SignInOptions options = null);

        /// <summary>Signs out; clearCredentials also forgets the saved player id.</summary>
        void SignOut(bool clearCredentials = false);
    }

    public class SignInOptions
    {
    }

    /// <summary>A sign-in call failed.</summary>
    public class AuthenticationException : RequestFailedException
    {
        public AuthenticationException(int errorCode, string message) : base(errorCode, message) { }

        public AuthenticationException(int errorCode, string message, Exception innerException) : base(errorCode, message, innerException) { }
    }

    public static class AuthenticationService
    {
        public static IAuthenticationService Instance { get; } = new StandInAuthenticationService();
    }

    internal sealed class StandInAuthenticationService : IAuthenticationService
    {
        internal const string PlayerIdVariable = "GAME_PLAYER_ID";
        private const string PlayerIdFile = "authentication-player-id.txt";
        private const string IdCharacters = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";

        private readonly object m_Gate = new object();
        private string m_PlayerId;
        private string m_AccessToken;

        public bool IsSignedIn
        {
            get { lock (m_Gate) return m_AccessToken != null; }
        }

        public string PlayerId
        {
            get { lock (m_Gate) return m_PlayerId; }
        }

        public string AccessToken
        {
            get { lock (m_Gate) return m_AccessToken; }
        }

        public Task SignInAnonymouslyAsync(SignInOptions options = null)
        {
            lock (m_Gate)
            {
                if (m_AccessToken != null)
                    return Task.FromException(new AuthenticationException(0, "Invalid state for this operation. The player is already signed in."));
                try
                {
                    m_PlayerId = ResolvePlayerId();
                }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
                {
                    return Task.FromException(new AuthenticationException(0, "The player id could not be saved: " + e.Message, e));
                }
                m_AccessToken = MakeToken(m_PlayerId);
                return Task.CompletedTask;
            }
        }

        public void SignOut(bool clearCredentials = false)
        {
            lock (m_Gate)
            {
                m_AccessToken = null;
                if (!clearCredentials) return;
                m_PlayerId = null;
                var path = Path.Combine(Application.persistentDataPath, PlayerIdFile);
                if (File.Exists(path)) File.Delete(path);
            }
        }

        /// <summary>GAME_PLAYER_ID, else the saved id, else a new id that is saved for the next run.</summary>
        private static string ResolvePlayerId()
        {
            var fromEnvironment = Environment.GetEnvironmentVariable(PlayerIdVariable);
            if (!string.IsNullOrWhiteSpace(fromEnvironment))
                return fromEnvironment.Trim();

            var path = Path.Combine(Application.persistentDataPath, PlayerIdFile);
            if (File.Exists(path))
            {
                var saved = File.ReadAllText(path).Trim();
                if (saved.Length > 0)
                    return saved;
            }

            var id = NewPlayerId();
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, id);
            return id;
        }

        private static string NewPlayerId()
        {
            var chars = new char[28];
            for (int i = 0; i < chars.Length; i++)
                chars[i] = IdCharacters[RandomNumberGenerator.GetInt32(IdCharacters.Length)];
            return new string(chars);
        }

        /// <summary>An unsigned JWT ("alg": "none") whose "sub" is the player id.</summary>
        private static string MakeToken(string playerId)
        {
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            var header = new JObject { ["alg"] = "none", ["typ"] = "JWT" };
            var payload = new JObject
            {
                ["sub"] = playerId,
                ["iat"] = now,
                ["exp"] = now + 3600,
            };
            var projectId = StandInServices.ProjectId;
            if (projectId != null) payload["project_id"] = projectId;
            return Base64Url(header.ToString(Newtonsoft.Json.Formatting.None)) + "."
                + Base64Url(payload.ToString(Newtonsoft.Json.Formatting.None)) + ".";
        }

        private static string Base64Url(string text)
            => Convert.ToBase64String(Encoding.UTF8.GetBytes(text)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
    }
}
