using System.Collections.Generic;
using System.Threading.Tasks;

namespace Unity.Services.CloudSave.Internal.Http
{
    /// <summary>
    /// Sends one HTTP request built by a Data request (ConstructUrl, ConstructHeaders,
    /// ConstructBody) and returns what came back. Implementations do not throw for network or
    /// HTTP failures; they report them in the response.
    /// </summary>
    internal interface IHttpClient
    {
        /// <summary>
        /// Sends <paramref name="method"/> (GET, POST, PUT, PATCH, DELETE...) to
        /// <paramref name="url"/> with <paramref name="body"/> (null for none) and
        /// <paramref name="headers"/>, allowing <paramref name="requestTimeout"/> seconds
        /// (0 or less: no limit).
        /// </summary>
        Task<HttpClientResponse> MakeRequestAsync(string method, string url, byte[] body, Dictionary<string, string> headers, int requestTimeout);
    }
}
