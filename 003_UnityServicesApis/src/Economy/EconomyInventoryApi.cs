//------------------------------------------------------------------------------
// THIS FILE IS AUTO GENERATED. DO NOT EDIT.
//------------------------------------------------------------------------------
using System;
using System.Collections.Generic;
using System.Threading;

namespace Unity.Services.Apis.Economy
{
    /// <summary>
    /// EconomyInventoryApi service.
    /// </summary>
    public class EconomyInventoryApi : IEconomyInventoryApi, IApiAccessor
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
        /// Initializes a new instance of the <see cref="EconomyInventoryApi"/> class.
        /// </summary>
        /// <param name="apiClient">The IApiClient instance used to send requests.</param>
        /// <exception cref="ArgumentNullException">Thrown if parameter is null.</exception>
        public EconomyInventoryApi(IApiClient apiClient)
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
        /// Initializes a new instance of the <see cref="EconomyInventoryApi"/> class.
        /// </summary>
        /// <param name="apiClient">The IApiClient instance used to send requests.</param>
        /// <param name="apiConfiguration">The configuration for this service.</param>
        /// <exception cref="ArgumentNullException">Thrown if a parameter is null.</exception>
        public EconomyInventoryApi(IApiClient apiClient, IApiConfiguration apiConfiguration)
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
        /// Get player inventory
        /// <br/>
        /// Gets the player's inventory. You can filter results by using both the `playersInventoryItemId` and the `inventoryItemId` parameters.
        /// </summary>
        /// <param name="projectId">Cloud project id.</param>
        /// <param name="playerId">Unity player id.</param>
        /// <param name="configAssignmentHash">Assignment hash that corresponds to the current configuration for the player. (optional)</param>
        /// <param name="unityInstallationId">UnityInstallation Id, as set by the \&quot;unity-installation-id\&quot; header at login. (optional)</param>
        /// <param name="analyticsUserId">AnalyticsUserId, as set by the \&quot;analytics-user-id\&quot; header at login. (optional)</param>
        /// <param name="after">A token to indicate the starting point of what data to fetch. To get the first page of data, either omit this token or leave it empty. To get the next page of data, use the `offsetInfo.next` token from the previous response. (optional)</param>
        /// <param name="limit">A maximum number of results to return. (optional)</param>
        /// <param name="playersInventoryItemIds">A comma-separated list of `playersInventoryItemIds` to filter the results. For example, `playersInventoryItemIds=A,B,C`. (optional)</param>
        /// <param name="inventoryItemIds">A comma-separated list of `inventoryItemIds` to filter the results. For example, `inventoryItemIds=X,Y,Z`. (optional)</param>
        /// <param name="cancellationToken">Optional cancellation token.</param>
        /// <returns><see cref="PlayerInventoryResponse"/></returns>
        public ApiOperation<PlayerInventoryResponse> GetPlayerInventory(string projectId, string playerId, string configAssignmentHash = null, string unityInstallationId = null, string analyticsUserId = null, string after = null, int? limit = null, List<string> playersInventoryItemIds = null, List<string> inventoryItemIds = null, CancellationToken cancellationToken = default(CancellationToken))
        {

            // verify the required parameter 'projectId' is set
            if (projectId == null)
                return new ApiOperation<PlayerInventoryResponse>(new ApiResponse<PlayerInventoryResponse>(){
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'projectId' when calling EconomyInventoryApi.GetPlayerInventory",
                    ErrorType = ApiErrorType.InvalidParameters
                });
            // verify the required parameter 'playerId' is set
            if (playerId == null)
                return new ApiOperation<PlayerInventoryResponse>(new ApiResponse<PlayerInventoryResponse>(){
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'playerId' when calling EconomyInventoryApi.GetPlayerInventory",
                    ErrorType = ApiErrorType.InvalidParameters
                });

            var options = new ApiRequestOptions();


            string[] _contentTypes = new string[] {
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
            if (after != null)
            {
                options.QueryParameters.Add(ApiUtils.ParameterToMultiMap(Configuration, "", "after", after));
            }
            if (limit != null && limit.HasValue)
            {
                options.QueryParameters.Add(ApiUtils.ParameterToMultiMap(Configuration, "", "limit", limit));
            }
            if (playersInventoryItemIds != null)
            {
                options.QueryParameters.Add(ApiUtils.ParameterToMultiMap(Configuration, "multi", "playersInventoryItemIds", playersInventoryItemIds));
            }
            if (inventoryItemIds != null)
            {
                options.QueryParameters.Add(ApiUtils.ParameterToMultiMap(Configuration, "multi", "inventoryItemIds", inventoryItemIds));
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

            options.Operation = "EconomyInventoryApi.GetPlayerInventory";

            if (!String.IsNullOrEmpty(Configuration.AccessToken) && !options.HeaderParameters.ContainsKey("Authorization"))
            {
                options.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
            }

            // make the HTTP request

            return Client.Get<PlayerInventoryResponse>("/v2/projects/{projectId}/players/{playerId}/inventory", options, Configuration, cancellationToken);
        }

        /// <summary>
        /// <br/>
        /// Add inventory item
        /// <br/>
        /// Adds an inventory item to the player.
        /// </summary>
        /// <param name="projectId">Cloud project id.</param>
        /// <param name="playerId">Unity player id.</param>
        /// <param name="addInventoryRequest"></param>
        /// <param name="configAssignmentHash">Assignment hash that corresponds to the current configuration for the player. (optional)</param>
        /// <param name="unityInstallationId">UnityInstallation Id, as set by the \&quot;unity-installation-id\&quot; header at login. (optional)</param>
        /// <param name="analyticsUserId">AnalyticsUserId, as set by the \&quot;analytics-user-id\&quot; header at login. (optional)</param>
        /// <param name="cancellationToken">Optional cancellation token.</param>
        /// <returns><see cref="InventoryResponse"/></returns>
        public ApiOperation<InventoryResponse> AddInventoryItem(string projectId, string playerId, AddInventoryRequest addInventoryRequest, string configAssignmentHash = null, string unityInstallationId = null, string analyticsUserId = null, CancellationToken cancellationToken = default(CancellationToken))
        {

            // verify the required parameter 'projectId' is set
            if (projectId == null)
                return new ApiOperation<InventoryResponse>(new ApiResponse<InventoryResponse>(){
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'projectId' when calling EconomyInventoryApi.AddInventoryItem",
                    ErrorType = ApiErrorType.InvalidParameters
                });
            // verify the required parameter 'playerId' is set
            if (playerId == null)
                return new ApiOperation<InventoryResponse>(new ApiResponse<InventoryResponse>(){
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'playerId' when calling EconomyInventoryApi.AddInventoryItem",
                    ErrorType = ApiErrorType.InvalidParameters
                });
            // verify the required parameter 'addInventoryRequest' is set
            if (addInventoryRequest == null)
                return new ApiOperation<InventoryResponse>(new ApiResponse<InventoryResponse>(){
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'addInventoryRequest' when calling EconomyInventoryApi.AddInventoryItem",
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

            options.Data = addInventoryRequest;

            options.Operation = "EconomyInventoryApi.AddInventoryItem";

            if (!String.IsNullOrEmpty(Configuration.AccessToken) && !options.HeaderParameters.ContainsKey("Authorization"))
            {
                options.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
            }

            // make the HTTP request

            return Client.Post<InventoryResponse>("/v2/projects/{projectId}/players/{playerId}/inventory", options, Configuration, cancellationToken);
        }

        /// <summary>
        /// <br/>
        /// Update inventory item
        /// <br/>
        /// Updates an inventory item.
        /// </summary>
        /// <param name="projectId">Cloud project id.</param>
        /// <param name="playerId">Unity player id.</param>
        /// <param name="playersInventoryItemId">The specific identifier for a specific InventoryItem a user has.</param>
        /// <param name="inventoryRequestUpdate"></param>
        /// <param name="configAssignmentHash">Assignment hash that corresponds to the current configuration for the player. (optional)</param>
        /// <param name="unityInstallationId">UnityInstallation Id, as set by the \&quot;unity-installation-id\&quot; header at login. (optional)</param>
        /// <param name="analyticsUserId">AnalyticsUserId, as set by the \&quot;analytics-user-id\&quot; header at login. (optional)</param>
        /// <param name="cancellationToken">Optional cancellation token.</param>
        /// <returns><see cref="InventoryResponse"/></returns>
        public ApiOperation<InventoryResponse> UpdateInventoryItem(string projectId, string playerId, string playersInventoryItemId, InventoryRequestUpdate inventoryRequestUpdate, string configAssignmentHash = null, string unityInstallationId = null, string analyticsUserId = null, CancellationToken cancellationToken = default(CancellationToken))
        {

            // verify the required parameter 'projectId' is set
            if (projectId == null)
                return new ApiOperation<InventoryResponse>(new ApiResponse<InventoryResponse>(){
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'projectId' when calling EconomyInventoryApi.UpdateInventoryItem",
                    ErrorType = ApiErrorType.InvalidParameters
                });
            // verify the required parameter 'playerId' is set
            if (playerId == null)
                return new ApiOperation<InventoryResponse>(new ApiResponse<InventoryResponse>(){
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'playerId' when calling EconomyInventoryApi.UpdateInventoryItem",
                    ErrorType = ApiErrorType.InvalidParameters
                });
            // verify the required parameter 'playersInventoryItemId' is set
            if (playersInventoryItemId == null)
                return new ApiOperation<InventoryResponse>(new ApiResponse<InventoryResponse>(){
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'playersInventoryItemId' when calling EconomyInventoryApi.UpdateInventoryItem",
                    ErrorType = ApiErrorType.InvalidParameters
                });
            // verify the required parameter 'inventoryRequestUpdate' is set
            if (inventoryRequestUpdate == null)
                return new ApiOperation<InventoryResponse>(new ApiResponse<InventoryResponse>(){
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'inventoryRequestUpdate' when calling EconomyInventoryApi.UpdateInventoryItem",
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
            options.PathParameters.Add("playersInventoryItemId", ApiUtils.ParameterToString(Configuration, playersInventoryItemId));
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

            options.Data = inventoryRequestUpdate;

            options.Operation = "EconomyInventoryApi.UpdateInventoryItem";

            if (!String.IsNullOrEmpty(Configuration.AccessToken) && !options.HeaderParameters.ContainsKey("Authorization"))
            {
                options.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
            }

            // make the HTTP request

            return Client.Put<InventoryResponse>("/v2/projects/{projectId}/players/{playerId}/inventory/{playersInventoryItemId}", options, Configuration, cancellationToken);
        }

        /// <summary>
        /// <br/>
        /// Delete inventory item
        /// <br/>
        /// Deletes a player's inventory item.
        /// </summary>
        /// <param name="projectId">Cloud project id.</param>
        /// <param name="playerId">Unity player id.</param>
        /// <param name="playersInventoryItemId">The specific identifier for a specific InventoryItem a user has.</param>
        /// <param name="configAssignmentHash">Assignment hash that corresponds to the current configuration for the player. (optional)</param>
        /// <param name="unityInstallationId">UnityInstallation Id, as set by the \&quot;unity-installation-id\&quot; header at login. (optional)</param>
        /// <param name="analyticsUserId">AnalyticsUserId, as set by the \&quot;analytics-user-id\&quot; header at login. (optional)</param>
        /// <param name="writeLock">A random, unique identifier for the data lock. (optional)</param>
        /// <param name="inventoryDeleteRequest"> (optional)</param>
        /// <param name="cancellationToken">Optional cancellation token.</param>
        public ApiOperation DeleteInventoryItem(string projectId, string playerId, string playersInventoryItemId, string configAssignmentHash = null, string unityInstallationId = null, string analyticsUserId = null, string writeLock = null, InventoryDeleteRequest inventoryDeleteRequest = null, CancellationToken cancellationToken = default(CancellationToken))
        {

            // verify the required parameter 'projectId' is set
            if (projectId == null)
                return new ApiOperation(new ApiResponse(){
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'projectId' when calling EconomyInventoryApi.DeleteInventoryItem",
                    ErrorType = ApiErrorType.InvalidParameters
                });
            // verify the required parameter 'playerId' is set
            if (playerId == null)
                return new ApiOperation(new ApiResponse(){
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'playerId' when calling EconomyInventoryApi.DeleteInventoryItem",
                    ErrorType = ApiErrorType.InvalidParameters
                });
            // verify the required parameter 'playersInventoryItemId' is set
            if (playersInventoryItemId == null)
                return new ApiOperation(new ApiResponse(){
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'playersInventoryItemId' when calling EconomyInventoryApi.DeleteInventoryItem",
                    ErrorType = ApiErrorType.InvalidParameters
                });

            var options = new ApiRequestOptions();


            string[] _contentTypes = new string[] {
                "application/json"
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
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
            options.PathParameters.Add("playersInventoryItemId", ApiUtils.ParameterToString(Configuration, playersInventoryItemId));
            // Query parameters
            if (configAssignmentHash != null)
            {
                options.QueryParameters.Add(ApiUtils.ParameterToMultiMap(Configuration, "", "configAssignmentHash", configAssignmentHash));
            }
            if (writeLock != null)
            {
                options.QueryParameters.Add(ApiUtils.ParameterToMultiMap(Configuration, "", "writeLock", writeLock));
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

            options.Data = inventoryDeleteRequest;

            options.Operation = "EconomyInventoryApi.DeleteInventoryItem";

            if (!String.IsNullOrEmpty(Configuration.AccessToken) && !options.HeaderParameters.ContainsKey("Authorization"))
            {
                options.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
            }

            // make the HTTP request

            return Client.Delete("/v2/projects/{projectId}/players/{playerId}/inventory/{playersInventoryItemId}", options, Configuration, cancellationToken);
        }

    }
}
