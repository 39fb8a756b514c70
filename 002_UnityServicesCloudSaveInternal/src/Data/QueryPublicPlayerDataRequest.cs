/*
 * Describes one POST call to the project's public player query endpoint, whose payload is an
 * optional QueryIndexBody. The constructor records the inputs and builds the fixed path, which has
 * no query string. ConstructBody calls the base class's ConstructBody overload only for a non-null
 * body, ConstructUrl prefixes a base path, and ConstructHeaders applies configured headers last so
 * they override defaults.
 */
using Unity.Services.CloudSave.Internal.Models;
using Unity.Services.CloudSave.Internal.Scheduler;
using UnityEngine.Scripting;

namespace Unity.Services.CloudSave.Internal.Data
{
    [Preserve]
    internal class QueryPublicPlayerDataRequest : DataApiBaseRequest
    {
        [Preserve]
        public string ProjectId { get; }

        [Preserve]
        public QueryIndexBody QueryIndexBody { get; }

        [Preserve]
        public QueryPublicPlayerDataRequest(
            string projectId,
            QueryIndexBody queryIndexBody = null)
        {
            ProjectId = projectId;
            QueryIndexBody = queryIndexBody;
            // For projectId "p" the path is "/v1/data/projects/p/players/public/query".
            PathAndQueryParams = "/v1"
                + "/data"
                + "/projects"
                + "/" + projectId
                + "/players"
                + "/public"
                + "/query";
        }

        /// <summary>
        /// Set once in the constructor and only read afterwards.
        /// </summary>
        private string PathAndQueryParams;

        public string ConstructUrl(string requestBasePath)
        {
            // Plain concatenation. A trailing "/" on the base would double the slash before "v1".
            string path = requestBasePath + PathAndQueryParams;
            return path;
        }

        public byte[] ConstructBody()
        {
            // Null QueryIndexBody means the request goes out without a body.
            if (QueryIndexBody != null) {
                return ConstructBody(QueryIndexBody);
            }

            return null;
        }

        /// <summary>
        /// accessToken must not be null. Only a non-empty token adds "Bearer " plus the token.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, string> ConstructHeaders(Unity.Services.Authentication.Internal.IAccessToken accessToken, Configuration operationConfiguration = null)
        {
            var requestHeaders = new System.Collections.Generic.Dictionary<string, string>();

            if (!string.IsNullOrEmpty(accessToken.AccessToken)) {
                requestHeaders.Add("authorization", "Bearer " + accessToken.AccessToken);
            }
            requestHeaders.Add("Unity-Client-Version", UnityEngine.Application.unityVersion);
            requestHeaders.Add("Unity-Client-Mode", EngineStateHelper.IsPlaying ? "play" : "edit");

            var localVarHttpContentTypes = new string[]{
                "application/json"
            };

            var localVarHttpHeaderAccepts = new string[]{
                "application/json",
                "application/problem+json"
            };
            var localVarHttpHeaderAccept = GenerateAcceptHeader(localVarHttpHeaderAccepts);
            if (!string.IsNullOrEmpty(localVarHttpHeaderAccept))
                requestHeaders.Add("Accept", localVarHttpHeaderAccept);
            // For POST the fallback guarantees Content-Type "application/json" if the helper
            // returns nothing.
            var method = "POST";
            var localVarHttpContentType = GenerateContentTypeHeader(localVarHttpContentTypes);
            if (!string.IsNullOrEmpty(localVarHttpContentType))
                requestHeaders.Add("Content-Type", localVarHttpContentType);
            else if (method == "POST" || method == "PATCH") {
                // Fallback to application/json if not set in headers, only for POST and PATCH
                requestHeaders.Add("Content-Type", "application/json");
            }

            if (operationConfiguration != null && operationConfiguration.Headers != null) {
                foreach(var kvp in operationConfiguration.Headers) {
                    // Defaults with the same exact key are overwritten. Case variants become extra
                    // entries.
                    requestHeaders[kvp.Key] = kvp.Value;
                }
            }

            return requestHeaders;
        }

    }
}
