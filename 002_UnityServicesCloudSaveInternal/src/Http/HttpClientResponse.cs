using System.Collections.Generic;
using System.Text;

namespace Unity.Services.CloudSave.Internal.Http
{
    /// <summary>
    /// What one request brought back: status, headers and body, or the reason nothing came back.
    /// </summary>
    internal class HttpClientResponse
    {
        public HttpClientResponse(Dictionary<string, string> headers, long statusCode, bool isHttpError, bool isNetworkError, byte[] data, string errorMessage)
        {
            Headers = headers ?? new Dictionary<string, string>();
            StatusCode = statusCode;
            IsHttpError = isHttpError;
            IsNetworkError = isNetworkError;
            Data = data;
            ErrorMessage = errorMessage;
        }

        /// <summary>Response headers (content headers included).</summary>
        public Dictionary<string, string> Headers { get; }

        /// <summary>HTTP status; 0 when no answer came.</summary>
        public long StatusCode { get; }

        /// <summary>True when the server answered with a status outside 200-299.</summary>
        public bool IsHttpError { get; }

        /// <summary>True when no answer came (refused, unreachable, timed out).</summary>
        public bool IsNetworkError { get; }

        /// <summary>The body bytes; empty when there was none.</summary>
        public byte[] Data { get; }

        /// <summary>Why the request failed; null on success.</summary>
        public string ErrorMessage { get; }

        /// <summary>The body as UTF-8 text.</summary>
        public string Text => Data == null ? null : Encoding.UTF8.GetString(Data);
    }
}
