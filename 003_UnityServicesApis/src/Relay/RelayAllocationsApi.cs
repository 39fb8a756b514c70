using System;
using System.Reflection;
using System.Threading;
using Newtonsoft.Json;

namespace Unity.Services.Apis.Relay {
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public partial class RelayAllocationsApi : IRelayAllocationsApi, IApiAccessor
    {
        /// <summary>
        /// Gets the client for accessing the API.
        /// </summary>
        public IApiClient Client { get; }
        
        /// <summary>
        /// Gets the configuration for the Api
        /// </summary>
        public IApiConfiguration Configuration { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="RelayAllocationsApi"/> class
        /// using default configuration.
        /// </summary>
        /// <param name="apiClient">An instance of ApiClient.</param>
        public RelayAllocationsApi(IApiClient apiClient)
        {
            // A null client throws at construction. A null payload passed to a call instead
            // returns a failed operation.
            if (apiClient == null) throw new ArgumentNullException("apiClient");
            Client = apiClient;
            // Only BasePath is given in this configuration. Use the other constructor to supply
            // one with further settings.
            Configuration = new ApiConfiguration { BasePath = "https://relay-allocations.services.api.unity.com" };
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RelayAllocationsApi"/> class
        /// using Configuration object
        /// </summary>
        /// <param name="apiClient">An instance of ApiClient.</param>
        /// <param name="apiConfiguration"></param>
        /// <returns></returns>
        public RelayAllocationsApi(IApiClient apiClient, IApiConfiguration apiConfiguration)
        {
            if (apiClient == null) throw new ArgumentNullException("apiClient");
            if (apiConfiguration == null) throw new ArgumentNullException("apiConfiguration");
            Client = apiClient;
            // The configuration is kept by reference, and its AccessToken is read on every call.
            // If that object's token changes, the next request picks it up.
            Configuration = apiConfiguration;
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
        /// Create allocation 
        /// </summary>
        /// <param name="allocationRequest">expected payload</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>ApiOperation&lt;AllocateResponseBody&gt;</returns>
        public ApiOperation<AllocateResponseBody> CreateAllocation(AllocationRequest allocationRequest, CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'allocationRequest' is set
            if (allocationRequest == null)
                return new ApiOperation<AllocateResponseBody>(new ApiResponse<AllocateResponseBody>() { StatusCode = -1, ErrorText = "Missing required parameter 'allocationRequest' when calling RelayAllocationsApi.CreateAllocation", ErrorType = ApiErrorType.InvalidParameters });

            // A null payload never reaches this point. It yields an operation already failed with
            // StatusCode -1 and ErrorType InvalidParameters, and nothing is sent.
            ApiRequestOptions requestOptions = new ApiRequestOptions();

            string[] _contentTypes = new string[] { "application/json" };

            // application/problem+json is listed so that error bodies in that form are accepted
            // alongside normal JSON.
            string[] _accepts = new string[] { "application/json", "application/problem+json" };

            var localVarContentType = ApiUtils.SelectHeaderContentType(_contentTypes);
            // A header is added only when the selector returns a value. A null result leaves the
            // header out.
            if (localVarContentType != null)
                requestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = ApiUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                requestOptions.HeaderParameters.Add("Accept", localVarAccept);

            requestOptions.Data = allocationRequest;

            requestOptions.Operation = "RelayAllocationsApi.CreateAllocation";
            // make the HTTP request
            if (!string.IsNullOrEmpty(this.Configuration.AccessToken) && !requestOptions.HeaderParameters.ContainsKey("Authorization")) {
                // The header is added only for a non-empty token and only if no Authorization
                // header is already present. For example, token "abc" becomes "Bearer abc". A null
                // or empty token sends the request without authorization.
                requestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            
            // The path is relative. The configuration is passed along so the client can combine it
            // with BasePath.
            return this.Client.Post<AllocateResponseBody>("/v1/allocate", requestOptions, this.Configuration, cancellationToken);
        }

        /// <summary>
        /// Create allocation joincode 
        /// </summary>
        /// <param name="joinCodeRequest">expected payload</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>ApiOperation&lt;JoinCodeResponseBody&gt;</returns>
        public ApiOperation<JoinCodeResponseBody> CreateJoincode(JoinCodeRequest joinCodeRequest, CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'joinCodeRequest' is set
            if (joinCodeRequest == null)
                return new ApiOperation<JoinCodeResponseBody>(new ApiResponse<JoinCodeResponseBody>() { StatusCode = -1, ErrorText = "Missing required parameter 'joinCodeRequest' when calling RelayAllocationsApi.CreateJoincode", ErrorType = ApiErrorType.InvalidParameters });

            // Same flow as CreateAllocation: a null payload returned a failed operation above, so
            // nothing was sent.
            ApiRequestOptions requestOptions = new ApiRequestOptions();

            string[] _contentTypes = new string[] { "application/json" };

            string[] _accepts = new string[] { "application/json", "application/problem+json" };

            var localVarContentType = ApiUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                requestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = ApiUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                requestOptions.HeaderParameters.Add("Accept", localVarAccept);

            requestOptions.Data = joinCodeRequest;

            requestOptions.Operation = "RelayAllocationsApi.CreateJoincode";
            // make the HTTP request
            if (!string.IsNullOrEmpty(this.Configuration.AccessToken) && !requestOptions.HeaderParameters.ContainsKey("Authorization")) {
                // Same token rule as CreateAllocation: no header when the token is null or empty.
                requestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            
            return this.Client.Post<JoinCodeResponseBody>("/v1/joincode", requestOptions, this.Configuration, cancellationToken);
        }

        /// <summary>
        /// Join an allocation 
        /// </summary>
        /// <param name="joinRequest">expected payload</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>ApiOperation&lt;JoinResponseBody&gt;</returns>
        public ApiOperation<JoinResponseBody> JoinRelay(JoinRequest joinRequest, CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'joinRequest' is set
            if (joinRequest == null)
                return new ApiOperation<JoinResponseBody>(new ApiResponse<JoinResponseBody>() { StatusCode = -1, ErrorText = "Missing required parameter 'joinRequest' when calling RelayAllocationsApi.JoinRelay", ErrorType = ApiErrorType.InvalidParameters });

            // Same flow as CreateAllocation: a null payload returned a failed operation above.
            ApiRequestOptions requestOptions = new ApiRequestOptions();

            string[] _contentTypes = new string[] { "application/json" };

            string[] _accepts = new string[] { "application/json", "application/problem+json" };

            var localVarContentType = ApiUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                requestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = ApiUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                requestOptions.HeaderParameters.Add("Accept", localVarAccept);

            requestOptions.Data = joinRequest;

            requestOptions.Operation = "RelayAllocationsApi.JoinRelay";
            // make the HTTP request
            if (!string.IsNullOrEmpty(this.Configuration.AccessToken) && !requestOptions.HeaderParameters.ContainsKey("Authorization")) {
                requestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            
            return this.Client.Post<JoinResponseBody>("/v1/join", requestOptions, this.Configuration, cancellationToken);
        }

        /// <summary>
        /// Lists the regions 
        /// </summary>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>ApiOperation&lt;RegionsResponseBody&gt;</returns>
        public ApiOperation<RegionsResponseBody> ListRegions(CancellationToken cancellationToken = default)
        {

            ApiRequestOptions requestOptions = new ApiRequestOptions();

            // This GET has no body, so no content type is offered. Whether a Content-Type header
            // is added depends on the selector's result for an empty list.
            string[] _contentTypes = new string[0];

            string[] _accepts = new string[] { "application/json", "application/problem+json" };

            var localVarContentType = ApiUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                requestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = ApiUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                requestOptions.HeaderParameters.Add("Accept", localVarAccept);

            requestOptions.Operation = "RelayAllocationsApi.ListRegions";
            // make the HTTP request
            if (!string.IsNullOrEmpty(this.Configuration.AccessToken) && !requestOptions.HeaderParameters.ContainsKey("Authorization")) {
                requestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            
            // There is no payload and no required parameter, so this call has no early
            // failed-operation return.
            return this.Client.Get<RegionsResponseBody>("/v1/regions", requestOptions, this.Configuration, cancellationToken);
        }

    }
}
