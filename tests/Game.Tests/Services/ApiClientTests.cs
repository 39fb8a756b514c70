/*
 * Runs ApiClient against real loopback HTTP and checks how each outcome is classified. A local
 * HttpListener answers with one fixed status and body, which gives an HTTP error or a
 * deserialization error; a closed port gives a network error. The first test also checks how path
 * and query parameters are encoded into the request URL. The retry test wraps the default
 * RetryPolicy only to count how often it is consulted, leaving its decisions unchanged.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Unity.Services.Apis;
using Unity.Services.Apis.Lobbies;
using Xunit;

namespace Game.Tests.Services
{
    public class ApiClientTests
    {
        [Fact]
        public async Task HttpErrorStatusIsAnHttpErrorAndTheUrlIsFilledIn()
        {
            using (var server = new OneReplyServer(404, "{\"title\":\"not found\"}"))
            {
                var options = new ApiRequestOptions();
                // The space in "a b" must be escaped to %20 in the path.
                options.PathParameters.Add("lobbyId", "a b");
                // The "multi" format gives one k entry per value, k=1&k=2. No configuration is
                // passed here.
                options.QueryParameters.Add(ApiUtils.ParameterToMultiMap(null, "multi", "k", new[] { "1", "2" }));

                var response = await new ApiClient().Get<Lobby>("/{lobbyId}/players", options, new ApiConfiguration(server.BaseUrl + "/v1/"));

                Assert.Equal(ApiErrorType.Http, response.ErrorType);
                Assert.Equal(404, response.StatusCode);
                Assert.Contains("not found", response.ErrorText);
                Assert.Equal("/v1/a%20b/players?k=1&k=2", server.RequestedPath);
            }
        }

        [Fact]
        public async Task UnreadableBodyIsADeserializationError()
        {
            using (var server = new OneReplyServer(200, "<html>not json</html>"))
            {
                // A 200 status with an HTML body is still an error: the body cannot be read as
                // JSON, so there is no Data.
                var response = await new ApiClient().Get<Lobby>("/lobby", new ApiRequestOptions(), new ApiConfiguration(server.BaseUrl));

                Assert.Equal(ApiErrorType.Deserialization, response.ErrorType);
                Assert.Null(response.Data);
            }
        }

        [Fact]
        public async Task RefusedConnectionIsANetworkErrorRetriedByThePolicy()
        {
            // Takes a free port and closes it again, so the POST to it is refused and ends as a
            // network error.
            var closedPort = new TcpListener(IPAddress.Loopback, 0);
            closedPort.Start();
            var port = ((IPEndPoint)closedPort.LocalEndpoint).Port;
            closedPort.Stop();

            var defaultPolicy = new RetryPolicy();
            var consulted = 0;
            // Counts each consultation and passes the default policy's decision through unchanged.
            var policy = new RetryPolicy { Policy = (response, attempt) => { consulted++; return defaultPolicy.Policy(response, attempt); } };

            var result = await new ApiClient(policy).Post("/heartbeat", new ApiRequestOptions(), new ApiConfiguration($"http://127.0.0.1:{port}"));

            Assert.Equal(ApiErrorType.Network, result.ErrorType);
            Assert.Equal(3, consulted); // asked after attempts 0, 1 (retry) and 2 (give up)
        }

        /// <summary>Answers every request on a free loopback port with one fixed status and body.</summary>
        sealed class OneReplyServer : IDisposable
        {
            readonly HttpListener m_Listener = new HttpListener();

            public OneReplyServer(int status, string body)
            {
                // Finds a free loopback port with a short-lived TcpListener, then lets
                // HttpListener take that port.
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                var port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();

                BaseUrl = $"http://127.0.0.1:{port}";
                // HttpListener needs prefixes that end in "/".
                m_Listener.Prefixes.Add(BaseUrl + "/");
                m_Listener.Start();
                // Answers each request with the same reply in a background loop. Once the listener
                // is closed, GetContextAsync throws and the loop returns.
                Task.Run(async () =>
                {
                    while (m_Listener.IsListening)
                    {
                        HttpListenerContext context;
                        try { context = await m_Listener.GetContextAsync(); }
                        catch (Exception) { return; }
                        // Overwritten on each request, so it holds the path of the most recent
                        // one.
                        RequestedPath = context.Request.RawUrl;
                        var bytes = Encoding.UTF8.GetBytes(body);
                        context.Response.StatusCode = status;
                        context.Response.ContentType = "application/json";
                        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                        context.Response.Close();
                    }
                });
            }

            public string BaseUrl { get; }

            public string RequestedPath { get; private set; }

            /// <summary>
            /// Closing stops the listener, which ends the background loop.
            /// </summary>
            public void Dispose() => m_Listener.Close();
        }
    }
}
