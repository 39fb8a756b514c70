using System;
using System.Dynamic;
using System.Linq;
using System.Threading;
using Unity.Services.Apis.Multiplay;
namespace Unity.Services.Apis.Multiplay
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public class MultiplayAllocationsApi : IMultiplayAllocationsApi, IApiAccessor
    {
        /// <summary>
        /// Gets the API client.
        /// </summary>
        /// <value>The API client</value>
        public IApiClient Client { get; }
        /// <summary>
        /// Gets the configuration object
        /// </summary>
        /// <value>An instance of the Configuration</value>
        public IApiConfiguration Configuration { get; }
        /// <summary>
        /// Initializes a new instance of the <see cref="MultiplayAllocationsApi"/> class
        /// using the default base path
        /// </summary>
        /// <param name="apiClient">An instance of ApiClient</param>
        public MultiplayAllocationsApi(IApiClient apiClient)
        {
            if (apiClient == null) throw new ArgumentNullException("apiClient");
            this.Client = apiClient;
            this.Configuration = new ApiConfiguration { BasePath = "https://multiplay.services.api.unity.com" };
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="MultiplayAllocationsApi"/> class
        /// using Configuration object
        /// </summary>
        /// <param name="apiClient">An instance of ApiClient</param>
        /// <param name="apiConfiguration">An instance of the Configuration</param>
        public MultiplayAllocationsApi(IApiClient apiClient, IApiConfiguration apiConfiguration)
        {
            if (apiClient == null) throw new ArgumentNullException("apiClient");
            if (apiConfiguration == null) throw new ArgumentNullException("apiConfiguration");
            this.Client = apiClient;
            this.Configuration = apiConfiguration;
        }
        /// <summary>
        /// Gets the base path of the API client.
        /// </summary>
        /// <value>The base path</value>
        public String GetBasePath()
        {
            return this.Configuration.BasePath;
        }
        /// <summary>
        /// Get allocations Lists the allocations for the specified fleet. Allocations will be continuously deleted to prevent the listings from becoming too bloated.&lt;br /&gt;&lt;br /&gt; **Rate limit**: 1 request per second.
        /// </summary>
        /// <exception cref="Unity.Services.Apis.Multiplay.IApiException">Thrown when fails to make API call</exception>
        /// <param name="projectId"> The ID of the project </param>
        /// <param name="environmentId"> The ID of the environment </param>
        /// <param name="fleetId"> The ID of the fleet </param>
        /// <param name="age">Age of allocations to show, limit to only show allocations since age in ms (optional)</param>
        /// <param name="limit">Maximum amount of results to return (default: 1000) (optional)</param>
        /// <param name="offset">Amount of results to offset by (optional)</param>
        /// <param name="ids">Comma separated string of allocation ids to retrieve (optional)</param>
        public ApiOperation<MultiplayAllocationsListAllocationsResponse> ListAllocations(string projectId, string environmentId, string fleetId, string age = null, int? limit = default(int?), int? offset = default(int?), string ids = null, CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'projectId' is set
            if (projectId == null)
            {
                return new ApiOperation<MultiplayAllocationsListAllocationsResponse>(new ApiResponse<MultiplayAllocationsListAllocationsResponse>
                {
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'projectId' when calling MultiplayAllocationsApi.ListAllocations",
                    ErrorType = ApiErrorType.InvalidParameters
                });
            }
            // verify the required parameter 'environmentId' is set
            if (environmentId == null)
            {
                return new ApiOperation<MultiplayAllocationsListAllocationsResponse>(new ApiResponse<MultiplayAllocationsListAllocationsResponse>
                {
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'environmentId' when calling MultiplayAllocationsApi.ListAllocations",
                    ErrorType = ApiErrorType.InvalidParameters
                });
            }
            // verify the required parameter 'fleetId' is set
            if (fleetId == null)
            {
                return new ApiOperation<MultiplayAllocationsListAllocationsResponse>(new ApiResponse<MultiplayAllocationsListAllocationsResponse>
                {
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'fleetId' when calling MultiplayAllocationsApi.ListAllocations",
                    ErrorType = ApiErrorType.InvalidParameters
                });
            }
            var request = new ApiRequestOptions();
            var consumeContentTypes = new String[] { };
            var produceContentTypes = new String[] { "application/json", "application/problem+json" };
            var contentType = ApiUtils.SelectHeaderContentType(consumeContentTypes);
            if (contentType != null)
                request.HeaderParameters.Add("Content-Type", contentType);
            var accept = ApiUtils.SelectHeaderAccept(produceContentTypes);
            if (accept != null)
                request.HeaderParameters.Add("Accept", accept);
            request.PathParameters.Add("projectId", ApiUtils.ParameterToString(Configuration, projectId));
            request.PathParameters.Add("environmentId", ApiUtils.ParameterToString(Configuration, environmentId));
            request.PathParameters.Add("fleetId", ApiUtils.ParameterToString(Configuration, fleetId));
            if (age != null) request.QueryParameters.Add(ApiUtils.ParameterToMultiMap(Configuration, "", "age", age));
            if (limit != null) request.QueryParameters.Add(ApiUtils.ParameterToMultiMap(Configuration, "", "limit", limit));
            if (offset != null) request.QueryParameters.Add(ApiUtils.ParameterToMultiMap(Configuration, "", "offset", offset));
            if (ids != null) request.QueryParameters.Add(ApiUtils.ParameterToMultiMap(Configuration, "", "ids", ids));
            request.Operation = "MultiplayAllocationsApi.ListAllocations";
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
                if (!request.HeaderParameters.ContainsKey("Authorization"))
                    request.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            return Client.Get<MultiplayAllocationsListAllocationsResponse>("/v1/allocations/projects/{projectId}/environments/{environmentId}/fleets/{fleetId}/allocations", request, this.Configuration, cancellationToken);
        }
        /// <summary>
        /// Allocate a game server in a fleet Allocate a game server from a specific fleet. Only one allocation per game server is allowed. Re-allocation of active game servers is disabled.&lt;br /&gt;&lt;br /&gt; **Rate limit**:
        /// </summary>
        /// <exception cref="Unity.Services.Apis.Multiplay.IApiException">Thrown when fails to make API call</exception>
        /// <param name="projectId"> The ID of the project </param>
        /// <param name="environmentId"> The ID of the environment </param>
        /// <param name="fleetId"> The ID of the fleet </param>
        /// <param name="multiplayAllocationsAllocateRequest">AllocationRequest request (optional)</param>
        public ApiOperation<MultiplayAllocationsAllocateResponse> ProcessAllocation(string projectId, string environmentId, string fleetId, MultiplayAllocationsAllocateRequest multiplayAllocationsAllocateRequest = null, CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'projectId' is set
            if (projectId == null)
            {
                return new ApiOperation<MultiplayAllocationsAllocateResponse>(new ApiResponse<MultiplayAllocationsAllocateResponse>
                {
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'projectId' when calling MultiplayAllocationsApi.ProcessAllocation",
                    ErrorType = ApiErrorType.InvalidParameters
                });
            }
            // verify the required parameter 'environmentId' is set
            if (environmentId == null)
            {
                return new ApiOperation<MultiplayAllocationsAllocateResponse>(new ApiResponse<MultiplayAllocationsAllocateResponse>
                {
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'environmentId' when calling MultiplayAllocationsApi.ProcessAllocation",
                    ErrorType = ApiErrorType.InvalidParameters
                });
            }
            // verify the required parameter 'fleetId' is set
            if (fleetId == null)
            {
                return new ApiOperation<MultiplayAllocationsAllocateResponse>(new ApiResponse<MultiplayAllocationsAllocateResponse>
                {
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'fleetId' when calling MultiplayAllocationsApi.ProcessAllocation",
                    ErrorType = ApiErrorType.InvalidParameters
                });
            }
            var request = new ApiRequestOptions();
            var consumeContentTypes = new String[] { "application/json" };
            var produceContentTypes = new String[] { "application/json", "application/problem+json" };
            var contentType = ApiUtils.SelectHeaderContentType(consumeContentTypes);
            if (contentType != null)
                request.HeaderParameters.Add("Content-Type", contentType);
            var accept = ApiUtils.SelectHeaderAccept(produceContentTypes);
            if (accept != null)
                request.HeaderParameters.Add("Accept", accept);
            request.PathParameters.Add("projectId", ApiUtils.ParameterToString(Configuration, projectId)); // path parameter
            request.PathParameters.Add("environmentId", ApiUtils.ParameterToString(Configuration, environmentId)); // path parameter
            request.PathParameters.Add("fleetId", ApiUtils.ParameterToString(Configuration, fleetId)); // path parameter
            request.Data = multiplayAllocationsAllocateRequest;
            request.Operation = "MultiplayAllocationsApi.ProcessAllocation";
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
                if (!request.HeaderParameters.ContainsKey("Authorization"))
                    request.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            return Client.Post<MultiplayAllocationsAllocateResponse>("/v1/allocations/projects/{projectId}/environments/{environmentId}/fleets/{fleetId}/allocations", request, this.Configuration, cancellationToken);
        }
        /// <summary>
        /// Get allocation. Get the specified allocation object by its allocation id.&lt;br /&gt;&lt;br /&gt; **Rate limit**: 1 request per second.
        /// </summary>
        /// <exception cref="Unity.Services.Apis.Multiplay.IApiException">Thrown when fails to make API call</exception>
        /// <param name="projectId"> The ID of the project </param>
        /// <param name="environmentId"> The ID of the environment </param>
        /// <param name="fleetId"> The ID of the fleet </param>
        /// <param name="allocationId"> The ID of the allocation </param>
        public ApiOperation<MultiplayAllocationsAllocation> GetAllocation(string projectId, string environmentId, string fleetId, string allocationId, CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'projectId' is set
            if (projectId == null)
            {
                return new ApiOperation<MultiplayAllocationsAllocation>(new ApiResponse<MultiplayAllocationsAllocation>
                {
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'projectId' when calling MultiplayAllocationsApi.GetAllocation",
                    ErrorType = ApiErrorType.InvalidParameters
                });
            }
            // verify the required parameter 'environmentId' is set
            if (environmentId == null)
            {
                return new ApiOperation<MultiplayAllocationsAllocation>(new ApiResponse<MultiplayAllocationsAllocation>
                {
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'environmentId' when calling MultiplayAllocationsApi.GetAllocation",
                    ErrorType = ApiErrorType.InvalidParameters
                });
            }
            // verify the required parameter 'fleetId' is set
            if (fleetId == null)
            {
                return new ApiOperation<MultiplayAllocationsAllocation>(new ApiResponse<MultiplayAllocationsAllocation>
                {
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'fleetId' when calling MultiplayAllocationsApi.GetAllocation",
                    ErrorType = ApiErrorType.InvalidParameters
                });
            }
            // verify the required parameter 'allocationId' is set
            if (allocationId == null)
            {
                return new ApiOperation<MultiplayAllocationsAllocation>(new ApiResponse<MultiplayAllocationsAllocation>
                {
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'allocationId' when calling MultiplayAllocationsApi.GetAllocation",
                    ErrorType = ApiErrorType.InvalidParameters
                });
            }
            var request = new ApiRequestOptions();
            var consumeContentTypes = new String[] { };
            var produceContentTypes = new String[] { "application/json", "application/problem+json" };
            var contentType = ApiUtils.SelectHeaderContentType(consumeContentTypes);
            if (contentType != null)
                request.HeaderParameters.Add("Content-Type", contentType);
            var accept = ApiUtils.SelectHeaderAccept(produceContentTypes);
            if (accept != null)
                request.HeaderParameters.Add("Accept", accept);
            request.PathParameters.Add("projectId", ApiUtils.ParameterToString(Configuration, projectId));
            request.PathParameters.Add("environmentId", ApiUtils.ParameterToString(Configuration, environmentId));
            request.PathParameters.Add("fleetId", ApiUtils.ParameterToString(Configuration, fleetId));
            request.PathParameters.Add("allocationId", ApiUtils.ParameterToString(Configuration, allocationId));
            request.Operation = "MultiplayAllocationsApi.GetAllocation";
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
                if (!request.HeaderParameters.ContainsKey("Authorization"))
                    request.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            return Client.Get<MultiplayAllocationsAllocation>("/v1/allocations/projects/{projectId}/environments/{environmentId}/fleets/{fleetId}/allocations/{allocationId}", request, this.Configuration, cancellationToken);
        }
        /// <summary>
        /// Deallocate a game server Unassigns the game server from the allocation, ensuring that game server can no longer be assigned to this allocation.&lt;br /&gt;&lt;br /&gt; **Rate limit**:
        /// </summary>
        /// <exception cref="Unity.Services.Apis.Multiplay.IApiException">Thrown when fails to make API call</exception>
        /// <param name="projectId"> The ID of the project </param>
        /// <param name="environmentId"> The ID of the environment </param>
        /// <param name="fleetId"> The ID of the fleet </param>
        /// <param name="allocationId"> The ID of the allocation </param>
        public ApiOperation ProcessDeallocation(string projectId, string environmentId, string fleetId, string allocationId, CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'projectId' is set
            if (projectId == null)
            {
                return new ApiOperation(new ApiResponse
                {
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'projectId' when calling MultiplayAllocationsApi.ProcessDeallocation",
                    ErrorType = ApiErrorType.InvalidParameters
                });
            }
            // verify the required parameter 'environmentId' is set
            if (environmentId == null)
            {
                return new ApiOperation(new ApiResponse
                {
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'environmentId' when calling MultiplayAllocationsApi.ProcessDeallocation",
                    ErrorType = ApiErrorType.InvalidParameters
                });
            }
            // verify the required parameter 'fleetId' is set
            if (fleetId == null)
            {
                return new ApiOperation(new ApiResponse
                {
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'fleetId' when calling MultiplayAllocationsApi.ProcessDeallocation",
                    ErrorType = ApiErrorType.InvalidParameters
                });
            }
            // verify the required parameter 'allocationId' is set
            if (allocationId == null)
            {
                return new ApiOperation(new ApiResponse
                {
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'allocationId' when calling MultiplayAllocationsApi.ProcessDeallocation",
                    ErrorType = ApiErrorType.InvalidParameters
                });
            }
            var request = new ApiRequestOptions();
            var consumeContentTypes = new String[] { };
            var produceContentTypes = new String[] { "application/problem+json" };
            var contentType = ApiUtils.SelectHeaderContentType(consumeContentTypes);
            if (contentType != null)
                request.HeaderParameters.Add("Content-Type", contentType);
            var accept = ApiUtils.SelectHeaderAccept(produceContentTypes);
            if (accept != null)
                request.HeaderParameters.Add("Accept", accept);
            request.PathParameters.Add("projectId", ApiUtils.ParameterToString(Configuration, projectId));
            request.PathParameters.Add("environmentId", ApiUtils.ParameterToString(Configuration, environmentId));
            request.PathParameters.Add("fleetId", ApiUtils.ParameterToString(Configuration, fleetId));
            request.PathParameters.Add("allocationId", ApiUtils.ParameterToString(Configuration, allocationId));
            request.Operation = "MultiplayAllocationsApi.ProcessDeallocation";
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
                if (!request.HeaderParameters.ContainsKey("Authorization"))
                    request.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            return Client.Delete("/v1/allocations/projects/{projectId}/environments/{environmentId}/fleets/{fleetId}/allocations/{allocationId}", request, this.Configuration, cancellationToken);
        }
    }
}
