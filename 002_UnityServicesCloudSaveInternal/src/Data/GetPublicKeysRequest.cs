/*
 * Describes one GET call that lists a player's public data keys, optionally starting after a given
 * value. The private path field is built once in the constructor and never changes. ConstructUrl
 * joins it to a base path, ConstructBody returns null, and ConstructHeaders merges default headers
 * with any from the operation configuration, which are applied last.
 */
using Unity.Services.CloudSave.Internal.Scheduler;

namespace Unity.Services.CloudSave.Internal.Data
{
    [UnityEngine.Scripting.Preserve]
    internal class GetPublicKeysRequest : DataApiBaseRequest
    {
        [UnityEngine.Scripting.Preserve]
        public string ProjectId { get; }

        [UnityEngine.Scripting.Preserve]
        public string PlayerId { get; }

        [UnityEngine.Scripting.Preserve]
        public string After { get; }

        [UnityEngine.Scripting.Preserve]
        public GetPublicKeysRequest(string projectId, string playerId, string after = null)
        {
            ProjectId = projectId;
            PlayerId = playerId;
            After = after;
            // The IDs are spliced in as given. With "p" and "u" the path becomes
            // "/v1/data/projects/p/players/u/public/keys".
            PathAndQueryParams = "/v1" + "/data" + "/projects" + "/" + projectId + "/players" + "/" + playerId + "/public" + "/keys";

            var queryParams = new System.Collections.Generic.List<string>();
            // Only a non-empty After reaches the helper.
            if (!string.IsNullOrEmpty(After))
            {
                queryParams = AddParamsToQueryParams(queryParams, "after", After);
            }
            // Without an after entry the list stays empty and no "?" is written.
            if (queryParams.Count > 0)
            {
                PathAndQueryParams = PathAndQueryParams + "?" + string.Join("&", queryParams);
            }
        }

        /// <summary>
        /// Written once by the constructor, then read by ConstructUrl.
        /// </summary>
        private string PathAndQueryParams;

        public string ConstructUrl(string requestBasePath)
        {
            // The result is base plus path with nothing in between. For base "B" it is
            // "B/v1/data/projects/p/players/u/public/keys".
            string path = requestBasePath + PathAndQueryParams;
            return path;
        }

        public byte[] ConstructBody()
        {
            // GET requests here never send a body.
            return null;
        }

        /// <summary>
        /// The token must not be null. Each default header uses a distinct key, so the Add calls
        /// cannot collide.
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
            };

            var localVarHttpHeaderAccepts = new string[]{
                "application/json",
                "application/problem+json"
            };
            var localVarHttpHeaderAccept = GenerateAcceptHeader(localVarHttpHeaderAccepts);
            if (!string.IsNullOrEmpty(localVarHttpHeaderAccept))
                requestHeaders.Add("Accept", localVarHttpHeaderAccept);
            // With method fixed to GET, the POST/PATCH fallback is never taken.
            var method = "GET";
            var localVarHttpContentType = GenerateContentTypeHeader(localVarHttpContentTypes);
            if (!string.IsNullOrEmpty(localVarHttpContentType))
                requestHeaders.Add("Content-Type", localVarHttpContentType);
            else if (method == "POST" || method == "PATCH") {
                // Fallback to application/json if not set in headers, only for POST and PATCH
                requestHeaders.Add("Content-Type", "application/json");
            }

            if (operationConfiguration != null && operationConfiguration.Headers != null) {
                foreach(var kvp in operationConfiguration.Headers) {
                    // Configuration is applied last and overwrites same-key defaults. Key matching
                    // is case-sensitive.
                    requestHeaders[kvp.Key] = kvp.Value;
                }
            }

            return requestHeaders;
        }

    }
}
