using System;
using System.Collections.Generic;

namespace Unity.Services.Apis
{
    /// <summary>
    /// Outcome of one request. ErrorType is None when the server answered with a 2xx status and
    /// the body could be read; otherwise it says what went wrong and ErrorText says more.
    /// </summary>
    public class ApiResponse
    {
        public ApiResponse()
        {
            Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>HTTP status of the answer; 0 when no answer came, -1 when the request was never sent.</summary>
        public int StatusCode { get; set; }

        /// <summary>What went wrong: the error body for an HTTP error, the exception text otherwise; null on success.</summary>
        public string ErrorText { get; set; }

        /// <summary>The kind of failure, or None.</summary>
        public ApiErrorType ErrorType { get; set; }

        /// <summary>Response headers (content headers included); several values of one header are joined by ", ".</summary>
        public Dictionary<string, string> Headers { get; set; }

        /// <summary>The body as text, as received (also kept for errors, so error models can be read from it).</summary>
        public string Content { get; set; }

        /// <summary>The operation that made the request (ApiRequestOptions.Operation).</summary>
        public string Operation { get; set; }

        /// <summary>True when ErrorType is None.</summary>
        public bool IsSuccessful => ErrorType == ApiErrorType.None;

        public override string ToString()
        {
            return IsSuccessful
                ? $"{Operation}: {StatusCode}"
                : $"{Operation}: {ErrorType} error ({StatusCode}): {ErrorText}";
        }
    }
}
