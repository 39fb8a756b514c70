// Stand-in for the Unity Services SDK facade (Unity.Services.Core: RequestFailedException), not the
// real SDK, plus the stand-in's service settings. The facades reach the services through the
// project's own 003 clients; the base URL and the project id come from the environment variables
// UGS_BASE_URL and UGS_PROJECT_ID. Without them a facade call fails with a clear message, as a
// call to an unreachable service would.
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Unity.Services.Apis;

namespace Unity.Services.Core
{
    /// <summary>A request to a Unity service failed; ErrorCode is the service's code (the HTTP status here), 0 when none came.</summary>
    public class RequestFailedException : Exception
    {
        public RequestFailedException(int errorCode, string message) : base(message)
        {
            ErrorCode = errorCode;
        }

        public RequestFailedException(int errorCode, string message, Exception innerException) : base(message, innerException)
        {
            ErrorCode = errorCode;
        }

        public int ErrorCode { get; }
    }

    /// <summary>Stand-in only: where the facades find the services (environment) and how they call them.</summary>
    internal static class StandInServices
    {
        internal const string BaseUrlVariable = "UGS_BASE_URL";
        internal const string ProjectIdVariable = "UGS_PROJECT_ID";

        /// <summary>UGS_BASE_URL without a trailing slash, e.g. "http://127.0.0.1:5000"; null when unset.</summary>
        internal static string BaseUrl
        {
            get
            {
                var value = Environment.GetEnvironmentVariable(BaseUrlVariable);
                return string.IsNullOrWhiteSpace(value) ? null : value.Trim().TrimEnd('/');
            }
        }

        /// <summary>UGS_PROJECT_ID; null when unset.</summary>
        internal static string ProjectId
        {
            get
            {
                var value = Environment.GetEnvironmentVariable(ProjectIdVariable);
                return string.IsNullOrWhiteSpace(value) ? null : value.Trim();
            }
        }

        /// <summary>
        /// The base URL and project id, or null with the reason why the service can't be reached.
        /// </summary>
        internal static bool TryGetEndpoint(string service, out string baseUrl, out string projectId, out string problem)
        {
            baseUrl = BaseUrl;
            projectId = ProjectId;
            problem = null;
            if (baseUrl == null || projectId == null)
            {
                string missing = baseUrl == null && projectId == null
                    ? BaseUrlVariable + " and " + ProjectIdVariable + " are"
                    : (baseUrl == null ? BaseUrlVariable : ProjectIdVariable) + " is";
                problem = $"{service} is unreachable: {missing} not set, so the stand-in has no service to call "
                    + $"(set {BaseUrlVariable} to the server stand-in's base URL, e.g. http://127.0.0.1:5000, and {ProjectIdVariable} to a project id).";
                return false;
            }
            return true;
        }

        /// <summary>A client for one call; its configuration carries the base path and the player's token.</summary>
        internal static IApiClient NewClient() => new ApiClient();

        /// <summary>A problem+json body's "detail" (or "title"); any other text as it is.</summary>
        private static string ProblemDetail(string errorText)
        {
            try
            {
                if (JToken.Parse(errorText) is JObject problem)
                {
                    var detail = (string)(problem["detail"] ?? problem["title"]);
                    if (!string.IsNullOrEmpty(detail)) return detail;
                }
            }
            catch (Exception)
            {
            }
            return errorText;
        }

        /// <summary>The text to put in an exception for a failed response.</summary>
        internal static string Describe(string service, ApiResponse response)
        {
            if (response == null)
                return $"{service}: no response.";
            string detail = string.IsNullOrEmpty(response.ErrorText) ? response.ErrorType.ToString() : ProblemDetail(response.ErrorText);
            return response.StatusCode > 0
                ? $"{service} request failed ({response.StatusCode}): {detail}"
                : $"{service} request failed ({response.ErrorType}): {detail}";
        }
    }
}
