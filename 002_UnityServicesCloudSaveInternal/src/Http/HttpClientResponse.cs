using System.Collections.Generic;
using System.Text;

namespace Unity.Services.CloudSave.Internal.Http
{
    /// <summary>
    /// What one request brought back: status, headers and body (status 0 when nothing came back).
    /// </summary>
    internal class HttpClientResponse
    {
        public HttpClientResponse(Dictionary<string, string> headers, long statusCode, byte[] data)
        {
            Headers = headers ?? new Dictionary<string, string>();
            StatusCode = statusCode;
            Data = data;
        }

        /// <summary>Response headers (content headers included).</summary>
        public Dictionary<string, string> Headers { get; }

        /// <summary>HTTP status; 0 when no answer came.</summary>
        public long StatusCode { get; }

        /// <summary>The body bytes; empty when there was none.</summary>
        public byte[] Data { get; }

        /// <summary>The body as UTF-8 text.</summary>
        public string Text => Data == null ? null : Encoding.UTF8.GetString(Data);
    }
}
