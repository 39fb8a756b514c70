using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ServicesServer;
using Unity.Services.Apis;
using Unity.Services.Authentication.Internal;
using Unity.Services.CloudSave.Internal.Http;

namespace Game.Tests.Services
{
    /// <summary>The services server stand-in on a free loopback port, shared by one test class.</summary>
    public sealed class StandInFixture : IDisposable
    {
        int m_Requests;

        public StandInFixture()
        {
            Server = StandInServer.Start(0);
            Server.Log = _ => Interlocked.Increment(ref m_Requests);
        }

        public StandInServer Server { get; }
        public ApiClient Client { get; } = new ApiClient();
        /// <summary>Requests the stand-in has answered so far.</summary>
        public int Requests => Volatile.Read(ref m_Requests);

        /// <summary>A configuration reaching the stand-in as the given player (lobby: LobbyApi's base path).</summary>
        public ApiConfiguration As(string playerId, bool lobby = false) =>
            new ApiConfiguration(lobby ? Server.LobbyBasePath : Server.BaseUrl, StandInServer.TokenFor(playerId));

        /// <summary>Sends one of 002's Cloud Save requests with 002's own HttpClient.</summary>
        internal Task<HttpClientResponse> Send002(string playerId, string method, Func<string, string> url, Func<byte[]> body,
            Func<IAccessToken, Unity.Services.CloudSave.Internal.Configuration, Dictionary<string, string>> headers) =>
            new HttpClient().MakeRequestAsync(method, url(Server.BaseUrl), body(), headers(new Token(StandInServer.TokenFor(playerId)), null), 10);

        public void Dispose() => Server.Dispose();

        sealed class Token : IAccessToken
        {
            public Token(string token) => AccessToken = token;
            public string AccessToken { get; }
        }
    }
}
