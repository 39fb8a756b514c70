using System;
using System.Threading;

namespace Unity.Services.Apis.Economy
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public class EconomyConfigurationApi : IEconomyConfigurationApi, IApiAccessor
    {
        /// <summary>
        /// Gets the API client. This client handles the client-server communication.
        /// </summary>
        /// <value>An instance of the ApiClient</value>
        public IApiClient Client { get; }

        /// <summary>
        /// Gets the configuration object
        /// </summary>
        /// <value>An instance of the Configuration</value>
        public IApiConfiguration Configuration { get; }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="EconomyConfigurationApi"/> class
        /// using ApiClient
        /// </summary>
        /// <param name="apiClient"> an instance of ApiClient (not null)</param>
        public EconomyConfigurationApi(IApiClient apiClient)
        {
            if (apiClient == null) throw new ArgumentNullException("apiClient");
            
            Client = apiClient;
            Configuration = new ApiConfiguration{ BasePath = "https://economy.services.api.unity.com" };
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="EconomyConfigurationApi"/> class
        /// using ApiClient and IApiConfiguration
        /// </summary>
        /// <param name="apiClient"> an instance of ApiClient (not null)</param>
        /// <param name="apiConfiguration"> an instance of Configuration (not null)</param>
        public EconomyConfigurationApi(IApiClient apiClient, IApiConfiguration apiConfiguration)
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
        public string GetBasePath() => this.Configuration.BasePath;

        /// <summary>
        /// Operation GetPlayerConfiguration
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="playerId"></param>
        /// <param name="configAssignmentHash"> (optional)</param>
        /// <param name="unityInstallationId"> (optional)</param>
        /// <param name="analyticsUserId"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>ApiOperation of PlayerConfigurationResponse</returns>
        public ApiOperation<PlayerConfigurationResponse> GetPlayerConfiguration (string projectId, string playerId, string configAssignmentHash = null, string unityInstallationId = null, string analyticsUserId = null, CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'projectId' is set
            if (projectId == null)
            {
                return new ApiOperation<PlayerConfigurationResponse>(new ApiResponse<PlayerConfigurationResponse>
                {
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'projectId' when calling EconomyConfigurationApi.GetPlayerConfiguration",
                    ErrorType = ApiErrorType.InvalidParameters
                });
            }
            
            // verify the required parameter 'playerId' is set
            if (playerId == null)
            {
                return new ApiOperation<PlayerConfigurationResponse>(new ApiResponse<PlayerConfigurationResponse>
                {
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'playerId' when calling EconomyConfigurationApi.GetPlayerConfiguration",
                    ErrorType = ApiErrorType.InvalidParameters
                });
            }
            
            var localVarRequestOptions = new ApiRequestOptions();
            
            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                "application/json",
                "application/problem+json"
            };
            
            var contentType = ApiUtils.SelectHeaderContentType(_contentTypes);
            if (contentType != null)
            {
                localVarRequestOptions.HeaderParameters.Add("Content-Type", contentType);
            }

            var accept = ApiUtils.SelectHeaderAccept(_accepts);
            if (accept != null)
            {
                localVarRequestOptions.HeaderParameters.Add("Accept", accept);
            }

            // path parameters
            localVarRequestOptions.PathParameters.Add("projectId", ApiUtils.ParameterToString(Configuration, projectId)); // path parameter
            localVarRequestOptions.PathParameters.Add("playerId", ApiUtils.ParameterToString(Configuration, playerId)); // path parameter
            // query parameters
            if (configAssignmentHash != null)
            {
                localVarRequestOptions.QueryParameters.Add(ApiUtils.ParameterToMultiMap(Configuration, "", "configAssignmentHash", configAssignmentHash)); // query parameter
            }
            // header parameters
            if (unityInstallationId != null)
            {
                localVarRequestOptions.HeaderParameters.Add("unity-installation-id", ApiUtils.ParameterToString(Configuration, unityInstallationId)); // header parameter
            }            // header parameters
            if (analyticsUserId != null)
            {
                localVarRequestOptions.HeaderParameters.Add("analytics-user-id", ApiUtils.ParameterToString(Configuration, analyticsUserId)); // header parameter
            }
            // authentication (service_auth) required
            localVarRequestOptions.Operation = "EconomyConfigurationApi.GetPlayerConfiguration";

            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) &&
                !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }

            return Client.Get<PlayerConfigurationResponse>("/v2/projects/{projectId}/players/{playerId}/config/resources", localVarRequestOptions, Configuration, cancellationToken);
        }
        
    }
}
