//------------------------------------------------------------------------------
// THIS FILE IS AUTO GENERATED. DO NOT EDIT.
//------------------------------------------------------------------------------
using System;
using System.Threading;

namespace Unity.Services.Apis.Economy
{
    /// <summary>
    /// EconomyPurchasesApi service.
    /// </summary>
    public class EconomyPurchasesApi : IEconomyPurchasesApi, IApiAccessor
    {
        /// <summary>
        /// The IApiClient instance used to send requests.
        /// </summary>
        public IApiClient Client { get; }

        /// <summary>
        /// Configuration for this service.
        /// </summary>
        public IApiConfiguration Configuration { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="EconomyPurchasesApi"/> class.
        /// </summary>
        /// <param name="apiClient">The IApiClient instance used to send requests.</param>
        /// <exception cref="ArgumentNullException">Thrown if parameter is null.</exception>
        public EconomyPurchasesApi(IApiClient apiClient)
        {
            if (apiClient == null)
                throw new ArgumentNullException("apiClient");

            Client = apiClient;
            Configuration = new ApiConfiguration
            {
                BasePath = "https://economy.services.api.unity.com"
            };
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EconomyPurchasesApi"/> class.
        /// </summary>
        /// <param name="apiClient">The IApiClient instance used to send requests.</param>
        /// <param name="apiConfiguration">The configuration for this service.</param>
        /// <exception cref="ArgumentNullException">Thrown if a parameter is null.</exception>
        public EconomyPurchasesApi(IApiClient apiClient, IApiConfiguration apiConfiguration)
        {
            if (apiClient == null)
                throw new ArgumentNullException("apiClient");
            if (apiConfiguration == null)
                throw new ArgumentNullException("apiConfiguration");

            Client = apiClient;
            Configuration = apiConfiguration;
        }

        /// <summary>
        /// Gets the base path.
        /// </summary>
        /// <returns>The base path.</returns>
        public string GetBasePath()
        {
            return Configuration.BasePath;
        }

        /// <summary>
        /// <br/>
        /// Make a player virtual currency purchase
        /// <br/>
        /// Makes a player virtual purchase where a user purchases a purchase defined in configs with given amount.
        /// </summary>
        /// <param name="projectId">Cloud project id.</param>
        /// <param name="playerId">Unity player id.</param>
        /// <param name="playerPurchaseVirtualRequest"></param>
        /// <param name="configAssignmentHash">Assignment hash that corresponds to the current configuration for the player. (optional)</param>
        /// <param name="unityInstallationId">UnityInstallation Id, as set by the \&quot;unity-installation-id\&quot; header at login. (optional)</param>
        /// <param name="analyticsUserId">AnalyticsUserId, as set by the \&quot;analytics-user-id\&quot; header at login. (optional)</param>
        /// <param name="cancellationToken">Optional cancellation token.</param>
        /// <returns><see cref="PlayerPurchaseVirtualResponse"/></returns>
        public ApiOperation<PlayerPurchaseVirtualResponse> MakeVirtualPurchase(string projectId, string playerId, PlayerPurchaseVirtualRequest playerPurchaseVirtualRequest, string configAssignmentHash = null, string unityInstallationId = null, string analyticsUserId = null, CancellationToken cancellationToken = default(CancellationToken))
        {

            // verify the required parameter 'projectId' is set
            if (projectId == null)
                return new ApiOperation<PlayerPurchaseVirtualResponse>(new ApiResponse<PlayerPurchaseVirtualResponse>(){
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'projectId' when calling EconomyPurchasesApi.MakeVirtualPurchase",
                    ErrorType = ApiErrorType.InvalidParameters
                });
            // verify the required parameter 'playerId' is set
            if (playerId == null)
                return new ApiOperation<PlayerPurchaseVirtualResponse>(new ApiResponse<PlayerPurchaseVirtualResponse>(){
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'playerId' when calling EconomyPurchasesApi.MakeVirtualPurchase",
                    ErrorType = ApiErrorType.InvalidParameters
                });
            // verify the required parameter 'playerPurchaseVirtualRequest' is set
            if (playerPurchaseVirtualRequest == null)
                return new ApiOperation<PlayerPurchaseVirtualResponse>(new ApiResponse<PlayerPurchaseVirtualResponse>(){
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'playerPurchaseVirtualRequest' when calling EconomyPurchasesApi.MakeVirtualPurchase",
                    ErrorType = ApiErrorType.InvalidParameters
                });

            var options = new ApiRequestOptions();


            string[] _contentTypes = new string[] {
                "application/json"
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json",
                "application/problem+json"
            };

            string _contentType = ApiUtils.SelectHeaderContentType(_contentTypes);
            if (_contentType != null)
            {
                options.HeaderParameters.Add("Content-Type", _contentType);
            }

            string _accept = ApiUtils.SelectHeaderAccept(_accepts);
            if (_accept != null) 
            {
                options.HeaderParameters.Add("Accept", _accept);
            }

            // Path parameters
            options.PathParameters.Add("projectId", ApiUtils.ParameterToString(Configuration, projectId));
            options.PathParameters.Add("playerId", ApiUtils.ParameterToString(Configuration, playerId));
            // Query parameters
            if (configAssignmentHash != null)
            {
                options.QueryParameters.Add(ApiUtils.ParameterToMultiMap(Configuration, "", "configAssignmentHash", configAssignmentHash));
            }
            // Header parameters
            if (unityInstallationId != null)
            {
                options.HeaderParameters.Add("unity-installation-id", ApiUtils.ParameterToString(Configuration, unityInstallationId));
            }
            if (analyticsUserId != null)
            {
                options.HeaderParameters.Add("analytics-user-id", ApiUtils.ParameterToString(Configuration, analyticsUserId));
            }

            options.Data = playerPurchaseVirtualRequest;

            options.Operation = "EconomyPurchasesApi.MakeVirtualPurchase";

            if (!String.IsNullOrEmpty(Configuration.AccessToken) && !options.HeaderParameters.ContainsKey("Authorization"))
            {
                options.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
            }

            // make the HTTP request

            return Client.Post<PlayerPurchaseVirtualResponse>("/v2/projects/{projectId}/players/{playerId}/purchases/virtual", options, Configuration, cancellationToken);
        }

        /// <summary>
        /// <br/>
        /// Redeem an Apple App Store purchase
        /// <br/>
        /// Redeems an Apple App Store payment id for a user.
        /// </summary>
        /// <param name="projectId">Cloud project id.</param>
        /// <param name="playerId">Unity player id.</param>
        /// <param name="playerPurchaseAppleappstoreRequest"></param>
        /// <param name="configAssignmentHash">Assignment hash that corresponds to the current configuration for the player. (optional)</param>
        /// <param name="unityInstallationId">UnityInstallation Id, as set by the \&quot;unity-installation-id\&quot; header at login. (optional)</param>
        /// <param name="analyticsUserId">AnalyticsUserId, as set by the \&quot;analytics-user-id\&quot; header at login. (optional)</param>
        /// <param name="cancellationToken">Optional cancellation token.</param>
        /// <returns><see cref="PlayerPurchaseAppleappstoreResponse"/></returns>
        public ApiOperation<PlayerPurchaseAppleappstoreResponse> RedeemAppleAppStorePurchase(string projectId, string playerId, PlayerPurchaseAppleappstoreRequest playerPurchaseAppleappstoreRequest, string configAssignmentHash = null, string unityInstallationId = null, string analyticsUserId = null, CancellationToken cancellationToken = default(CancellationToken))
        {

            // verify the required parameter 'projectId' is set
            if (projectId == null)
                return new ApiOperation<PlayerPurchaseAppleappstoreResponse>(new ApiResponse<PlayerPurchaseAppleappstoreResponse>(){
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'projectId' when calling EconomyPurchasesApi.RedeemAppleAppStorePurchase",
                    ErrorType = ApiErrorType.InvalidParameters
                });
            // verify the required parameter 'playerId' is set
            if (playerId == null)
                return new ApiOperation<PlayerPurchaseAppleappstoreResponse>(new ApiResponse<PlayerPurchaseAppleappstoreResponse>(){
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'playerId' when calling EconomyPurchasesApi.RedeemAppleAppStorePurchase",
                    ErrorType = ApiErrorType.InvalidParameters
                });
            // verify the required parameter 'playerPurchaseAppleappstoreRequest' is set
            if (playerPurchaseAppleappstoreRequest == null)
                return new ApiOperation<PlayerPurchaseAppleappstoreResponse>(new ApiResponse<PlayerPurchaseAppleappstoreResponse>(){
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'playerPurchaseAppleappstoreRequest' when calling EconomyPurchasesApi.RedeemAppleAppStorePurchase",
                    ErrorType = ApiErrorType.InvalidParameters
                });

            var options = new ApiRequestOptions();


            string[] _contentTypes = new string[] {
                "application/json"
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json",
                "application/problem+json"
            };

            string _contentType = ApiUtils.SelectHeaderContentType(_contentTypes);
            if (_contentType != null)
            {
                options.HeaderParameters.Add("Content-Type", _contentType);
            }

            string _accept = ApiUtils.SelectHeaderAccept(_accepts);
            if (_accept != null) 
            {
                options.HeaderParameters.Add("Accept", _accept);
            }

            // Path parameters
            options.PathParameters.Add("projectId", ApiUtils.ParameterToString(Configuration, projectId));
            options.PathParameters.Add("playerId", ApiUtils.ParameterToString(Configuration, playerId));
            // Query parameters
            if (configAssignmentHash != null)
            {
                options.QueryParameters.Add(ApiUtils.ParameterToMultiMap(Configuration, "", "configAssignmentHash", configAssignmentHash));
            }
            // Header parameters
            if (unityInstallationId != null)
            {
                options.HeaderParameters.Add("unity-installation-id", ApiUtils.ParameterToString(Configuration, unityInstallationId));
            }
            if (analyticsUserId != null)
            {
                options.HeaderParameters.Add("analytics-user-id", ApiUtils.ParameterToString(Configuration, analyticsUserId));
            }

            options.Data = playerPurchaseAppleappstoreRequest;

            options.Operation = "EconomyPurchasesApi.RedeemAppleAppStorePurchase";

            if (!String.IsNullOrEmpty(Configuration.AccessToken) && !options.HeaderParameters.ContainsKey("Authorization"))
            {
                options.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
            }

            // make the HTTP request

            return Client.Post<PlayerPurchaseAppleappstoreResponse>("/v2/projects/{projectId}/players/{playerId}/purchases/appleappstore", options, Configuration, cancellationToken);
        }

        /// <summary>
        /// <br/>
        /// Redeem a Google Play purchase
        /// <br/>
        /// Redeems an Google Play purchase for a user.
        /// </summary>
        /// <param name="projectId">Cloud project id.</param>
        /// <param name="playerId">Unity player id.</param>
        /// <param name="playerPurchaseGoogleplaystoreRequest"></param>
        /// <param name="configAssignmentHash">Assignment hash that corresponds to the current configuration for the player. (optional)</param>
        /// <param name="unityInstallationId">UnityInstallation Id, as set by the \&quot;unity-installation-id\&quot; header at login. (optional)</param>
        /// <param name="analyticsUserId">AnalyticsUserId, as set by the \&quot;analytics-user-id\&quot; header at login. (optional)</param>
        /// <param name="cancellationToken">Optional cancellation token.</param>
        /// <returns><see cref="PlayerPurchaseGoogleplaystoreResponse"/></returns>
        public ApiOperation<PlayerPurchaseGoogleplaystoreResponse> RedeemGooglePlayPurchase(string projectId, string playerId, PlayerPurchaseGoogleplaystoreRequest playerPurchaseGoogleplaystoreRequest, string configAssignmentHash = null, string unityInstallationId = null, string analyticsUserId = null, CancellationToken cancellationToken = default(CancellationToken))
        {

            // verify the required parameter 'projectId' is set
            if (projectId == null)
                return new ApiOperation<PlayerPurchaseGoogleplaystoreResponse>(new ApiResponse<PlayerPurchaseGoogleplaystoreResponse>(){
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'projectId' when calling EconomyPurchasesApi.RedeemGooglePlayPurchase",
                    ErrorType = ApiErrorType.InvalidParameters
                });
            // verify the required parameter 'playerId' is set
            if (playerId == null)
                return new ApiOperation<PlayerPurchaseGoogleplaystoreResponse>(new ApiResponse<PlayerPurchaseGoogleplaystoreResponse>(){
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'playerId' when calling EconomyPurchasesApi.RedeemGooglePlayPurchase",
                    ErrorType = ApiErrorType.InvalidParameters
                });
            // verify the required parameter 'playerPurchaseGoogleplaystoreRequest' is set
            if (playerPurchaseGoogleplaystoreRequest == null)
                return new ApiOperation<PlayerPurchaseGoogleplaystoreResponse>(new ApiResponse<PlayerPurchaseGoogleplaystoreResponse>(){
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'playerPurchaseGoogleplaystoreRequest' when calling EconomyPurchasesApi.RedeemGooglePlayPurchase",
                    ErrorType = ApiErrorType.InvalidParameters
                });

            var options = new ApiRequestOptions();


            string[] _contentTypes = new string[] {
                "application/json"
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json",
                "application/problem+json"
            };

            string _contentType = ApiUtils.SelectHeaderContentType(_contentTypes);
            if (_contentType != null)
            {
                options.HeaderParameters.Add("Content-Type", _contentType);
            }

            string _accept = ApiUtils.SelectHeaderAccept(_accepts);
            if (_accept != null) 
            {
                options.HeaderParameters.Add("Accept", _accept);
            }

            // Path parameters
            options.PathParameters.Add("projectId", ApiUtils.ParameterToString(Configuration, projectId));
            options.PathParameters.Add("playerId", ApiUtils.ParameterToString(Configuration, playerId));
            // Query parameters
            if (configAssignmentHash != null)
            {
                options.QueryParameters.Add(ApiUtils.ParameterToMultiMap(Configuration, "", "configAssignmentHash", configAssignmentHash));
            }
            // Header parameters
            if (unityInstallationId != null)
            {
                options.HeaderParameters.Add("unity-installation-id", ApiUtils.ParameterToString(Configuration, unityInstallationId));
            }
            if (analyticsUserId != null)
            {
                options.HeaderParameters.Add("analytics-user-id", ApiUtils.ParameterToString(Configuration, analyticsUserId));
            }

            options.Data = playerPurchaseGoogleplaystoreRequest;

            options.Operation = "EconomyPurchasesApi.RedeemGooglePlayPurchase";

            if (!String.IsNullOrEmpty(Configuration.AccessToken) && !options.HeaderParameters.ContainsKey("Authorization"))
            {
                options.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
            }

            // make the HTTP request

            return Client.Post<PlayerPurchaseGoogleplaystoreResponse>("/v2/projects/{projectId}/players/{playerId}/purchases/googleplaystore", options, Configuration, cancellationToken);
        }

    }
}
