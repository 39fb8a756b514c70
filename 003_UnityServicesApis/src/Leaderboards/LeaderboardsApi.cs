using System;
using System.Collections.Generic;
using Unity.Services.Apis.Leaderboards.Model;

namespace Unity.Services.Apis.Leaderboards
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public class LeaderboardsApi : ILeaderboardsApi, IApiAccessor
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LeaderboardsApi"/> class
        /// using a client instance and the default configuration.
        /// </summary>
        /// <param name="apiClient">An instance of ApiClient</param>
        public LeaderboardsApi(IApiClient apiClient)
        {
            if (apiClient == null) throw new ArgumentNullException("apiClient");
            
            Client = apiClient;
            Configuration = new ApiConfiguration
            {
                    BasePath = "https://leaderboards.services.api.unity.com"
            };
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="LeaderboardsApi"/> class
        /// using a Configuration object and client instance.
        /// </summary>
        /// <param name="apiConfiguration">An instance of IApiConfiguration.</param>
        /// <param name="apiClient">An instance of ApiClient</param>
        public LeaderboardsApi(IApiClient apiClient, IApiConfiguration apiConfiguration)
        {
            if (apiClient == null) throw new ArgumentNullException("apiClient");
            if (apiConfiguration == null) throw new ArgumentNullException("apiConfiguration");
            
            Client = apiClient;
            Configuration = apiConfiguration;
        }

        /// <summary>
        /// Gets the base path of the API client.
        /// </summary>
        /// <value>The base path</value>
        public String GetBasePath()
        {
            return Configuration.BasePath;
        }

        /// <summary>
        /// Gets an instance of an ApiClient for this API
        /// </summary>
        public IApiClient Client {get; }
        /// <summary>
        /// Gets an instance of the IApiConfiguration
        /// </summary>
        public IApiConfiguration Configuration {get; }
        /// <summary>
        /// Retrieves a page of scores for the given leaderboard. If there are other pages, then url to the next page will be provided in the NextPage property.
        /// </summary>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        /// <param name="projectId">Unity project id</param>
        /// <param name="leaderboardId">Leaderboard id</param>
        /// <param name="includeMetadata">Flag indicating whether to return custom metadata information for each leaderboard entry (optional)</param>
        /// <param name="offset">Pagination parameter specifying the number of leaderboard entries to skip before the leaderboard entries start returning. Default value is 0. (optional, default to 0)</param>
        /// <param name="limit">Pagination parameter limiting the page size. Default value is 1000. Maximum value is 10000. (optional, default to 1000)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>LeaderboardScoresPage</returns>
        public ApiOperation<LeaderboardScoresPage> GetLeaderboardScores(string projectId, string leaderboardId, bool? includeMetadata = default(bool?), int? offset = default(int?), int? limit = default(int?), System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'projectId' is set
            if (projectId == null)
            {
                ApiResponse<LeaderboardScoresPage> msg = new ApiResponse<LeaderboardScoresPage>();
                msg.StatusCode = -1;
                msg.ErrorText = "Missing required parameter 'projectId' when calling LeaderboardsApi.GetLeaderboardScores";
                msg.ErrorType = ApiErrorType.InvalidParameters;
                return new ApiOperation<LeaderboardScoresPage>(msg);
            }
            // verify the required parameter 'leaderboardId' is set
            if (leaderboardId == null)
            {
                ApiResponse<LeaderboardScoresPage> msg = new ApiResponse<LeaderboardScoresPage>();
                msg.StatusCode = -1;
                msg.ErrorText = "Missing required parameter 'leaderboardId' when calling LeaderboardsApi.GetLeaderboardScores";
                msg.ErrorType = ApiErrorType.InvalidParameters;
                return new ApiOperation<LeaderboardScoresPage>(msg);
            }

            var localVarOptions = new ApiRequestOptions();

            String[] _contentTypes = new String[] {
            };

            String[] _accepts = new String[] {
                "application/json",
                "application/problem+json"
            };
            
            var localVarContentType = ApiUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
            {
                localVarOptions.HeaderParameters.Add("Content-Type", localVarContentType);
            }

            var localVarAccept = ApiUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
            {
                localVarOptions.HeaderParameters.Add("Accept", localVarAccept);
            }

            localVarOptions.PathParameters.Add("projectId", ApiUtils.ParameterToString(Configuration, projectId)); // path parameter
            localVarOptions.PathParameters.Add("leaderboardId", ApiUtils.ParameterToString(Configuration, leaderboardId)); // path parameter
            if (includeMetadata != null) {
                localVarOptions.QueryParameters.Add(ApiUtils.ParameterToMultiMap(Configuration, "", "includeMetadata", includeMetadata)); // query parameter
            }
            if (offset != null) {
                localVarOptions.QueryParameters.Add(ApiUtils.ParameterToMultiMap(Configuration, "", "offset", offset)); // query parameter
            }
            if (limit != null) {
                localVarOptions.QueryParameters.Add(ApiUtils.ParameterToMultiMap(Configuration, "", "limit", limit)); // query parameter
            }

            localVarOptions.Operation = "LeaderboardsApi.GetLeaderboardScores";
            // authentication (OAuth2) required
            // oauth required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) &&
                !localVarOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                localVarOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (OAuth2) required
            // oauth required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) &&
                !localVarOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                localVarOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            return this.Client.Get<LeaderboardScoresPage>("/v1/projects/{projectId}/leaderboards/{leaderboardId}/scores", localVarOptions, this.Configuration, cancellationToken);
        }

        /// <summary>
        /// Retrieves a page of leaderboard scores in a given tier. If there are other pages, then url to the next page will be provided in the NextPage property.
        /// </summary>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        /// <param name="projectId">Unity project id</param>
        /// <param name="leaderboardId">Leaderboard id</param>
        /// <param name="tierId">Tier id</param>
        /// <param name="includeMetadata">Flag indicating whether to return custom metadata information for each leaderboard entry (optional)</param>
        /// <param name="offset">Pagination parameter specifying the number of leaderboard entries to skip before the leaderboard entries start returning. Default value is 0. (optional, default to 0)</param>
        /// <param name="limit">Pagination parameter limiting the page size. Default value is 1000. Maximum value is 10000. (optional, default to 1000)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>LeaderboardTierScoresPage</returns>
        public ApiOperation<LeaderboardTierScoresPage> GetLeaderboardScoresByTier(string projectId, string leaderboardId, string tierId, bool? includeMetadata = default(bool?), int? offset = default(int?), int? limit = default(int?), System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'projectId' is set
            if (projectId == null)
            {
                ApiResponse<LeaderboardTierScoresPage> msg = new ApiResponse<LeaderboardTierScoresPage>();
                msg.StatusCode = -1;
                msg.ErrorText = "Missing required parameter 'projectId' when calling LeaderboardsApi.GetLeaderboardScoresByTier";
                msg.ErrorType = ApiErrorType.InvalidParameters;
                return new ApiOperation<LeaderboardTierScoresPage>(msg);
            }
            // verify the required parameter 'leaderboardId' is set
            if (leaderboardId == null)
            {
                ApiResponse<LeaderboardTierScoresPage> msg = new ApiResponse<LeaderboardTierScoresPage>();
                msg.StatusCode = -1;
                msg.ErrorText = "Missing required parameter 'leaderboardId' when calling LeaderboardsApi.GetLeaderboardScoresByTier";
                msg.ErrorType = ApiErrorType.InvalidParameters;
                return new ApiOperation<LeaderboardTierScoresPage>(msg);
            }
            // verify the required parameter 'tierId' is set
            if (tierId == null)
            {
                ApiResponse<LeaderboardTierScoresPage> msg = new ApiResponse<LeaderboardTierScoresPage>();
                msg.StatusCode = -1;
                msg.ErrorText = "Missing required parameter 'tierId' when calling LeaderboardsApi.GetLeaderboardScoresByTier";
                msg.ErrorType = ApiErrorType.InvalidParameters;
                return new ApiOperation<LeaderboardTierScoresPage>(msg);
            }

            var localVarOptions = new ApiRequestOptions();

            String[] _contentTypes = new String[] {
            };

            String[] _accepts = new String[] {
                "application/json",
                "application/problem+json"
            };
            
            var localVarContentType = ApiUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
            {
                localVarOptions.HeaderParameters.Add("Content-Type", localVarContentType);
            }

            var localVarAccept = ApiUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
            {
                localVarOptions.HeaderParameters.Add("Accept", localVarAccept);
            }

            localVarOptions.PathParameters.Add("projectId", ApiUtils.ParameterToString(Configuration, projectId)); // path parameter
            localVarOptions.PathParameters.Add("leaderboardId", ApiUtils.ParameterToString(Configuration, leaderboardId)); // path parameter
            localVarOptions.PathParameters.Add("tierId", ApiUtils.ParameterToString(Configuration, tierId)); // path parameter
            if (includeMetadata != null) {
                localVarOptions.QueryParameters.Add(ApiUtils.ParameterToMultiMap(Configuration, "", "includeMetadata", includeMetadata)); // query parameter
            }
            if (offset != null) {
                localVarOptions.QueryParameters.Add(ApiUtils.ParameterToMultiMap(Configuration, "", "offset", offset)); // query parameter
            }
            if (limit != null) {
                localVarOptions.QueryParameters.Add(ApiUtils.ParameterToMultiMap(Configuration, "", "limit", limit)); // query parameter
            }

            localVarOptions.Operation = "LeaderboardsApi.GetLeaderboardScoresByTier";
            // authentication (OAuth2) required
            // oauth required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) &&
                !localVarOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                localVarOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (OAuth2) required
            // oauth required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) &&
                !localVarOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                localVarOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            return this.Client.Get<LeaderboardTierScoresPage>("/v1/projects/{projectId}/leaderboards/{leaderboardId}/tiers/{tierId}/scores", localVarOptions, this.Configuration, cancellationToken);
        }

        /// <summary>
        /// Retrieves a list of leaderboard scores for a list of players.
        /// </summary>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        /// <param name="projectId">Unity project id</param>
        /// <param name="leaderboardId">Leaderboard id</param>
        /// <param name="includeMetadata">Flag indicating whether to return custom metadata information for each leaderboard entry (optional)</param>
        /// <param name="leaderboardPlayerIds">List of player ids (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>LeaderboardScoresWithNotFoundPlayerIds</returns>
        public ApiOperation<LeaderboardScoresWithNotFoundPlayerIds> GetLeaderboardScoresByPlayerIds(string projectId, string leaderboardId, bool? includeMetadata = default(bool?), LeaderboardPlayerIds leaderboardPlayerIds = default(LeaderboardPlayerIds), System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'projectId' is set
            if (projectId == null)
            {
                ApiResponse<LeaderboardScoresWithNotFoundPlayerIds> msg = new ApiResponse<LeaderboardScoresWithNotFoundPlayerIds>();
                msg.StatusCode = -1;
                msg.ErrorText = "Missing required parameter 'projectId' when calling LeaderboardsApi.GetLeaderboardScoresByPlayerIds";
                msg.ErrorType = ApiErrorType.InvalidParameters;
                return new ApiOperation<LeaderboardScoresWithNotFoundPlayerIds>(msg);
            }
            // verify the required parameter 'leaderboardId' is set
            if (leaderboardId == null)
            {
                ApiResponse<LeaderboardScoresWithNotFoundPlayerIds> msg = new ApiResponse<LeaderboardScoresWithNotFoundPlayerIds>();
                msg.StatusCode = -1;
                msg.ErrorText = "Missing required parameter 'leaderboardId' when calling LeaderboardsApi.GetLeaderboardScoresByPlayerIds";
                msg.ErrorType = ApiErrorType.InvalidParameters;
                return new ApiOperation<LeaderboardScoresWithNotFoundPlayerIds>(msg);
            }

            var localVarOptions = new ApiRequestOptions();

            String[] _contentTypes = new String[] {
                "application/json"
            };

            String[] _accepts = new String[] {
                "application/json",
                "application/problem+json"
            };
            
            var localVarContentType = ApiUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
            {
                localVarOptions.HeaderParameters.Add("Content-Type", localVarContentType);
            }

            var localVarAccept = ApiUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
            {
                localVarOptions.HeaderParameters.Add("Accept", localVarAccept);
            }

            localVarOptions.PathParameters.Add("projectId", ApiUtils.ParameterToString(Configuration, projectId)); // path parameter
            localVarOptions.PathParameters.Add("leaderboardId", ApiUtils.ParameterToString(Configuration, leaderboardId)); // path parameter
            if (includeMetadata != null) {
                localVarOptions.QueryParameters.Add(ApiUtils.ParameterToMultiMap(Configuration, "", "includeMetadata", includeMetadata)); // query parameter
            }
            localVarOptions.Data = leaderboardPlayerIds;

            localVarOptions.Operation = "LeaderboardsApi.GetLeaderboardScoresByPlayerIds";
            // authentication (OAuth2) required
            // oauth required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) &&
                !localVarOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                localVarOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (OAuth2) required
            // oauth required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) &&
                !localVarOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                localVarOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            return this.Client.Post<LeaderboardScoresWithNotFoundPlayerIds>("/v1/projects/{projectId}/leaderboards/{leaderboardId}/scores/players", localVarOptions, this.Configuration, cancellationToken);
        }

        /// <summary>
        /// Retrieves a list of leaderboard scores for a list of players in a specific version of the leaderboard. These scores will not update anymore.
        /// </summary>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        /// <param name="projectId">Unity project id</param>
        /// <param name="leaderboardId">Leaderboard id</param>
        /// <param name="versionId">Leaderboard version id</param>
        /// <param name="includeMetadata">Flag indicating whether to return custom metadata information for each leaderboard entry (optional)</param>
        /// <param name="leaderboardPlayerIds">List of player ids (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>LeaderboardVersionScoresByPlayerIds</returns>
        public ApiOperation<LeaderboardVersionScoresByPlayerIds> GetLeaderboardScoresByPlayerIdsArchiveVersion(string projectId, string leaderboardId, string versionId, bool? includeMetadata = default(bool?), LeaderboardPlayerIds leaderboardPlayerIds = default(LeaderboardPlayerIds), System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'projectId' is set
            if (projectId == null)
            {
                ApiResponse<LeaderboardVersionScoresByPlayerIds> msg = new ApiResponse<LeaderboardVersionScoresByPlayerIds>();
                msg.StatusCode = -1;
                msg.ErrorText = "Missing required parameter 'projectId' when calling LeaderboardsApi.GetLeaderboardScoresByPlayerIdsArchiveVersion";
                msg.ErrorType = ApiErrorType.InvalidParameters;
                return new ApiOperation<LeaderboardVersionScoresByPlayerIds>(msg);
            }
            // verify the required parameter 'leaderboardId' is set
            if (leaderboardId == null)
            {
                ApiResponse<LeaderboardVersionScoresByPlayerIds> msg = new ApiResponse<LeaderboardVersionScoresByPlayerIds>();
                msg.StatusCode = -1;
                msg.ErrorText = "Missing required parameter 'leaderboardId' when calling LeaderboardsApi.GetLeaderboardScoresByPlayerIdsArchiveVersion";
                msg.ErrorType = ApiErrorType.InvalidParameters;
                return new ApiOperation<LeaderboardVersionScoresByPlayerIds>(msg);
            }
            // verify the required parameter 'versionId' is set
            if (versionId == null)
            {
                ApiResponse<LeaderboardVersionScoresByPlayerIds> msg = new ApiResponse<LeaderboardVersionScoresByPlayerIds>();
                msg.StatusCode = -1;
                msg.ErrorText = "Missing required parameter 'versionId' when calling LeaderboardsApi.GetLeaderboardScoresByPlayerIdsArchiveVersion";
                msg.ErrorType = ApiErrorType.InvalidParameters;
                return new ApiOperation<LeaderboardVersionScoresByPlayerIds>(msg);
            }

            var localVarOptions = new ApiRequestOptions();

            String[] _contentTypes = new String[] {
                "application/json"
            };

            String[] _accepts = new String[] {
                "application/json",
                "application/problem+json"
            };
            
            var localVarContentType = ApiUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
            {
                localVarOptions.HeaderParameters.Add("Content-Type", localVarContentType);
            }

            var localVarAccept = ApiUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
            {
                localVarOptions.HeaderParameters.Add("Accept", localVarAccept);
            }

            localVarOptions.PathParameters.Add("projectId", ApiUtils.ParameterToString(Configuration, projectId)); // path parameter
            localVarOptions.PathParameters.Add("leaderboardId", ApiUtils.ParameterToString(Configuration, leaderboardId)); // path parameter
            localVarOptions.PathParameters.Add("versionId", ApiUtils.ParameterToString(Configuration, versionId)); // path parameter
            if (includeMetadata != null) {
                localVarOptions.QueryParameters.Add(ApiUtils.ParameterToMultiMap(Configuration, "", "includeMetadata", includeMetadata)); // query parameter
            }
            localVarOptions.Data = leaderboardPlayerIds;

            localVarOptions.Operation = "LeaderboardsApi.GetLeaderboardScoresByPlayerIdsArchiveVersion";
            // authentication (OAuth2) required
            // oauth required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) &&
                !localVarOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                localVarOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (OAuth2) required
            // oauth required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) &&
                !localVarOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                localVarOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            return this.Client.Post<LeaderboardVersionScoresByPlayerIds>("/v1/projects/{projectId}/leaderboards/{leaderboardId}/versions/{versionId}/scores/players", localVarOptions, this.Configuration, cancellationToken);
        }

        /// <summary>
        /// Retrieves a player&#x27;s leaderboard score and the scores around the player. If the player has no score, throws a 404.
        /// </summary>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        /// <param name="projectId">Unity project id</param>
        /// <param name="leaderboardId">Leaderboard id</param>
        /// <param name="playerId">Player id</param>
        /// <param name="includeMetadata">Flag indicating whether to return custom metadata information for each leaderboard entry (optional)</param>
        /// <param name="rangeLimit">Number of leaderboard entries to return before and after the player score. Default value is 100. Maximum value is 1000. (optional, default to 100)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>LeaderboardScores</returns>
        public ApiOperation<LeaderboardScores> GetLeaderboardScoresPlayerRange(string projectId, string leaderboardId, string playerId, bool? includeMetadata = default(bool?), int? rangeLimit = default(int?), System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'projectId' is set
            if (projectId == null)
            {
                ApiResponse<LeaderboardScores> msg = new ApiResponse<LeaderboardScores>();
                msg.StatusCode = -1;
                msg.ErrorText = "Missing required parameter 'projectId' when calling LeaderboardsApi.GetLeaderboardScoresPlayerRange";
                msg.ErrorType = ApiErrorType.InvalidParameters;
                return new ApiOperation<LeaderboardScores>(msg);
            }
            // verify the required parameter 'leaderboardId' is set
            if (leaderboardId == null)
            {
                ApiResponse<LeaderboardScores> msg = new ApiResponse<LeaderboardScores>();
                msg.StatusCode = -1;
                msg.ErrorText = "Missing required parameter 'leaderboardId' when calling LeaderboardsApi.GetLeaderboardScoresPlayerRange";
                msg.ErrorType = ApiErrorType.InvalidParameters;
                return new ApiOperation<LeaderboardScores>(msg);
            }
            // verify the required parameter 'playerId' is set
            if (playerId == null)
            {
                ApiResponse<LeaderboardScores> msg = new ApiResponse<LeaderboardScores>();
                msg.StatusCode = -1;
                msg.ErrorText = "Missing required parameter 'playerId' when calling LeaderboardsApi.GetLeaderboardScoresPlayerRange";
                msg.ErrorType = ApiErrorType.InvalidParameters;
                return new ApiOperation<LeaderboardScores>(msg);
            }

            var localVarOptions = new ApiRequestOptions();

            String[] _contentTypes = new String[] {
            };

            String[] _accepts = new String[] {
                "application/json",
                "application/problem+json"
            };
            
            var localVarContentType = ApiUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
            {
                localVarOptions.HeaderParameters.Add("Content-Type", localVarContentType);
            }

            var localVarAccept = ApiUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
            {
                localVarOptions.HeaderParameters.Add("Accept", localVarAccept);
            }

            localVarOptions.PathParameters.Add("projectId", ApiUtils.ParameterToString(Configuration, projectId)); // path parameter
            localVarOptions.PathParameters.Add("leaderboardId", ApiUtils.ParameterToString(Configuration, leaderboardId)); // path parameter
            localVarOptions.PathParameters.Add("playerId", ApiUtils.ParameterToString(Configuration, playerId)); // path parameter
            if (includeMetadata != null) {
                localVarOptions.QueryParameters.Add(ApiUtils.ParameterToMultiMap(Configuration, "", "includeMetadata", includeMetadata)); // query parameter
            }
            if (rangeLimit != null) {
                localVarOptions.QueryParameters.Add(ApiUtils.ParameterToMultiMap(Configuration, "", "rangeLimit", rangeLimit)); // query parameter
            }

            localVarOptions.Operation = "LeaderboardsApi.GetLeaderboardScoresPlayerRange";
            // authentication (OAuth2) required
            // oauth required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) &&
                !localVarOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                localVarOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (OAuth2) required
            // oauth required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) &&
                !localVarOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                localVarOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            return this.Client.Get<LeaderboardScores>("/v1/projects/{projectId}/leaderboards/{leaderboardId}/scores/players/{playerId}/range", localVarOptions, this.Configuration, cancellationToken);
        }

        /// <summary>
        /// Retrieves a player&#x27;s leaderboard score and the scores around the player of the specified archive version of the leaderboard. These scores will not update anymore.
        /// </summary>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        /// <param name="projectId">Unity project id</param>
        /// <param name="leaderboardId">Leaderboard id</param>
        /// <param name="versionId">Leaderboard version id</param>
        /// <param name="playerId">Player id</param>
        /// <param name="includeMetadata">Flag indicating whether to return custom metadata information for each leaderboard entry (optional)</param>
        /// <param name="rangeLimit">Number of leaderboard entries to return before and after the player score. Default value is 100. Maximum value is 1000. (optional, default to 100)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>LeaderboardVersionRange</returns>
        public ApiOperation<LeaderboardVersionRange> GetLeaderboardVersionScoresPlayerRange(string projectId, string leaderboardId, string versionId, string playerId, bool? includeMetadata = default(bool?), int? rangeLimit = default(int?), System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'projectId' is set
            if (projectId == null)
            {
                ApiResponse<LeaderboardVersionRange> msg = new ApiResponse<LeaderboardVersionRange>();
                msg.StatusCode = -1;
                msg.ErrorText = "Missing required parameter 'projectId' when calling LeaderboardsApi.GetLeaderboardVersionScoresPlayerRange";
                msg.ErrorType = ApiErrorType.InvalidParameters;
                return new ApiOperation<LeaderboardVersionRange>(msg);
            }
            // verify the required parameter 'leaderboardId' is set
            if (leaderboardId == null)
            {
                ApiResponse<LeaderboardVersionRange> msg = new ApiResponse<LeaderboardVersionRange>();
                msg.StatusCode = -1;
                msg.ErrorText = "Missing required parameter 'leaderboardId' when calling LeaderboardsApi.GetLeaderboardVersionScoresPlayerRange";
                msg.ErrorType = ApiErrorType.InvalidParameters;
                return new ApiOperation<LeaderboardVersionRange>(msg);
            }
            // verify the required parameter 'versionId' is set
            if (versionId == null)
            {
                ApiResponse<LeaderboardVersionRange> msg = new ApiResponse<LeaderboardVersionRange>();
                msg.StatusCode = -1;
                msg.ErrorText = "Missing required parameter 'versionId' when calling LeaderboardsApi.GetLeaderboardVersionScoresPlayerRange";
                msg.ErrorType = ApiErrorType.InvalidParameters;
                return new ApiOperation<LeaderboardVersionRange>(msg);
            }
            // verify the required parameter 'playerId' is set
            if (playerId == null)
            {
                ApiResponse<LeaderboardVersionRange> msg = new ApiResponse<LeaderboardVersionRange>();
                msg.StatusCode = -1;
                msg.ErrorText = "Missing required parameter 'playerId' when calling LeaderboardsApi.GetLeaderboardVersionScoresPlayerRange";
                msg.ErrorType = ApiErrorType.InvalidParameters;
                return new ApiOperation<LeaderboardVersionRange>(msg);
            }

            var localVarOptions = new ApiRequestOptions();

            String[] _contentTypes = new String[] {
            };

            String[] _accepts = new String[] {
                "application/json",
                "application/problem+json"
            };
            
            var localVarContentType = ApiUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
            {
                localVarOptions.HeaderParameters.Add("Content-Type", localVarContentType);
            }

            var localVarAccept = ApiUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
            {
                localVarOptions.HeaderParameters.Add("Accept", localVarAccept);
            }

            localVarOptions.PathParameters.Add("projectId", ApiUtils.ParameterToString(Configuration, projectId)); // path parameter
            localVarOptions.PathParameters.Add("leaderboardId", ApiUtils.ParameterToString(Configuration, leaderboardId)); // path parameter
            localVarOptions.PathParameters.Add("versionId", ApiUtils.ParameterToString(Configuration, versionId)); // path parameter
            localVarOptions.PathParameters.Add("playerId", ApiUtils.ParameterToString(Configuration, playerId)); // path parameter
            if (includeMetadata != null) {
                localVarOptions.QueryParameters.Add(ApiUtils.ParameterToMultiMap(Configuration, "", "includeMetadata", includeMetadata)); // query parameter
            }
            if (rangeLimit != null) {
                localVarOptions.QueryParameters.Add(ApiUtils.ParameterToMultiMap(Configuration, "", "rangeLimit", rangeLimit)); // query parameter
            }

            localVarOptions.Operation = "LeaderboardsApi.GetLeaderboardVersionScoresPlayerRange";
            // authentication (OAuth2) required
            // oauth required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) &&
                !localVarOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                localVarOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (OAuth2) required
            // oauth required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) &&
                !localVarOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                localVarOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            return this.Client.Get<LeaderboardVersionRange>("/v1/projects/{projectId}/leaderboards/{leaderboardId}/versions/{versionId}/scores/players/{playerId}/range", localVarOptions, this.Configuration, cancellationToken);
        }

        /// <summary>
        /// Retrieves a player&#x27;s leaderboard score. If the player has no score, throws a 404.
        /// </summary>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        /// <param name="projectId">Unity project id</param>
        /// <param name="leaderboardId">Leaderboard id</param>
        /// <param name="playerId">Player id</param>
        /// <param name="includeMetadata">Flag indicating whether to return custom metadata information for each leaderboard entry (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>LeaderboardEntryWithUpdatedTime</returns>
        public ApiOperation<LeaderboardEntryWithUpdatedTime> GetLeaderboardPlayerScore(string projectId, string leaderboardId, string playerId, bool? includeMetadata = default(bool?), System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'projectId' is set
            if (projectId == null)
            {
                ApiResponse<LeaderboardEntryWithUpdatedTime> msg = new ApiResponse<LeaderboardEntryWithUpdatedTime>();
                msg.StatusCode = -1;
                msg.ErrorText = "Missing required parameter 'projectId' when calling LeaderboardsApi.GetLeaderboardPlayerScore";
                msg.ErrorType = ApiErrorType.InvalidParameters;
                return new ApiOperation<LeaderboardEntryWithUpdatedTime>(msg);
            }
            // verify the required parameter 'leaderboardId' is set
            if (leaderboardId == null)
            {
                ApiResponse<LeaderboardEntryWithUpdatedTime> msg = new ApiResponse<LeaderboardEntryWithUpdatedTime>();
                msg.StatusCode = -1;
                msg.ErrorText = "Missing required parameter 'leaderboardId' when calling LeaderboardsApi.GetLeaderboardPlayerScore";
                msg.ErrorType = ApiErrorType.InvalidParameters;
                return new ApiOperation<LeaderboardEntryWithUpdatedTime>(msg);
            }
            // verify the required parameter 'playerId' is set
            if (playerId == null)
            {
                ApiResponse<LeaderboardEntryWithUpdatedTime> msg = new ApiResponse<LeaderboardEntryWithUpdatedTime>();
                msg.StatusCode = -1;
                msg.ErrorText = "Missing required parameter 'playerId' when calling LeaderboardsApi.GetLeaderboardPlayerScore";
                msg.ErrorType = ApiErrorType.InvalidParameters;
                return new ApiOperation<LeaderboardEntryWithUpdatedTime>(msg);
            }

            var localVarOptions = new ApiRequestOptions();

            String[] _contentTypes = new String[] {
            };

            String[] _accepts = new String[] {
                "application/json",
                "application/problem+json"
            };
            
            var localVarContentType = ApiUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
            {
                localVarOptions.HeaderParameters.Add("Content-Type", localVarContentType);
            }

            var localVarAccept = ApiUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
            {
                localVarOptions.HeaderParameters.Add("Accept", localVarAccept);
            }

            localVarOptions.PathParameters.Add("projectId", ApiUtils.ParameterToString(Configuration, projectId)); // path parameter
            localVarOptions.PathParameters.Add("leaderboardId", ApiUtils.ParameterToString(Configuration, leaderboardId)); // path parameter
            localVarOptions.PathParameters.Add("playerId", ApiUtils.ParameterToString(Configuration, playerId)); // path parameter
            if (includeMetadata != null) {
                localVarOptions.QueryParameters.Add(ApiUtils.ParameterToMultiMap(Configuration, "", "includeMetadata", includeMetadata)); // query parameter
            }

            localVarOptions.Operation = "LeaderboardsApi.GetLeaderboardPlayerScore";
            // authentication (OAuth2) required
            // oauth required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) &&
                !localVarOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                localVarOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (OAuth2) required
            // oauth required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) &&
                !localVarOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                localVarOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            return this.Client.Get<LeaderboardEntryWithUpdatedTime>("/v1/projects/{projectId}/leaderboards/{leaderboardId}/scores/players/{playerId}", localVarOptions, this.Configuration, cancellationToken);
        }

        /// <summary>
        /// Creates a new leaderboard score for a player. If the player already has a score, then the new score will replace the existing one.
        /// </summary>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        /// <param name="projectId">Unity project id</param>
        /// <param name="leaderboardId">Leaderboard id</param>
        /// <param name="playerId">Player id</param>
        /// <param name="addLeaderboardScore">Leaderboard score (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>LeaderboardEntryWithUpdatedTime</returns>
        public ApiOperation<LeaderboardEntryWithUpdatedTime> AddLeaderboardPlayerScore(string projectId, string leaderboardId, string playerId, AddLeaderboardScore addLeaderboardScore = default(AddLeaderboardScore), System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'projectId' is set
            if (projectId == null)
            {
                ApiResponse<LeaderboardEntryWithUpdatedTime> msg = new ApiResponse<LeaderboardEntryWithUpdatedTime>();
                msg.StatusCode = -1;
                msg.ErrorText = "Missing required parameter 'projectId' when calling LeaderboardsApi.AddLeaderboardPlayerScore";
                msg.ErrorType = ApiErrorType.InvalidParameters;
                return new ApiOperation<LeaderboardEntryWithUpdatedTime>(msg);
            }
            // verify the required parameter 'leaderboardId' is set
            if (leaderboardId == null)
            {
                ApiResponse<LeaderboardEntryWithUpdatedTime> msg = new ApiResponse<LeaderboardEntryWithUpdatedTime>();
                msg.StatusCode = -1;
                msg.ErrorText = "Missing required parameter 'leaderboardId' when calling LeaderboardsApi.AddLeaderboardPlayerScore";
                msg.ErrorType = ApiErrorType.InvalidParameters;
                return new ApiOperation<LeaderboardEntryWithUpdatedTime>(msg);
            }
            // verify the required parameter 'playerId' is set
            if (playerId == null)
            {
                ApiResponse<LeaderboardEntryWithUpdatedTime> msg = new ApiResponse<LeaderboardEntryWithUpdatedTime>();
                msg.StatusCode = -1;
                msg.ErrorText = "Missing required parameter 'playerId' when calling LeaderboardsApi.AddLeaderboardPlayerScore";
                msg.ErrorType = ApiErrorType.InvalidParameters;
                return new ApiOperation<LeaderboardEntryWithUpdatedTime>(msg);
            }

            var localVarOptions = new ApiRequestOptions();

            String[] _contentTypes = new String[] {
                "application/json"
            };

            String[] _accepts = new String[] {
                "application/json",
                "application/problem+json"
            };
            
            var localVarContentType = ApiUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
            {
                localVarOptions.HeaderParameters.Add("Content-Type", localVarContentType);
            }

            var localVarAccept = ApiUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
            {
                localVarOptions.HeaderParameters.Add("Accept", localVarAccept);
            }

            localVarOptions.PathParameters.Add("projectId", ApiUtils.ParameterToString(Configuration, projectId)); // path parameter
            localVarOptions.PathParameters.Add("leaderboardId", ApiUtils.ParameterToString(Configuration, leaderboardId)); // path parameter
            localVarOptions.PathParameters.Add("playerId", ApiUtils.ParameterToString(Configuration, playerId)); // path parameter
            localVarOptions.Data = addLeaderboardScore;

            localVarOptions.Operation = "LeaderboardsApi.AddLeaderboardPlayerScore";
            // authentication (OAuth2) required
            // oauth required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) &&
                !localVarOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                localVarOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (OAuth2) required
            // oauth required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) &&
                !localVarOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                localVarOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            return this.Client.Post<LeaderboardEntryWithUpdatedTime>("/v1/projects/{projectId}/leaderboards/{leaderboardId}/scores/players/{playerId}", localVarOptions, this.Configuration, cancellationToken);
        }

        /// <summary>
        /// Retrieves a list of leaderboard version descriptors.
        /// </summary>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        /// <param name="projectId">Unity project id</param>
        /// <param name="leaderboardId">Leaderboard id</param>
        /// <param name="limit">Limit parameter limiting the response size. Default value is 10. Maximum value is 10000. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>LeaderboardVersions</returns>
        public ApiOperation<LeaderboardVersions> GetLeaderboardVersions(string projectId, string leaderboardId, int? limit = default(int?), System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'projectId' is set
            if (projectId == null)
            {
                ApiResponse<LeaderboardVersions> msg = new ApiResponse<LeaderboardVersions>();
                msg.StatusCode = -1;
                msg.ErrorText = "Missing required parameter 'projectId' when calling LeaderboardsApi.GetLeaderboardVersions";
                msg.ErrorType = ApiErrorType.InvalidParameters;
                return new ApiOperation<LeaderboardVersions>(msg);
            }
            // verify the required parameter 'leaderboardId' is set
            if (leaderboardId == null)
            {
                ApiResponse<LeaderboardVersions> msg = new ApiResponse<LeaderboardVersions>();
                msg.StatusCode = -1;
                msg.ErrorText = "Missing required parameter 'leaderboardId' when calling LeaderboardsApi.GetLeaderboardVersions";
                msg.ErrorType = ApiErrorType.InvalidParameters;
                return new ApiOperation<LeaderboardVersions>(msg);
            }

            var localVarOptions = new ApiRequestOptions();

            String[] _contentTypes = new String[] {
            };

            String[] _accepts = new String[] {
                "application/json",
                "application/problem+json"
            };
            
            var localVarContentType = ApiUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
            {
                localVarOptions.HeaderParameters.Add("Content-Type", localVarContentType);
            }

            var localVarAccept = ApiUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
            {
                localVarOptions.HeaderParameters.Add("Accept", localVarAccept);
            }

            localVarOptions.PathParameters.Add("projectId", ApiUtils.ParameterToString(Configuration, projectId)); // path parameter
            localVarOptions.PathParameters.Add("leaderboardId", ApiUtils.ParameterToString(Configuration, leaderboardId)); // path parameter
            if (limit != null) {
                localVarOptions.QueryParameters.Add(ApiUtils.ParameterToMultiMap(Configuration, "", "limit", limit)); // query parameter
            }

            localVarOptions.Operation = "LeaderboardsApi.GetLeaderboardVersions";
            // authentication (OAuth2) required
            // oauth required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) &&
                !localVarOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                localVarOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (OAuth2) required
            // oauth required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) &&
                !localVarOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                localVarOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            return this.Client.Get<LeaderboardVersions>("/v1/projects/{projectId}/leaderboards/{leaderboardId}/versions", localVarOptions, this.Configuration, cancellationToken);
        }

        /// <summary>
        /// Retrieves a list of leaderboard scores for a specific version
        /// </summary>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        /// <param name="projectId">Unity project id</param>
        /// <param name="leaderboardId">Leaderboard id</param>
        /// <param name="versionId">Leaderboard version id</param>
        /// <param name="includeMetadata">Flag indicating whether to return custom metadata information for each leaderboard entry (optional)</param>
        /// <param name="offset">Pagination parameter specifying the number of leaderboard entries to skip before the leaderboard entries start returning. Default value is 0. (optional, default to 0)</param>
        /// <param name="limit">Pagination parameter limiting the page size. Default value is 1000. Maximum value is 10000. (optional, default to 1000)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>LeaderboardVersionScoresPage</returns>
        public ApiOperation<LeaderboardVersionScoresPage> GetLeaderboardVersionScores(string projectId, string leaderboardId, string versionId, bool? includeMetadata = default(bool?), int? offset = default(int?), int? limit = default(int?), System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'projectId' is set
            if (projectId == null)
            {
                ApiResponse<LeaderboardVersionScoresPage> msg = new ApiResponse<LeaderboardVersionScoresPage>();
                msg.StatusCode = -1;
                msg.ErrorText = "Missing required parameter 'projectId' when calling LeaderboardsApi.GetLeaderboardVersionScores";
                msg.ErrorType = ApiErrorType.InvalidParameters;
                return new ApiOperation<LeaderboardVersionScoresPage>(msg);
            }
            // verify the required parameter 'leaderboardId' is set
            if (leaderboardId == null)
            {
                ApiResponse<LeaderboardVersionScoresPage> msg = new ApiResponse<LeaderboardVersionScoresPage>();
                msg.StatusCode = -1;
                msg.ErrorText = "Missing required parameter 'leaderboardId' when calling LeaderboardsApi.GetLeaderboardVersionScores";
                msg.ErrorType = ApiErrorType.InvalidParameters;
                return new ApiOperation<LeaderboardVersionScoresPage>(msg);
            }
            // verify the required parameter 'versionId' is set
            if (versionId == null)
            {
                ApiResponse<LeaderboardVersionScoresPage> msg = new ApiResponse<LeaderboardVersionScoresPage>();
                msg.StatusCode = -1;
                msg.ErrorText = "Missing required parameter 'versionId' when calling LeaderboardsApi.GetLeaderboardVersionScores";
                msg.ErrorType = ApiErrorType.InvalidParameters;
                return new ApiOperation<LeaderboardVersionScoresPage>(msg);
            }

            var localVarOptions = new ApiRequestOptions();

            String[] _contentTypes = new String[] {
            };

            String[] _accepts = new String[] {
                "application/json",
                "application/problem+json"
            };
            
            var localVarContentType = ApiUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
            {
                localVarOptions.HeaderParameters.Add("Content-Type", localVarContentType);
            }

            var localVarAccept = ApiUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
            {
                localVarOptions.HeaderParameters.Add("Accept", localVarAccept);
            }

            localVarOptions.PathParameters.Add("projectId", ApiUtils.ParameterToString(Configuration, projectId)); // path parameter
            localVarOptions.PathParameters.Add("leaderboardId", ApiUtils.ParameterToString(Configuration, leaderboardId)); // path parameter
            localVarOptions.PathParameters.Add("versionId", ApiUtils.ParameterToString(Configuration, versionId)); // path parameter
            if (includeMetadata != null) {
                localVarOptions.QueryParameters.Add(ApiUtils.ParameterToMultiMap(Configuration, "", "includeMetadata", includeMetadata)); // query parameter
            }
            if (offset != null) {
                localVarOptions.QueryParameters.Add(ApiUtils.ParameterToMultiMap(Configuration, "", "offset", offset)); // query parameter
            }
            if (limit != null) {
                localVarOptions.QueryParameters.Add(ApiUtils.ParameterToMultiMap(Configuration, "", "limit", limit)); // query parameter
            }

            localVarOptions.Operation = "LeaderboardsApi.GetLeaderboardVersionScores";
            // authentication (OAuth2) required
            // oauth required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) &&
                !localVarOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                localVarOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (OAuth2) required
            // oauth required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) &&
                !localVarOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                localVarOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            return this.Client.Get<LeaderboardVersionScoresPage>("/v1/projects/{projectId}/leaderboards/{leaderboardId}/versions/{versionId}/scores", localVarOptions, this.Configuration, cancellationToken);
        }

        /// <summary>
        /// Retrieves a page of leaderboard scores for a specific tier and version.
        /// </summary>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        /// <param name="projectId">Unity project id</param>
        /// <param name="leaderboardId">Leaderboard id</param>
        /// <param name="versionId">Leaderboard version id</param>
        /// <param name="tierId">Tier id</param>
        /// <param name="includeMetadata">Flag indicating whether to return custom metadata information for each leaderboard entry (optional)</param>
        /// <param name="offset">Pagination parameter specifying the number of leaderboard entries to skip before the leaderboard entries start returning. Default value is 0. (optional, default to 0)</param>
        /// <param name="limit">Pagination parameter limiting the page size. Default value is 1000. Maximum value is 10000. (optional, default to 1000)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>LeaderboardVersionTierScoresPage</returns>
        public ApiOperation<LeaderboardVersionTierScoresPage> GetLeaderboardVersionScoresByTier(string projectId, string leaderboardId, string versionId, string tierId, bool? includeMetadata = default(bool?), int? offset = default(int?), int? limit = default(int?), System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'projectId' is set
            if (projectId == null)
            {
                ApiResponse<LeaderboardVersionTierScoresPage> msg = new ApiResponse<LeaderboardVersionTierScoresPage>();
                msg.StatusCode = -1;
                msg.ErrorText = "Missing required parameter 'projectId' when calling LeaderboardsApi.GetLeaderboardVersionScoresByTier";
                msg.ErrorType = ApiErrorType.InvalidParameters;
                return new ApiOperation<LeaderboardVersionTierScoresPage>(msg);
            }
            // verify the required parameter 'leaderboardId' is set
            if (leaderboardId == null)
            {
                ApiResponse<LeaderboardVersionTierScoresPage> msg = new ApiResponse<LeaderboardVersionTierScoresPage>();
                msg.StatusCode = -1;
                msg.ErrorText = "Missing required parameter 'leaderboardId' when calling LeaderboardsApi.GetLeaderboardVersionScoresByTier";
                msg.ErrorType = ApiErrorType.InvalidParameters;
                return new ApiOperation<LeaderboardVersionTierScoresPage>(msg);
            }
            // verify the required parameter 'versionId' is set
            if (versionId == null)
            {
                ApiResponse<LeaderboardVersionTierScoresPage> msg = new ApiResponse<LeaderboardVersionTierScoresPage>();
                msg.StatusCode = -1;
                msg.ErrorText = "Missing required parameter 'versionId' when calling LeaderboardsApi.GetLeaderboardVersionScoresByTier";
                msg.ErrorType = ApiErrorType.InvalidParameters;
                return new ApiOperation<LeaderboardVersionTierScoresPage>(msg);
            }
            // verify the required parameter 'tierId' is set
            if (tierId == null)
            {
                ApiResponse<LeaderboardVersionTierScoresPage> msg = new ApiResponse<LeaderboardVersionTierScoresPage>();
                msg.StatusCode = -1;
                msg.ErrorText = "Missing required parameter 'tierId' when calling LeaderboardsApi.GetLeaderboardVersionScoresByTier";
                msg.ErrorType = ApiErrorType.InvalidParameters;
                return new ApiOperation<LeaderboardVersionTierScoresPage>(msg);
            }

            var localVarOptions = new ApiRequestOptions();

            String[] _contentTypes = new String[] {
            };

            String[] _accepts = new String[] {
                "application/json",
                "application/problem+json"
            };
            
            var localVarContentType = ApiUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
            {
                localVarOptions.HeaderParameters.Add("Content-Type", localVarContentType);
            }

            var localVarAccept = ApiUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
            {
                localVarOptions.HeaderParameters.Add("Accept", localVarAccept);
            }

            localVarOptions.PathParameters.Add("projectId", ApiUtils.ParameterToString(Configuration, projectId)); // path parameter
            localVarOptions.PathParameters.Add("leaderboardId", ApiUtils.ParameterToString(Configuration, leaderboardId)); // path parameter
            localVarOptions.PathParameters.Add("versionId", ApiUtils.ParameterToString(Configuration, versionId)); // path parameter
            localVarOptions.PathParameters.Add("tierId", ApiUtils.ParameterToString(Configuration, tierId)); // path parameter
            if (includeMetadata != null) {
                localVarOptions.QueryParameters.Add(ApiUtils.ParameterToMultiMap(Configuration, "", "includeMetadata", includeMetadata)); // query parameter
            }
            if (offset != null) {
                localVarOptions.QueryParameters.Add(ApiUtils.ParameterToMultiMap(Configuration, "", "offset", offset)); // query parameter
            }
            if (limit != null) {
                localVarOptions.QueryParameters.Add(ApiUtils.ParameterToMultiMap(Configuration, "", "limit", limit)); // query parameter
            }

            localVarOptions.Operation = "LeaderboardsApi.GetLeaderboardVersionScoresByTier";
            // authentication (OAuth2) required
            // oauth required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) &&
                !localVarOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                localVarOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (OAuth2) required
            // oauth required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) &&
                !localVarOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                localVarOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            return this.Client.Get<LeaderboardVersionTierScoresPage>("/v1/projects/{projectId}/leaderboards/{leaderboardId}/versions/{versionId}/tiers/{tierId}/scores", localVarOptions, this.Configuration, cancellationToken);
        }

        /// <summary>
        /// Retrieves a player&#x27;s leaderboard score in a specific leaderboard version.
        /// </summary>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        /// <param name="projectId">Unity project id</param>
        /// <param name="leaderboardId">Leaderboard id</param>
        /// <param name="versionId">Leaderboard version id</param>
        /// <param name="playerId">Player id</param>
        /// <param name="includeMetadata">Flag indicating whether to return custom metadata information for each leaderboard entry (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>LeaderboardVersionEntry</returns>
        public ApiOperation<LeaderboardVersionEntry> GetLeaderboardVersionPlayerScore(string projectId, string leaderboardId, string versionId, string playerId, bool? includeMetadata = default(bool?), System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'projectId' is set
            if (projectId == null)
            {
                ApiResponse<LeaderboardVersionEntry> msg = new ApiResponse<LeaderboardVersionEntry>();
                msg.StatusCode = -1;
                msg.ErrorText = "Missing required parameter 'projectId' when calling LeaderboardsApi.GetLeaderboardVersionPlayerScore";
                msg.ErrorType = ApiErrorType.InvalidParameters;
                return new ApiOperation<LeaderboardVersionEntry>(msg);
            }
            // verify the required parameter 'leaderboardId' is set
            if (leaderboardId == null)
            {
                ApiResponse<LeaderboardVersionEntry> msg = new ApiResponse<LeaderboardVersionEntry>();
                msg.StatusCode = -1;
                msg.ErrorText = "Missing required parameter 'leaderboardId' when calling LeaderboardsApi.GetLeaderboardVersionPlayerScore";
                msg.ErrorType = ApiErrorType.InvalidParameters;
                return new ApiOperation<LeaderboardVersionEntry>(msg);
            }
            // verify the required parameter 'versionId' is set
            if (versionId == null)
            {
                ApiResponse<LeaderboardVersionEntry> msg = new ApiResponse<LeaderboardVersionEntry>();
                msg.StatusCode = -1;
                msg.ErrorText = "Missing required parameter 'versionId' when calling LeaderboardsApi.GetLeaderboardVersionPlayerScore";
                msg.ErrorType = ApiErrorType.InvalidParameters;
                return new ApiOperation<LeaderboardVersionEntry>(msg);
            }
            // verify the required parameter 'playerId' is set
            if (playerId == null)
            {
                ApiResponse<LeaderboardVersionEntry> msg = new ApiResponse<LeaderboardVersionEntry>();
                msg.StatusCode = -1;
                msg.ErrorText = "Missing required parameter 'playerId' when calling LeaderboardsApi.GetLeaderboardVersionPlayerScore";
                msg.ErrorType = ApiErrorType.InvalidParameters;
                return new ApiOperation<LeaderboardVersionEntry>(msg);
            }

            var localVarOptions = new ApiRequestOptions();

            String[] _contentTypes = new String[] {
            };

            String[] _accepts = new String[] {
                "application/json",
                "application/problem+json"
            };
            
            var localVarContentType = ApiUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
            {
                localVarOptions.HeaderParameters.Add("Content-Type", localVarContentType);
            }

            var localVarAccept = ApiUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
            {
                localVarOptions.HeaderParameters.Add("Accept", localVarAccept);
            }

            localVarOptions.PathParameters.Add("projectId", ApiUtils.ParameterToString(Configuration, projectId)); // path parameter
            localVarOptions.PathParameters.Add("leaderboardId", ApiUtils.ParameterToString(Configuration, leaderboardId)); // path parameter
            localVarOptions.PathParameters.Add("versionId", ApiUtils.ParameterToString(Configuration, versionId)); // path parameter
            localVarOptions.PathParameters.Add("playerId", ApiUtils.ParameterToString(Configuration, playerId)); // path parameter
            if (includeMetadata != null) {
                localVarOptions.QueryParameters.Add(ApiUtils.ParameterToMultiMap(Configuration, "", "includeMetadata", includeMetadata)); // query parameter
            }

            localVarOptions.Operation = "LeaderboardsApi.GetLeaderboardVersionPlayerScore";
            // authentication (OAuth2) required
            // oauth required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) &&
                !localVarOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                localVarOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (OAuth2) required
            // oauth required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) &&
                !localVarOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                localVarOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            return this.Client.Get<LeaderboardVersionEntry>("/v1/projects/{projectId}/leaderboards/{leaderboardId}/versions/{versionId}/scores/players/{playerId}", localVarOptions, this.Configuration, cancellationToken);
        }

    }
}
