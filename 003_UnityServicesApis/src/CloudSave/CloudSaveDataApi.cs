using System;
using System.Collections.Generic;
using System.Threading;
namespace Unity.Services.Apis.CloudSave
{
    /// <summary>
    /// Each public method builds one request against a fixed route and returns the operation from
    /// Client. It never throws for a null argument; it hands back an already-failed operation
    /// instead. Only the constructors throw.
    /// </summary>
    public class CloudSaveDataApi : ICloudSaveDataApi, IApiAccessor
    {
        /// <summary>
        /// Set once in a constructor and never replaced; every request in this class goes through
        /// it.
        /// </summary>
        public IApiClient Client { get; }

        /// <summary>
        /// Read on each call for path and query formatting, the bearer token and the base path.
        /// </summary>
        public IApiConfiguration Configuration { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CloudSaveDataApi" /> class
        /// using the default configuration.
        /// </summary>
        /// <param name="apiClient"> An instance of ApiClient</param>
        public CloudSaveDataApi (IApiClient apiClient)
        {
            // Throws here, unlike the API methods, which report null arguments through a failed
            // ApiOperation. A CloudSaveDataApi therefore never exists without a client.
            if (apiClient == null)
                throw new ArgumentNullException ("apiClient");

            Client = apiClient;
            // The initializer sets only BasePath, so AccessToken starts as whatever
            // ApiConfiguration defaults to. No Authorization header is added until a non-empty
            // token is assigned on Configuration.
            Configuration = new ApiConfiguration { BasePath = "https://cloud-save.services.api.unity.com" };
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CloudSaveDataApi" /> class
        /// using the specified configuration.
        /// </summary>
        /// <param name="apiClient"> An instance of ApiClient.</param>
        /// <param name="apiConfiguration"> An instance of ApiConfiguration</param>
        public CloudSaveDataApi (IApiClient apiClient, IApiConfiguration apiConfiguration)
        {
            // Both arguments are checked before either is stored, so a failed construction leaves
            // no half-built instance.
            if (apiClient == null)
                throw new ArgumentNullException ("apiClient");
            if (apiConfiguration == null)
                throw new ArgumentNullException ("apiConfiguration");

            Client = apiClient;
            // The caller's configuration object is kept by reference. Later changes to its
            // BasePath or AccessToken show up in every later request.
            Configuration = apiConfiguration;
        }

        /// <summary>
        /// Gets the base path of the API client.
        /// </summary>
        /// <value>The base path.</value>
        public String GetBasePath ()
        {
            // Returns whatever BasePath the configuration holds now. With the one-argument
            // constructor that is the fixed cloud-save host until someone changes it.
            return this.Configuration.BasePath;
        }

        /// <summary>
        /// Gets the **private, default, protected, public**, or **custom** player items. 
        /// </summary>
        /// <remarks>
        /// Gets the player's item values from the Cloud Save service. Use this API to fetch your player's **private, default, protected, public,** or **custom** item values. If you're accessing a custom item, make sure to designate the specific item within the request parameters. 
        /// </remarks>
        /// <exception cref="Unity.Services.Apis.CloudSave.ApiException">Thrown when fails to make API call</exception>
        /// <param name="projectId">ID of the project in Unity Cloud to which the API connects.</param>
        /// <param name="playerId">The player&#x27;s ID</param>
        /// <param name="keys">The keys of the items to get from the Cloud Save service. (optional)</param>
        /// <param name="after">The index of a fetched item. This is to paginate the fetch requests processed by the Cloud Save service.. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>ApiOperation<GetItemsResponse></returns>
        public ApiOperation<GetItemsResponse> GetItems (string projectId, string playerId, List<string> keys = null, string after = null, CancellationToken cancellationToken = default)
        {
            
            // verify the required parameter 'projectId' is set
            if (projectId == null){
                    // Only null is rejected; an empty projectId passes and is formatted into the
                    // path as is. StatusCode -1 is outside the HTTP range, so callers can tell
                    // this local argument failure from a server reply. No request is sent.
                    return new ApiOperation<GetItemsResponse>(new ApiResponse<GetItemsResponse> { StatusCode = -1, ErrorText = "Missing required parameter 'projectId' when calling CloudSaveDataApi.GetItems", ErrorType=ApiErrorType.InvalidParameters });
            }
            // verify the required parameter 'playerId' is set
            if (playerId == null){
                    // Checked after projectId, so when both are null the error names projectId.
                    return new ApiOperation<GetItemsResponse>(new ApiResponse<GetItemsResponse> { StatusCode = -1, ErrorText = "Missing required parameter 'playerId' when calling CloudSaveDataApi.GetItems", ErrorType=ApiErrorType.InvalidParameters });
            }
            
            // A fresh options object per call; nothing carries over from an earlier request.
            var localVarRequestOptions = new ApiRequestOptions();
            // JSON for the item list on success, problem+json for error bodies.
            string[] localVarHttpHeaderAccepts = new string[] {
                    "application/json",
        "application/problem+json"
                };

            // GET sends no body, so no content type is listed.
            string[] localVarHttpHeaderContentTypes = new string[] {
                };
            string localVarHttpContentType = ApiUtils.SelectHeaderContentType(localVarHttpHeaderContentTypes);
            // Content-Type is only added when a value comes back; with the empty list above there
            // may be none.
            if (localVarHttpContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);
            string localVarHttpHeaderAccept = ApiUtils.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // Path Params
            localVarRequestOptions.PathParameters.Add("projectId", ApiUtils.ParameterToString(Configuration,projectId)); // path parameter
            // Names must match the {projectId} and {playerId} placeholders in the route below. A
            // rename on either side leaves the placeholder unfilled.
            localVarRequestOptions.PathParameters.Add("playerId", ApiUtils.ParameterToString(Configuration,playerId)); // path parameter
            // Query Params
            if(keys != null) { localVarRequestOptions.QueryParameters.Add(ApiUtils.ParameterToMultiMap (Configuration, "multi", "keys", keys));}
    // after is the paging cursor from a previous page. It is sent only when non-null; an empty
    // string is still sent.
    if(after != null) { localVarRequestOptions.QueryParameters.Add(ApiUtils.ParameterToMultiMap (Configuration, "", "after", after));}
            // Identifies this call on the request options; it is a fixed string, not taken from
            // the method name at run time.
            localVarRequestOptions.Operation = "CloudSaveDataApi.GetItems";
            // authentication (bearerAuth) required
    if (!String.IsNullOrEmpty(Configuration.AccessToken) && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
    {
     // The header is added only when Configuration.AccessToken is non-empty. With a null or empty
     // token the request still goes out, with no Authorization header. AccessToken is read on
     // every call, so setting it after construction affects the next request.
     localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
    }
    
            
            // authentication (unityAuth) required
    if (!String.IsNullOrEmpty(Configuration.AccessToken) && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
    {
     // Both auth blocks put the same "Bearer <token>" value under Authorization. The ContainsKey
     // guard means whichever block runs first wins, so the header is sent once at most.
     localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
    }
    
            

            // make the HTTP request
            
            var task = this.Client.Get<GetItemsResponse> ("/v1/data/projects/{projectId}/players/{playerId}/items", localVarRequestOptions, this.Configuration, cancellationToken);
            // The operation is returned unawaited. The cancellation token is passed through
            // untouched, so cancelling it is the only way to stop the request from here.
            return task;
        }

        /// <summary>
        /// Sets the **private, default, protected, public**, or **custom** player items. 
        /// </summary>
        /// <remarks>
        /// Sets item values for a player in the Cloud Save service. The stored values are private, default, protected, public, or custom values as requested upon initialization of this API. Use this API to store your player's **private, default, protected, public** or **custom** item values. If you are accessing or custom item, you must designate the specific item within the request parameters. 
        /// </remarks>
        /// <exception cref="Unity.Services.Apis.CloudSave.ApiException">Thrown when fails to make API call</exception>
        /// <param name="projectId">ID of the project in Unity Cloud to which the API connects.</param>
        /// <param name="playerId">The player&#x27;s ID</param>
        /// <param name="setItemBody">List of the new key/value pairs and options for get and set operations. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>ApiOperation<SetItemResponse></returns>
        public ApiOperation<SetItemResponse> SetItem (string projectId, string playerId, SetItemBody setItemBody = null, CancellationToken cancellationToken = default)
        {
            
            // verify the required parameter 'projectId' is set
            if (projectId == null){
                    // Body is optional, but ids are not; a null id fails before any body handling.
                    return new ApiOperation<SetItemResponse>(new ApiResponse<SetItemResponse> { StatusCode = -1, ErrorText = "Missing required parameter 'projectId' when calling CloudSaveDataApi.SetItem", ErrorType=ApiErrorType.InvalidParameters });
            }
            // verify the required parameter 'playerId' is set
            if (playerId == null){
                    // Checked after projectId, so when both are null the error names projectId.
                    return new ApiOperation<SetItemResponse>(new ApiResponse<SetItemResponse> { StatusCode = -1, ErrorText = "Missing required parameter 'playerId' when calling CloudSaveDataApi.SetItem", ErrorType=ApiErrorType.InvalidParameters });
            }
            
            var localVarRequestOptions = new ApiRequestOptions();
            string[] localVarHttpHeaderAccepts = new string[] {
                    "application/json",
        "application/problem+json"
                };

            // POST sends the item body as JSON.
            string[] localVarHttpHeaderContentTypes = new string[] {
        "application/json"
                };
            string localVarHttpContentType = ApiUtils.SelectHeaderContentType(localVarHttpHeaderContentTypes);
            if (localVarHttpContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);
            string localVarHttpHeaderAccept = ApiUtils.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // Path Params
            localVarRequestOptions.PathParameters.Add("projectId", ApiUtils.ParameterToString(Configuration,projectId)); // path parameter
            // Same placeholder names as the GET route; both target the player's items collection.
            localVarRequestOptions.PathParameters.Add("playerId", ApiUtils.ParameterToString(Configuration,playerId)); // path parameter
            // Body Param
            localVarRequestOptions.Data = setItemBody;
            // Data may be null, because setItemBody defaults to null; this method does not check
            // it.
            localVarRequestOptions.Operation = "CloudSaveDataApi.SetItem";
            // authentication (bearerAuth) required
    if (!String.IsNullOrEmpty(Configuration.AccessToken) && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
    {
     // Header rule as in GetItems: sent only with a non-empty AccessToken.
     localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
    }
    
            
            // authentication (unityAuth) required
    if (!String.IsNullOrEmpty(Configuration.AccessToken) && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
    {
     localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
    }
    
            

            // make the HTTP request
            
            var task = this.Client.Post<SetItemResponse> ("/v1/data/projects/{projectId}/players/{playerId}/items", localVarRequestOptions, this.Configuration, cancellationToken);
            // POST to the same items route that GetItems reads with GET.
            return task;
        }

        /// <summary>
        /// Deletes the **private, default, protected, public**, or **custom** player items data. 
        /// </summary>
        /// <remarks>
        /// Deletes all of the **private, default, protected, public**, or **custom** items for a player. The players page in the console displays information about when the player was created and is updated whenever the player's record is changed. If you're accessing a custom item, you must designate the specific item within the request parameters. 
        /// </remarks>
        /// <exception cref="Unity.Services.Apis.CloudSave.ApiException">Thrown when fails to make API call</exception>
        /// <param name="projectId">ID of the project in Unity Cloud to which the API connects.</param>
        /// <param name="playerId">The player&#x27;s ID</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns></returns>
        public ApiOperation DeleteItems (string projectId, string playerId, CancellationToken cancellationToken = default)
        {
            
            // verify the required parameter 'projectId' is set
            if (projectId == null){
                    // Rejected locally with StatusCode -1; no DELETE is sent for a null id, so
                    // nothing is removed.
                    return new ApiOperation(new ApiResponse { StatusCode = -1, ErrorText = "Missing required parameter 'projectId' when calling CloudSaveDataApi.DeleteItems", ErrorType=ApiErrorType.InvalidParameters });
            }
            // verify the required parameter 'playerId' is set
            if (playerId == null){
                    // Checked after projectId, so when both are null the error names projectId.
                    return new ApiOperation(new ApiResponse { StatusCode = -1, ErrorText = "Missing required parameter 'playerId' when calling CloudSaveDataApi.DeleteItems", ErrorType=ApiErrorType.InvalidParameters });
            }
            
            var localVarRequestOptions = new ApiRequestOptions();
            // Only problem+json is listed, so the only expected response body is an error
            // description.
            string[] localVarHttpHeaderAccepts = new string[] {
                    "application/problem+json"
                };

            string[] localVarHttpHeaderContentTypes = new string[] {
                };
            string localVarHttpContentType = ApiUtils.SelectHeaderContentType(localVarHttpHeaderContentTypes);
            if (localVarHttpContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);
            string localVarHttpHeaderAccept = ApiUtils.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // Path Params
            localVarRequestOptions.PathParameters.Add("projectId", ApiUtils.ParameterToString(Configuration,projectId)); // path parameter
            // No key segment, so the route is the whole player items collection rather than one
            // item.
            localVarRequestOptions.PathParameters.Add("playerId", ApiUtils.ParameterToString(Configuration,playerId)); // path parameter
            // Operation label; the non-generic ApiOperation carries no response model.
            localVarRequestOptions.Operation = "CloudSaveDataApi.DeleteItems";
            // authentication (bearerAuth) required
    if (!String.IsNullOrEmpty(Configuration.AccessToken) && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
    {
     localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
    }
    
            
            // authentication (unityAuth) required
    if (!String.IsNullOrEmpty(Configuration.AccessToken) && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
    {
     localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
    }
    
            

            // make the HTTP request
            
            var task = this.Client.Delete ("/v1/data/projects/{projectId}/players/{playerId}/items", localVarRequestOptions, this.Configuration, cancellationToken);
            // Delete has no type argument; success is judged from the response status alone.
            return task;
        }

        /// <summary>
        /// Deletes the **private, default, protected, public**, or **custom** player item. 
        /// </summary>
        /// <remarks>
        /// Deletes a player's specific item. Use this endpoint to delete your player's **private, default, protected, public,** or **custom** item values. If you're accessing or a custom item, you must designate the specific item within the request parameters. The Cloud Console displays the returned item record values when you preserve the key in your header. 
        /// </remarks>
        /// <exception cref="Unity.Services.Apis.CloudSave.ApiException">Thrown when fails to make API call</exception>
        /// <param name="key">Key name of the item to delete</param>
        /// <param name="projectId">ID of the project in Unity Cloud to which the API connects.</param>
        /// <param name="playerId">The player&#x27;s ID</param>
        /// <param name="writeLock">Optimistic lock to ensure only latest version of data is set. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns></returns>
        public ApiOperation DeleteItem (string key, string projectId, string playerId, string writeLock = null, CancellationToken cancellationToken = default)
        {
            
            // verify the required parameter 'key' is set
            if (key == null){
                    // key is checked first, so a call with several null ids reports key.
                    return new ApiOperation(new ApiResponse { StatusCode = -1, ErrorText = "Missing required parameter 'key' when calling CloudSaveDataApi.DeleteItem", ErrorType=ApiErrorType.InvalidParameters });
            }
            // verify the required parameter 'projectId' is set
            if (projectId == null){
                    return new ApiOperation(new ApiResponse { StatusCode = -1, ErrorText = "Missing required parameter 'projectId' when calling CloudSaveDataApi.DeleteItem", ErrorType=ApiErrorType.InvalidParameters });
            }
            // verify the required parameter 'playerId' is set
            if (playerId == null){
                    return new ApiOperation(new ApiResponse { StatusCode = -1, ErrorText = "Missing required parameter 'playerId' when calling CloudSaveDataApi.DeleteItem", ErrorType=ApiErrorType.InvalidParameters });
            }
            
            // Unlike DeleteItems, this route carries {key} and deletes a single item.
            var localVarRequestOptions = new ApiRequestOptions();
            string[] localVarHttpHeaderAccepts = new string[] {
                    "application/problem+json"
                };

            string[] localVarHttpHeaderContentTypes = new string[] {
                };
            string localVarHttpContentType = ApiUtils.SelectHeaderContentType(localVarHttpHeaderContentTypes);
            if (localVarHttpContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);
            string localVarHttpHeaderAccept = ApiUtils.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // Path Params
            localVarRequestOptions.PathParameters.Add("key", ApiUtils.ParameterToString(Configuration,key)); // path parameter
            // The key, projectId and playerId names must match the three placeholders in the route
            // below.
            localVarRequestOptions.PathParameters.Add("projectId", ApiUtils.ParameterToString(Configuration,projectId)); // path parameter
            localVarRequestOptions.PathParameters.Add("playerId", ApiUtils.ParameterToString(Configuration,playerId)); // path parameter
            // Query Params
            if(writeLock != null) { localVarRequestOptions.QueryParameters.Add(ApiUtils.ParameterToMultiMap (Configuration, "", "writeLock", writeLock));}
            // writeLock goes as a query value only when non-null; with null the delete carries no
            // lock value.
            localVarRequestOptions.Operation = "CloudSaveDataApi.DeleteItem";
            // authentication (bearerAuth) required
    if (!String.IsNullOrEmpty(Configuration.AccessToken) && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
    {
     // Header rule as above: sent only with a non-empty AccessToken.
     localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
    }
    
            
            // authentication (unityAuth) required
    if (!String.IsNullOrEmpty(Configuration.AccessToken) && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
    {
     localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
    }
    
            

            // make the HTTP request
            
            var task = this.Client.Delete ("/v1/data/projects/{projectId}/players/{playerId}/items/{key}", localVarRequestOptions, this.Configuration, cancellationToken);
            // The {key} segment is what separates this from the collection delete.
            return task;
        }

        /// <summary>
        /// Gets the **private, default, protected, public**, or **custom** player keys. 
        /// </summary>
        /// <remarks>
        /// Retrieves a list of keys for a player stored in the Cloud Save service. The keys can be . **private, default, protected, public**, or **custom** keys as requested when initializing this endpoint. Use this endpoint to retrieve your player's **private, default, protected, public,** or **custom** items keys. If you are accessing or custom item, you must designate the specific item within the request parameters. 
        /// </remarks>
        /// <exception cref="Unity.Services.Apis.CloudSave.ApiException">Thrown when fails to make API call</exception>
        /// <param name="projectId">ID of the project in Unity Cloud to which the API connects.</param>
        /// <param name="playerId">The player&#x27;s ID</param>
        /// <param name="after">The index of a fetched item. This is to paginate the fetch requests processed by the Cloud Save service.. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>ApiOperation<GetKeysResponse></returns>
        public ApiOperation<GetKeysResponse> GetKeys (string projectId, string playerId, string after = null, CancellationToken cancellationToken = default)
        {
            
            // verify the required parameter 'projectId' is set
            if (projectId == null){
                    // Rejected locally with StatusCode -1 before any request is built.
                    return new ApiOperation<GetKeysResponse>(new ApiResponse<GetKeysResponse> { StatusCode = -1, ErrorText = "Missing required parameter 'projectId' when calling CloudSaveDataApi.GetKeys", ErrorType=ApiErrorType.InvalidParameters });
            }
            // verify the required parameter 'playerId' is set
            if (playerId == null){
                    // Checked after projectId, so when both are null the error names projectId.
                    return new ApiOperation<GetKeysResponse>(new ApiResponse<GetKeysResponse> { StatusCode = -1, ErrorText = "Missing required parameter 'playerId' when calling CloudSaveDataApi.GetKeys", ErrorType=ApiErrorType.InvalidParameters });
            }
            
            // Keys listing: no body, no keys filter, only the paging cursor.
            var localVarRequestOptions = new ApiRequestOptions();
            string[] localVarHttpHeaderAccepts = new string[] {
                    "application/json",
        "application/problem+json"
                };

            string[] localVarHttpHeaderContentTypes = new string[] {
                };
            string localVarHttpContentType = ApiUtils.SelectHeaderContentType(localVarHttpHeaderContentTypes);
            if (localVarHttpContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);
            string localVarHttpHeaderAccept = ApiUtils.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // Path Params
            localVarRequestOptions.PathParameters.Add("projectId", ApiUtils.ParameterToString(Configuration,projectId)); // path parameter
            // Placeholder names must match the route below.
            localVarRequestOptions.PathParameters.Add("playerId", ApiUtils.ParameterToString(Configuration,playerId)); // path parameter
            // Query Params
            if(after != null) { localVarRequestOptions.QueryParameters.Add(ApiUtils.ParameterToMultiMap (Configuration, "", "after", after));}
            // after is the paging cursor; pass back the value from the previous page to continue,
            // or leave it null for the first page.
            localVarRequestOptions.Operation = "CloudSaveDataApi.GetKeys";
            // authentication (bearerAuth) required
    if (!String.IsNullOrEmpty(Configuration.AccessToken) && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
    {
     localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
    }
    
            
            // authentication (unityAuth) required
    if (!String.IsNullOrEmpty(Configuration.AccessToken) && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
    {
     localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
    }
    
            

            // make the HTTP request
            
            var task = this.Client.Get<GetKeysResponse> ("/v1/data/projects/{projectId}/players/{playerId}/keys", localVarRequestOptions, this.Configuration, cancellationToken);
            // GET on /keys returns names only, not item values.
            return task;
        }

        /// <summary>
        /// Sets the **private, default, protected, public**, or **custom** player items. 
        /// </summary>
        /// <remarks>
        /// Sets item values for a player in the Cloud Save service. The stored values are private, default, protected, public, or custom values as requested upon initialization of this API. Use this API to store your player's **private, default, protected, public** or **custom** item values. If you are accessing or custom item, you must designate the specific item within the request parameters. 
        /// </remarks>
        /// <exception cref="Unity.Services.Apis.CloudSave.ApiException">Thrown when fails to make API call</exception>
        /// <param name="projectId">ID of the project in Unity Cloud to which the API connects.</param>
        /// <param name="playerId">The player&#x27;s ID</param>
        /// <param name="setItemBatchBody">Request object containing a batch of player items to set. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>ApiOperation<SetItemBatchResponse></returns>
        public ApiOperation<SetItemBatchResponse> SetItemBatch (string projectId, string playerId, SetItemBatchBody setItemBatchBody = null, CancellationToken cancellationToken = default)
        {
            
            // verify the required parameter 'projectId' is set
            if (projectId == null){
                    // Rejected locally with StatusCode -1; no partial batch is sent.
                    return new ApiOperation<SetItemBatchResponse>(new ApiResponse<SetItemBatchResponse> { StatusCode = -1, ErrorText = "Missing required parameter 'projectId' when calling CloudSaveDataApi.SetItemBatch", ErrorType=ApiErrorType.InvalidParameters });
            }
            // verify the required parameter 'playerId' is set
            if (playerId == null){
                    // Checked after projectId, so when both are null the error names projectId.
                    return new ApiOperation<SetItemBatchResponse>(new ApiResponse<SetItemBatchResponse> { StatusCode = -1, ErrorText = "Missing required parameter 'playerId' when calling CloudSaveDataApi.SetItemBatch", ErrorType=ApiErrorType.InvalidParameters });
            }
            
            // The batch body goes in one POST; this method does not split or check it.
            var localVarRequestOptions = new ApiRequestOptions();
            string[] localVarHttpHeaderAccepts = new string[] {
                    "application/json",
        "application/problem+json"
                };

            string[] localVarHttpHeaderContentTypes = new string[] {
        "application/json"
                };
            string localVarHttpContentType = ApiUtils.SelectHeaderContentType(localVarHttpHeaderContentTypes);
            if (localVarHttpContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);
            string localVarHttpHeaderAccept = ApiUtils.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // Path Params
            localVarRequestOptions.PathParameters.Add("projectId", ApiUtils.ParameterToString(Configuration,projectId)); // path parameter
            // Placeholder names must match the route below.
            localVarRequestOptions.PathParameters.Add("playerId", ApiUtils.ParameterToString(Configuration,playerId)); // path parameter
            // Body Param
            localVarRequestOptions.Data = setItemBatchBody;
            // setItemBatchBody may be null and is passed through as is.
            localVarRequestOptions.Operation = "CloudSaveDataApi.SetItemBatch";
            // authentication (bearerAuth) required
    if (!String.IsNullOrEmpty(Configuration.AccessToken) && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
    {
     localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
    }
    
            
            // authentication (unityAuth) required
    if (!String.IsNullOrEmpty(Configuration.AccessToken) && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
    {
     localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
    }
    
            

            // make the HTTP request
            
            var task = this.Client.Post<SetItemBatchResponse> ("/v1/data/projects/{projectId}/players/{playerId}/item-batch", localVarRequestOptions, this.Configuration, cancellationToken);
            // item-batch route, as opposed to the single-body items route used by SetItem.
            return task;
        }

        /// <summary>
        /// Gets the **private, default, protected, public**, or **custom** player items  
        /// </summary>
        /// <remarks>
        /// Queries the **private, default, protected, public** or **custom** item(s) values for a player. Use this API to fetch your player's **private, default, protected, public,** or **custom** item values. If you're accessing a custom item, make sure to designate the specific item within the request parameters. 
        /// </remarks>
        /// <exception cref="Unity.Services.Apis.CloudSave.ApiException">Thrown when fails to make API call</exception>
        /// <param name="projectId">ID of the project in Unity Cloud to which the API connects.</param>
        /// <param name="queryIndexBody">Request object containing a query with index filters. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>ApiOperation<QueryIndexResponse></returns>
        public ApiOperation<QueryIndexResponse> QueryDefaultPlayerData (string projectId, QueryIndexBody queryIndexBody = null, CancellationToken cancellationToken = default)
        {
            
            // verify the required parameter 'projectId' is set
            if (projectId == null){
                    // Only projectId is checked. The query route has no player segment, so which
                    // items match is decided by queryIndexBody alone.
                    return new ApiOperation<QueryIndexResponse>(new ApiResponse<QueryIndexResponse> { StatusCode = -1, ErrorText = "Missing required parameter 'projectId' when calling CloudSaveDataApi.QueryDefaultPlayerData", ErrorType=ApiErrorType.InvalidParameters });
            }
            
            // POST is used so the index filters travel in a JSON body rather than the query
            // string.
            var localVarRequestOptions = new ApiRequestOptions();
            string[] localVarHttpHeaderAccepts = new string[] {
                    "application/json",
        "application/problem+json"
                };

            string[] localVarHttpHeaderContentTypes = new string[] {
        "application/json"
                };
            string localVarHttpContentType = ApiUtils.SelectHeaderContentType(localVarHttpHeaderContentTypes);
            if (localVarHttpContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);
            string localVarHttpHeaderAccept = ApiUtils.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // Path Params
            localVarRequestOptions.PathParameters.Add("projectId", ApiUtils.ParameterToString(Configuration,projectId)); // path parameter
            // Body Param
            localVarRequestOptions.Data = queryIndexBody;
            // Only the bearer scheme is applied here; with an empty token the header is left out.
            localVarRequestOptions.Operation = "CloudSaveDataApi.QueryDefaultPlayerData";
            // authentication (bearerAuth) required
    if (!String.IsNullOrEmpty(Configuration.AccessToken) && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
    {
     localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
    }
    
            

            // make the HTTP request
            
            var task = this.Client.Post<QueryIndexResponse> ("/v1/data/projects/{projectId}/players/query", localVarRequestOptions, this.Configuration, cancellationToken);
            // Route sits under /players/query, above any single player.
            return task;
        }

        /// <summary>
        /// Gets **public** player items. 
        /// </summary>
        /// <remarks>
        /// Queries the **public** items for a player. Use this API to fetch your player's public item values. 
        /// </remarks>
        /// <exception cref="Unity.Services.Apis.CloudSave.ApiException">Thrown when fails to make API call</exception>
        /// <param name="projectId">ID of the project in Unity Cloud to which the API connects.</param>
        /// <param name="playerId">The player&#x27;s ID</param>
        /// <param name="keys">The keys of the items to get from the Cloud Save service. (optional)</param>
        /// <param name="after">The index of a fetched item. This is to paginate the fetch requests processed by the Cloud Save service.. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>ApiOperation<GetItemsResponse></returns>
        public ApiOperation<GetItemsResponse> GetPublicItems (string projectId, string playerId, List<string> keys = null, string after = null, CancellationToken cancellationToken = default)
        {
            
            // verify the required parameter 'projectId' is set
            if (projectId == null){
                    // Rejected locally with StatusCode -1 before any request is built.
                    return new ApiOperation<GetItemsResponse>(new ApiResponse<GetItemsResponse> { StatusCode = -1, ErrorText = "Missing required parameter 'projectId' when calling CloudSaveDataApi.GetPublicItems", ErrorType=ApiErrorType.InvalidParameters });
            }
            // verify the required parameter 'playerId' is set
            if (playerId == null){
                    // Checked after projectId, so when both are null the error names projectId.
                    return new ApiOperation<GetItemsResponse>(new ApiResponse<GetItemsResponse> { StatusCode = -1, ErrorText = "Missing required parameter 'playerId' when calling CloudSaveDataApi.GetPublicItems", ErrorType=ApiErrorType.InvalidParameters });
            }
            
            // Same shape as GetItems, but the route carries the /public segment.
            var localVarRequestOptions = new ApiRequestOptions();
            string[] localVarHttpHeaderAccepts = new string[] {
                    "application/json",
        "application/problem+json"
                };

            string[] localVarHttpHeaderContentTypes = new string[] {
                };
            string localVarHttpContentType = ApiUtils.SelectHeaderContentType(localVarHttpHeaderContentTypes);
            if (localVarHttpContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);
            string localVarHttpHeaderAccept = ApiUtils.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // Path Params
            localVarRequestOptions.PathParameters.Add("projectId", ApiUtils.ParameterToString(Configuration,projectId)); // path parameter
            // Placeholder names must match the route below.
            localVarRequestOptions.PathParameters.Add("playerId", ApiUtils.ParameterToString(Configuration,playerId)); // path parameter
            // Query Params
            if(keys != null) { localVarRequestOptions.QueryParameters.Add(ApiUtils.ParameterToMultiMap (Configuration, "multi", "keys", keys));}
    // after is sent only when non-null; keys, above, likewise.
    if(after != null) { localVarRequestOptions.QueryParameters.Add(ApiUtils.ParameterToMultiMap (Configuration, "", "after", after));}
            // Operation label for this call.
            localVarRequestOptions.Operation = "CloudSaveDataApi.GetPublicItems";
            // authentication (bearerAuth) required
    if (!String.IsNullOrEmpty(Configuration.AccessToken) && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
    {
     localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
    }
    
            
            // authentication (unityAuth) required
    if (!String.IsNullOrEmpty(Configuration.AccessToken) && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
    {
     localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
    }
    
            

            // make the HTTP request
            
            var task = this.Client.Get<GetItemsResponse> ("/v1/data/projects/{projectId}/players/{playerId}/public/items", localVarRequestOptions, this.Configuration, cancellationToken);
            // /public/items only; items stored without that segment are not read by this call.
            return task;
        }

        /// <summary>
        /// Sets **public** player items. 
        /// </summary>
        /// <remarks>
        /// Sets the player's public item values. Use this API to store your player's public item values. 
        /// </remarks>
        /// <exception cref="Unity.Services.Apis.CloudSave.ApiException">Thrown when fails to make API call</exception>
        /// <param name="projectId">ID of the project in Unity Cloud to which the API connects.</param>
        /// <param name="playerId">The player&#x27;s ID</param>
        /// <param name="setItemBody">List of the new key/value pairs and options for get and set operations. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>ApiOperation<SetItemResponse></returns>
        public ApiOperation<SetItemResponse> SetPublicItem (string projectId, string playerId, SetItemBody setItemBody = null, CancellationToken cancellationToken = default)
        {
            
            // verify the required parameter 'projectId' is set
            if (projectId == null){
                    // Rejected locally with StatusCode -1; nothing is written.
                    return new ApiOperation<SetItemResponse>(new ApiResponse<SetItemResponse> { StatusCode = -1, ErrorText = "Missing required parameter 'projectId' when calling CloudSaveDataApi.SetPublicItem", ErrorType=ApiErrorType.InvalidParameters });
            }
            // verify the required parameter 'playerId' is set
            if (playerId == null){
                    // Checked after projectId, so when both are null the error names projectId.
                    return new ApiOperation<SetItemResponse>(new ApiResponse<SetItemResponse> { StatusCode = -1, ErrorText = "Missing required parameter 'playerId' when calling CloudSaveDataApi.SetPublicItem", ErrorType=ApiErrorType.InvalidParameters });
            }
            
            // Writes to the /public route with the same body type as SetItem.
            var localVarRequestOptions = new ApiRequestOptions();
            string[] localVarHttpHeaderAccepts = new string[] {
                    "application/json",
        "application/problem+json"
                };

            string[] localVarHttpHeaderContentTypes = new string[] {
        "application/json"
                };
            string localVarHttpContentType = ApiUtils.SelectHeaderContentType(localVarHttpHeaderContentTypes);
            if (localVarHttpContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);
            string localVarHttpHeaderAccept = ApiUtils.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // Path Params
            localVarRequestOptions.PathParameters.Add("projectId", ApiUtils.ParameterToString(Configuration,projectId)); // path parameter
            // Placeholder names must match the route below.
            localVarRequestOptions.PathParameters.Add("playerId", ApiUtils.ParameterToString(Configuration,playerId)); // path parameter
            // Body Param
            localVarRequestOptions.Data = setItemBody;
            // The body is whatever setItemBody holds, including null.
            localVarRequestOptions.Operation = "CloudSaveDataApi.SetPublicItem";
            // authentication (bearerAuth) required
    if (!String.IsNullOrEmpty(Configuration.AccessToken) && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
    {
     localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
    }
    
            
            // authentication (unityAuth) required
    if (!String.IsNullOrEmpty(Configuration.AccessToken) && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
    {
     localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
    }
    
            

            // make the HTTP request
            
            var task = this.Client.Post<SetItemResponse> ("/v1/data/projects/{projectId}/players/{playerId}/public/items", localVarRequestOptions, this.Configuration, cancellationToken);
            // POST to /public/items; GetPublicItems reads the same route with GET.
            return task;
        }

        /// <summary>
        /// Deletes **public** player items. 
        /// </summary>
        /// <remarks>
        /// Deletes the player's public items. 
        /// </remarks>
        /// <exception cref="Unity.Services.Apis.CloudSave.ApiException">Thrown when fails to make API call</exception>
        /// <param name="projectId">ID of the project in Unity Cloud to which the API connects.</param>
        /// <param name="playerId">The player&#x27;s ID</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns></returns>
        public ApiOperation DeletePublicItems (string projectId, string playerId, CancellationToken cancellationToken = default)
        {
            
            // verify the required parameter 'projectId' is set
            if (projectId == null){
                    // Rejected locally with StatusCode -1; nothing is deleted.
                    return new ApiOperation(new ApiResponse { StatusCode = -1, ErrorText = "Missing required parameter 'projectId' when calling CloudSaveDataApi.DeletePublicItems", ErrorType=ApiErrorType.InvalidParameters });
            }
            // verify the required parameter 'playerId' is set
            if (playerId == null){
                    // Checked after projectId, so when both are null the error names projectId.
                    return new ApiOperation(new ApiResponse { StatusCode = -1, ErrorText = "Missing required parameter 'playerId' when calling CloudSaveDataApi.DeletePublicItems", ErrorType=ApiErrorType.InvalidParameters });
            }
            
            // Clears the whole /public collection for the player; there is no key segment.
            var localVarRequestOptions = new ApiRequestOptions();
            string[] localVarHttpHeaderAccepts = new string[] {
                    "application/problem+json"
                };

            string[] localVarHttpHeaderContentTypes = new string[] {
                };
            string localVarHttpContentType = ApiUtils.SelectHeaderContentType(localVarHttpHeaderContentTypes);
            if (localVarHttpContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);
            string localVarHttpHeaderAccept = ApiUtils.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // Path Params
            localVarRequestOptions.PathParameters.Add("projectId", ApiUtils.ParameterToString(Configuration,projectId)); // path parameter
            // Placeholder names must match the route below.
            localVarRequestOptions.PathParameters.Add("playerId", ApiUtils.ParameterToString(Configuration,playerId)); // path parameter
            // Operation label for this call.
            localVarRequestOptions.Operation = "CloudSaveDataApi.DeletePublicItems";
            // authentication (bearerAuth) required
    if (!String.IsNullOrEmpty(Configuration.AccessToken) && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
    {
     localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
    }
    
            
            // authentication (unityAuth) required
    if (!String.IsNullOrEmpty(Configuration.AccessToken) && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
    {
     localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
    }
    
            

            // make the HTTP request
            
            var task = this.Client.Delete ("/v1/data/projects/{projectId}/players/{playerId}/public/items", localVarRequestOptions, this.Configuration, cancellationToken);
            // No response model; only problem+json bodies are expected.
            return task;
        }

        /// <summary>
        /// Deletes a specific **public** player item 
        /// </summary>
        /// <remarks>
        /// Queries a specific **public** player item. Use this API to delete your player's **public** item values. The Cloud Save Console displays the returned item record values when you preserve the key in your header. 
        /// </remarks>
        /// <exception cref="Unity.Services.Apis.CloudSave.ApiException">Thrown when fails to make API call</exception>
        /// <param name="key">Key name of the item to delete</param>
        /// <param name="projectId">ID of the project in Unity Cloud to which the API connects.</param>
        /// <param name="playerId">The player&#x27;s ID</param>
        /// <param name="writeLock">Optimistic lock to ensure only latest version of data is set. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns></returns>
        public ApiOperation DeletePublicItem (string key, string projectId, string playerId, string writeLock = null, CancellationToken cancellationToken = default)
        {
            
            // verify the required parameter 'key' is set
            if (key == null){
                    // key is checked first, then projectId, then playerId; the first null found is
                    // the one reported.
                    return new ApiOperation(new ApiResponse { StatusCode = -1, ErrorText = "Missing required parameter 'key' when calling CloudSaveDataApi.DeletePublicItem", ErrorType=ApiErrorType.InvalidParameters });
            }
            // verify the required parameter 'projectId' is set
            if (projectId == null){
                    return new ApiOperation(new ApiResponse { StatusCode = -1, ErrorText = "Missing required parameter 'projectId' when calling CloudSaveDataApi.DeletePublicItem", ErrorType=ApiErrorType.InvalidParameters });
            }
            // verify the required parameter 'playerId' is set
            if (playerId == null){
                    return new ApiOperation(new ApiResponse { StatusCode = -1, ErrorText = "Missing required parameter 'playerId' when calling CloudSaveDataApi.DeletePublicItem", ErrorType=ApiErrorType.InvalidParameters });
            }
            
            // Single-item delete under /public, selected by {key}.
            var localVarRequestOptions = new ApiRequestOptions();
            string[] localVarHttpHeaderAccepts = new string[] {
                    "application/problem+json"
                };

            string[] localVarHttpHeaderContentTypes = new string[] {
                };
            string localVarHttpContentType = ApiUtils.SelectHeaderContentType(localVarHttpHeaderContentTypes);
            if (localVarHttpContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);
            string localVarHttpHeaderAccept = ApiUtils.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // Path Params
            localVarRequestOptions.PathParameters.Add("key", ApiUtils.ParameterToString(Configuration,key)); // path parameter
            // The key, projectId and playerId names must match the placeholders in the route
            // below.
            localVarRequestOptions.PathParameters.Add("projectId", ApiUtils.ParameterToString(Configuration,projectId)); // path parameter
            localVarRequestOptions.PathParameters.Add("playerId", ApiUtils.ParameterToString(Configuration,playerId)); // path parameter
            // Query Params
            if(writeLock != null) { localVarRequestOptions.QueryParameters.Add(ApiUtils.ParameterToMultiMap (Configuration, "", "writeLock", writeLock));}
            // writeLock is added only when non-null, under the name "writeLock".
            localVarRequestOptions.Operation = "CloudSaveDataApi.DeletePublicItem";
            // authentication (bearerAuth) required
    if (!String.IsNullOrEmpty(Configuration.AccessToken) && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
    {
     localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
    }
    
            
            // authentication (unityAuth) required
    if (!String.IsNullOrEmpty(Configuration.AccessToken) && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
    {
     localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
    }
    
            

            // make the HTTP request
            
            var task = this.Client.Delete ("/v1/data/projects/{projectId}/players/{playerId}/public/items/{key}", localVarRequestOptions, this.Configuration, cancellationToken);
            // The {key} segment limits the delete to one public item.
            return task;
        }

        /// <summary>
        /// Gets **public** player keys. 
        /// </summary>
        /// <remarks>
        /// Retrieves a list of keys for a player stored in the Cloud Save service. Use this API to retrieve your player's **public** items keys. 
        /// </remarks>
        /// <exception cref="Unity.Services.Apis.CloudSave.ApiException">Thrown when fails to make API call</exception>
        /// <param name="projectId">ID of the project in Unity Cloud to which the API connects.</param>
        /// <param name="playerId">The player&#x27;s ID</param>
        /// <param name="after">The index of a fetched item. This is to paginate the fetch requests processed by the Cloud Save service.. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>ApiOperation<GetKeysResponse></returns>
        public ApiOperation<GetKeysResponse> GetPublicKeys (string projectId, string playerId, string after = null, CancellationToken cancellationToken = default)
        {
            
            // verify the required parameter 'projectId' is set
            if (projectId == null){
                    // Rejected locally with StatusCode -1 before any request is built.
                    return new ApiOperation<GetKeysResponse>(new ApiResponse<GetKeysResponse> { StatusCode = -1, ErrorText = "Missing required parameter 'projectId' when calling CloudSaveDataApi.GetPublicKeys", ErrorType=ApiErrorType.InvalidParameters });
            }
            // verify the required parameter 'playerId' is set
            if (playerId == null){
                    // Checked after projectId, so when both are null the error names projectId.
                    return new ApiOperation<GetKeysResponse>(new ApiResponse<GetKeysResponse> { StatusCode = -1, ErrorText = "Missing required parameter 'playerId' when calling CloudSaveDataApi.GetPublicKeys", ErrorType=ApiErrorType.InvalidParameters });
            }
            
            // Lists public key names only; no keys filter is taken.
            var localVarRequestOptions = new ApiRequestOptions();
            string[] localVarHttpHeaderAccepts = new string[] {
                    "application/json",
        "application/problem+json"
                };

            string[] localVarHttpHeaderContentTypes = new string[] {
                };
            string localVarHttpContentType = ApiUtils.SelectHeaderContentType(localVarHttpHeaderContentTypes);
            if (localVarHttpContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);
            string localVarHttpHeaderAccept = ApiUtils.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // Path Params
            localVarRequestOptions.PathParameters.Add("projectId", ApiUtils.ParameterToString(Configuration,projectId)); // path parameter
            // Placeholder names must match the route below.
            localVarRequestOptions.PathParameters.Add("playerId", ApiUtils.ParameterToString(Configuration,playerId)); // path parameter
            // Query Params
            if(after != null) { localVarRequestOptions.QueryParameters.Add(ApiUtils.ParameterToMultiMap (Configuration, "", "after", after));}
            // after is the paging cursor, sent only when non-null.
            localVarRequestOptions.Operation = "CloudSaveDataApi.GetPublicKeys";
            // authentication (bearerAuth) required
    if (!String.IsNullOrEmpty(Configuration.AccessToken) && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
    {
     localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
    }
    
            
            // authentication (unityAuth) required
    if (!String.IsNullOrEmpty(Configuration.AccessToken) && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
    {
     localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
    }
    
            

            // make the HTTP request
            
            var task = this.Client.Get<GetKeysResponse> ("/v1/data/projects/{projectId}/players/{playerId}/public/keys", localVarRequestOptions, this.Configuration, cancellationToken);
            // GET on /public/keys.
            return task;
        }

        /// <summary>
        /// Sets **public** player items. 
        /// </summary>
        /// <remarks>
        /// Sets the player's public item values as a batch. Use this API to store a batch of your player's public item values. 
        /// </remarks>
        /// <exception cref="Unity.Services.Apis.CloudSave.ApiException">Thrown when fails to make API call</exception>
        /// <param name="projectId">ID of the project in Unity Cloud to which the API connects.</param>
        /// <param name="playerId">The player&#x27;s ID</param>
        /// <param name="setItemBatchBody">Request object containing a batch of player items to set. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>ApiOperation<SetItemBatchResponse></returns>
        public ApiOperation<SetItemBatchResponse> SetPublicItemBatch (string projectId, string playerId, SetItemBatchBody setItemBatchBody = null, CancellationToken cancellationToken = default)
        {
            
            // verify the required parameter 'projectId' is set
            if (projectId == null){
                    // Rejected locally with StatusCode -1; no partial batch is sent.
                    return new ApiOperation<SetItemBatchResponse>(new ApiResponse<SetItemBatchResponse> { StatusCode = -1, ErrorText = "Missing required parameter 'projectId' when calling CloudSaveDataApi.SetPublicItemBatch", ErrorType=ApiErrorType.InvalidParameters });
            }
            // verify the required parameter 'playerId' is set
            if (playerId == null){
                    // Checked after projectId, so when both are null the error names projectId.
                    return new ApiOperation<SetItemBatchResponse>(new ApiResponse<SetItemBatchResponse> { StatusCode = -1, ErrorText = "Missing required parameter 'playerId' when calling CloudSaveDataApi.SetPublicItemBatch", ErrorType=ApiErrorType.InvalidParameters });
            }
            
            // One POST carries the whole public batch.
            var localVarRequestOptions = new ApiRequestOptions();
            string[] localVarHttpHeaderAccepts = new string[] {
                    "application/json",
        "application/problem+json"
                };

            string[] localVarHttpHeaderContentTypes = new string[] {
        "application/json"
                };
            string localVarHttpContentType = ApiUtils.SelectHeaderContentType(localVarHttpHeaderContentTypes);
            if (localVarHttpContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);
            string localVarHttpHeaderAccept = ApiUtils.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // Path Params
            localVarRequestOptions.PathParameters.Add("projectId", ApiUtils.ParameterToString(Configuration,projectId)); // path parameter
            // Placeholder names must match the route below.
            localVarRequestOptions.PathParameters.Add("playerId", ApiUtils.ParameterToString(Configuration,playerId)); // path parameter
            // Body Param
            localVarRequestOptions.Data = setItemBatchBody;
            // A null setItemBatchBody is passed through unchanged.
            localVarRequestOptions.Operation = "CloudSaveDataApi.SetPublicItemBatch";
            // authentication (bearerAuth) required
    if (!String.IsNullOrEmpty(Configuration.AccessToken) && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
    {
     localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
    }
    
            
            // authentication (unityAuth) required
    if (!String.IsNullOrEmpty(Configuration.AccessToken) && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
    {
     localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
    }
    
            

            // make the HTTP request
            
            var task = this.Client.Post<SetItemBatchResponse> ("/v1/data/projects/{projectId}/players/{playerId}/public/item-batch", localVarRequestOptions, this.Configuration, cancellationToken);
            // /public/item-batch, the batch counterpart of SetPublicItem.
            return task;
        }

        /// <summary>
        /// Gets **public** player items  
        /// </summary>
        /// <remarks>
        /// Query **public** items WITHOUT authorization constraints. 
        /// </remarks>
        /// <exception cref="Unity.Services.Apis.CloudSave.ApiException">Thrown when fails to make API call</exception>
        /// <param name="projectId">ID of the project in Unity Cloud to which the API connects.</param>
        /// <param name="queryIndexBody">Request object containing a query with index filters. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>ApiOperation<QueryIndexResponse></returns>
        public ApiOperation<QueryIndexResponse> QueryPublicPlayerData (string projectId, QueryIndexBody queryIndexBody = null, CancellationToken cancellationToken = default)
        {
            
            // verify the required parameter 'projectId' is set
            if (projectId == null){
                    // Only projectId is checked; no player id is part of this route.
                    return new ApiOperation<QueryIndexResponse>(new ApiResponse<QueryIndexResponse> { StatusCode = -1, ErrorText = "Missing required parameter 'projectId' when calling CloudSaveDataApi.QueryPublicPlayerData", ErrorType=ApiErrorType.InvalidParameters });
            }
            
            // The query filters ride in the JSON body.
            var localVarRequestOptions = new ApiRequestOptions();
            string[] localVarHttpHeaderAccepts = new string[] {
                    "application/json",
        "application/problem+json"
                };

            string[] localVarHttpHeaderContentTypes = new string[] {
        "application/json"
                };
            string localVarHttpContentType = ApiUtils.SelectHeaderContentType(localVarHttpHeaderContentTypes);
            if (localVarHttpContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);
            string localVarHttpHeaderAccept = ApiUtils.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // Path Params
            localVarRequestOptions.PathParameters.Add("projectId", ApiUtils.ParameterToString(Configuration,projectId)); // path parameter
            // Body Param
            localVarRequestOptions.Data = queryIndexBody;
            // Operation label for this call.
            localVarRequestOptions.Operation = "CloudSaveDataApi.QueryPublicPlayerData";
            // authentication (bearerAuth) required
    if (!String.IsNullOrEmpty(Configuration.AccessToken) && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
    {
     localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
    }
    
            
            // authentication (unityAuth) required
    if (!String.IsNullOrEmpty(Configuration.AccessToken) && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
    {
     localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
    }
    
            

            // make the HTTP request
            
            var task = this.Client.Post<QueryIndexResponse> ("/v1/data/projects/{projectId}/players/public/query", localVarRequestOptions, this.Configuration, cancellationToken);
            // Route /players/public/query covers all players' public items.
            return task;
        }

        /// <summary>
        /// Gets **protected** player items.  
        /// </summary>
        /// <remarks>
        /// Queries the **protected** item(s) values for a player. Use this API to fetch your player's protected item values. 
        /// </remarks>
        /// <exception cref="Unity.Services.Apis.CloudSave.ApiException">Thrown when fails to make API call</exception>
        /// <param name="projectId">ID of the project in Unity Cloud to which the API connects.</param>
        /// <param name="playerId">The player&#x27;s ID</param>
        /// <param name="keys">The keys of the items to get from the Cloud Save service. (optional)</param>
        /// <param name="after">The index of a fetched item. This is to paginate the fetch requests processed by the Cloud Save service.. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>ApiOperation<GetItemsResponse></returns>
        public ApiOperation<GetItemsResponse> GetProtectedItems (string projectId, string playerId, List<string> keys = null, string after = null, CancellationToken cancellationToken = default)
        {
            
            // verify the required parameter 'projectId' is set
            if (projectId == null){
                    // Rejected locally with StatusCode -1 before any request is built.
                    return new ApiOperation<GetItemsResponse>(new ApiResponse<GetItemsResponse> { StatusCode = -1, ErrorText = "Missing required parameter 'projectId' when calling CloudSaveDataApi.GetProtectedItems", ErrorType=ApiErrorType.InvalidParameters });
            }
            // verify the required parameter 'playerId' is set
            if (playerId == null){
                    // Checked after projectId, so when both are null the error names projectId.
                    return new ApiOperation<GetItemsResponse>(new ApiResponse<GetItemsResponse> { StatusCode = -1, ErrorText = "Missing required parameter 'playerId' when calling CloudSaveDataApi.GetProtectedItems", ErrorType=ApiErrorType.InvalidParameters });
            }
            
            // Same shape as GetItems, routed to the /protected segment.
            var localVarRequestOptions = new ApiRequestOptions();
            string[] localVarHttpHeaderAccepts = new string[] {
                    "application/json",
        "application/problem+json"
                };

            string[] localVarHttpHeaderContentTypes = new string[] {
                };
            string localVarHttpContentType = ApiUtils.SelectHeaderContentType(localVarHttpHeaderContentTypes);
            if (localVarHttpContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);
            string localVarHttpHeaderAccept = ApiUtils.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // Path Params
            localVarRequestOptions.PathParameters.Add("projectId", ApiUtils.ParameterToString(Configuration,projectId)); // path parameter
            // Placeholder names must match the route below.
            localVarRequestOptions.PathParameters.Add("playerId", ApiUtils.ParameterToString(Configuration,playerId)); // path parameter
            // Query Params
            if(keys != null) { localVarRequestOptions.QueryParameters.Add(ApiUtils.ParameterToMultiMap (Configuration, "multi", "keys", keys));}
    // after is sent only when non-null.
    if(after != null) { localVarRequestOptions.QueryParameters.Add(ApiUtils.ParameterToMultiMap (Configuration, "", "after", after));}
            // Operation label for this call.
            localVarRequestOptions.Operation = "CloudSaveDataApi.GetProtectedItems";
            // authentication (bearerAuth) required
    if (!String.IsNullOrEmpty(Configuration.AccessToken) && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
    {
     localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
    }
    
            
            // authentication (unityAuth) required
    if (!String.IsNullOrEmpty(Configuration.AccessToken) && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
    {
     localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
    }
    
            

            // make the HTTP request
            
            var task = this.Client.Get<GetItemsResponse> ("/v1/data/projects/{projectId}/players/{playerId}/protected/items", localVarRequestOptions, this.Configuration, cancellationToken);
            // GET on /protected/items.
            return task;
        }

        /// <summary>
        /// Sets **protected** player items. 
        /// </summary>
        /// <remarks>
        /// Sets the player's protected item values. Use this API to store your player's protected item values. 
        /// </remarks>
        /// <exception cref="Unity.Services.Apis.CloudSave.ApiException">Thrown when fails to make API call</exception>
        /// <param name="projectId">ID of the project in Unity Cloud to which the API connects.</param>
        /// <param name="playerId">The player&#x27;s ID</param>
        /// <param name="setItemBody">List of the new key/value pairs and options for get and set operations. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>ApiOperation<SetItemResponse></returns>
        public ApiOperation<SetItemResponse> SetProtectedItem (string projectId, string playerId, SetItemBody setItemBody = null, CancellationToken cancellationToken = default)
        {
            
            // verify the required parameter 'projectId' is set
            if (projectId == null){
                    // Rejected locally with StatusCode -1; nothing is written.
                    return new ApiOperation<SetItemResponse>(new ApiResponse<SetItemResponse> { StatusCode = -1, ErrorText = "Missing required parameter 'projectId' when calling CloudSaveDataApi.SetProtectedItem", ErrorType=ApiErrorType.InvalidParameters });
            }
            // verify the required parameter 'playerId' is set
            if (playerId == null){
                    // Checked after projectId, so when both are null the error names projectId.
                    return new ApiOperation<SetItemResponse>(new ApiResponse<SetItemResponse> { StatusCode = -1, ErrorText = "Missing required parameter 'playerId' when calling CloudSaveDataApi.SetProtectedItem", ErrorType=ApiErrorType.InvalidParameters });
            }
            
            // Writes protected items; the body type is the same as for the other single sets.
            var localVarRequestOptions = new ApiRequestOptions();
            string[] localVarHttpHeaderAccepts = new string[] {
                    "application/json",
        "application/problem+json"
                };

            string[] localVarHttpHeaderContentTypes = new string[] {
        "application/json"
                };
            string localVarHttpContentType = ApiUtils.SelectHeaderContentType(localVarHttpHeaderContentTypes);
            if (localVarHttpContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);
            string localVarHttpHeaderAccept = ApiUtils.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // Path Params
            localVarRequestOptions.PathParameters.Add("projectId", ApiUtils.ParameterToString(Configuration,projectId)); // path parameter
            // Placeholder names must match the route below.
            localVarRequestOptions.PathParameters.Add("playerId", ApiUtils.ParameterToString(Configuration,playerId)); // path parameter
            // Body Param
            localVarRequestOptions.Data = setItemBody;
            // Only the bearer block runs for this call.
            localVarRequestOptions.Operation = "CloudSaveDataApi.SetProtectedItem";
            // authentication (bearerAuth) required
    if (!String.IsNullOrEmpty(Configuration.AccessToken) && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
    {
     localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
    }
    
            

            // make the HTTP request
            
            var task = this.Client.Post<SetItemResponse> ("/v1/data/projects/{projectId}/players/{playerId}/protected/items", localVarRequestOptions, this.Configuration, cancellationToken);
            // POST to /protected/items.
            return task;
        }

        /// <summary>
        /// Deletes **protected** player items. 
        /// </summary>
        /// <remarks>
        /// Deletes the player's protected items. 
        /// </remarks>
        /// <exception cref="Unity.Services.Apis.CloudSave.ApiException">Thrown when fails to make API call</exception>
        /// <param name="projectId">ID of the project in Unity Cloud to which the API connects.</param>
        /// <param name="playerId">The player&#x27;s ID</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns></returns>
        public ApiOperation DeleteProtectedItems (string projectId, string playerId, CancellationToken cancellationToken = default)
        {
            
            // verify the required parameter 'projectId' is set
            if (projectId == null){
                    // Rejected locally with StatusCode -1; nothing is deleted.
                    return new ApiOperation(new ApiResponse { StatusCode = -1, ErrorText = "Missing required parameter 'projectId' when calling CloudSaveDataApi.DeleteProtectedItems", ErrorType=ApiErrorType.InvalidParameters });
            }
            // verify the required parameter 'playerId' is set
            if (playerId == null){
                    // Checked after projectId, so when both are null the error names projectId.
                    return new ApiOperation(new ApiResponse { StatusCode = -1, ErrorText = "Missing required parameter 'playerId' when calling CloudSaveDataApi.DeleteProtectedItems", ErrorType=ApiErrorType.InvalidParameters });
            }
            
            // Removes the player's whole /protected collection; there is no key segment.
            var localVarRequestOptions = new ApiRequestOptions();
            string[] localVarHttpHeaderAccepts = new string[] {
                    "application/problem+json"
                };

            string[] localVarHttpHeaderContentTypes = new string[] {
                };
            string localVarHttpContentType = ApiUtils.SelectHeaderContentType(localVarHttpHeaderContentTypes);
            if (localVarHttpContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);
            string localVarHttpHeaderAccept = ApiUtils.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // Path Params
            localVarRequestOptions.PathParameters.Add("projectId", ApiUtils.ParameterToString(Configuration,projectId)); // path parameter
            // Placeholder names must match the route below.
            localVarRequestOptions.PathParameters.Add("playerId", ApiUtils.ParameterToString(Configuration,playerId)); // path parameter
            // Operation label for this call.
            localVarRequestOptions.Operation = "CloudSaveDataApi.DeleteProtectedItems";
            // authentication (bearerAuth) required
    if (!String.IsNullOrEmpty(Configuration.AccessToken) && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
    {
     localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
    }
    
            

            // make the HTTP request
            
            var task = this.Client.Delete ("/v1/data/projects/{projectId}/players/{playerId}/protected/items", localVarRequestOptions, this.Configuration, cancellationToken);
            // No response model; success is judged from the status alone.
            return task;
        }

        /// <summary>
        /// Deletes a specific **protected** player item 
        /// </summary>
        /// <remarks>
        /// Queries a specific **protected** player item. Use this API to delete your player's **protected** item values. The Cloud Save Console displays the returned item record values when you preserve the key in your header. 
        /// </remarks>
        /// <exception cref="Unity.Services.Apis.CloudSave.ApiException">Thrown when fails to make API call</exception>
        /// <param name="key">Key name of the item to delete</param>
        /// <param name="projectId">ID of the project in Unity Cloud to which the API connects.</param>
        /// <param name="playerId">The player&#x27;s ID</param>
        /// <param name="writeLock">Optimistic lock to ensure only latest version of data is set. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns></returns>
        public ApiOperation DeleteProtectedItem (string key, string projectId, string playerId, string writeLock = null, CancellationToken cancellationToken = default)
        {
            
            // verify the required parameter 'key' is set
            if (key == null){
                    // key is checked first, so it is the one reported when several ids are null.
                    return new ApiOperation(new ApiResponse { StatusCode = -1, ErrorText = "Missing required parameter 'key' when calling CloudSaveDataApi.DeleteProtectedItem", ErrorType=ApiErrorType.InvalidParameters });
            }
            // verify the required parameter 'projectId' is set
            if (projectId == null){
                    return new ApiOperation(new ApiResponse { StatusCode = -1, ErrorText = "Missing required parameter 'projectId' when calling CloudSaveDataApi.DeleteProtectedItem", ErrorType=ApiErrorType.InvalidParameters });
            }
            // verify the required parameter 'playerId' is set
            if (playerId == null){
                    return new ApiOperation(new ApiResponse { StatusCode = -1, ErrorText = "Missing required parameter 'playerId' when calling CloudSaveDataApi.DeleteProtectedItem", ErrorType=ApiErrorType.InvalidParameters });
            }
            
            // Single protected item, picked by {key}.
            var localVarRequestOptions = new ApiRequestOptions();
            string[] localVarHttpHeaderAccepts = new string[] {
                    "application/problem+json"
                };

            string[] localVarHttpHeaderContentTypes = new string[] {
                };
            string localVarHttpContentType = ApiUtils.SelectHeaderContentType(localVarHttpHeaderContentTypes);
            if (localVarHttpContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);
            string localVarHttpHeaderAccept = ApiUtils.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // Path Params
            localVarRequestOptions.PathParameters.Add("key", ApiUtils.ParameterToString(Configuration,key)); // path parameter
            // The key, projectId and playerId names must match the placeholders in the route
            // below.
            localVarRequestOptions.PathParameters.Add("projectId", ApiUtils.ParameterToString(Configuration,projectId)); // path parameter
            localVarRequestOptions.PathParameters.Add("playerId", ApiUtils.ParameterToString(Configuration,playerId)); // path parameter
            // Query Params
            if(writeLock != null) { localVarRequestOptions.QueryParameters.Add(ApiUtils.ParameterToMultiMap (Configuration, "", "writeLock", writeLock));}
            // writeLock is added only when non-null.
            localVarRequestOptions.Operation = "CloudSaveDataApi.DeleteProtectedItem";
            // authentication (bearerAuth) required
    if (!String.IsNullOrEmpty(Configuration.AccessToken) && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
    {
     localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
    }
    
            

            // make the HTTP request
            
            var task = this.Client.Delete ("/v1/data/projects/{projectId}/players/{playerId}/protected/items/{key}", localVarRequestOptions, this.Configuration, cancellationToken);
            // DELETE on /protected/items/{key}.
            return task;
        }

        /// <summary>
        /// Gets **protected** player keys. 
        /// </summary>
        /// <remarks>
        /// Retrieves a list of keys for a player stored in the Cloud Save service. Use this API to retrieve your player's **protected** items keys. 
        /// </remarks>
        /// <exception cref="Unity.Services.Apis.CloudSave.ApiException">Thrown when fails to make API call</exception>
        /// <param name="projectId">ID of the project in Unity Cloud to which the API connects.</param>
        /// <param name="playerId">The player&#x27;s ID</param>
        /// <param name="after">The index of a fetched item. This is to paginate the fetch requests processed by the Cloud Save service.. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>ApiOperation<GetKeysResponse></returns>
        public ApiOperation<GetKeysResponse> GetProtectedKeys (string projectId, string playerId, string after = null, CancellationToken cancellationToken = default)
        {
            
            // verify the required parameter 'projectId' is set
            if (projectId == null){
                    // Rejected locally with StatusCode -1 before any request is built.
                    return new ApiOperation<GetKeysResponse>(new ApiResponse<GetKeysResponse> { StatusCode = -1, ErrorText = "Missing required parameter 'projectId' when calling CloudSaveDataApi.GetProtectedKeys", ErrorType=ApiErrorType.InvalidParameters });
            }
            // verify the required parameter 'playerId' is set
            if (playerId == null){
                    // Checked after projectId, so when both are null the error names projectId.
                    return new ApiOperation<GetKeysResponse>(new ApiResponse<GetKeysResponse> { StatusCode = -1, ErrorText = "Missing required parameter 'playerId' when calling CloudSaveDataApi.GetProtectedKeys", ErrorType=ApiErrorType.InvalidParameters });
            }
            
            // Lists protected key names, paged by after.
            var localVarRequestOptions = new ApiRequestOptions();
            string[] localVarHttpHeaderAccepts = new string[] {
                    "application/json",
        "application/problem+json"
                };

            string[] localVarHttpHeaderContentTypes = new string[] {
                };
            string localVarHttpContentType = ApiUtils.SelectHeaderContentType(localVarHttpHeaderContentTypes);
            if (localVarHttpContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);
            string localVarHttpHeaderAccept = ApiUtils.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // Path Params
            localVarRequestOptions.PathParameters.Add("projectId", ApiUtils.ParameterToString(Configuration,projectId)); // path parameter
            // Placeholder names must match the route below.
            localVarRequestOptions.PathParameters.Add("playerId", ApiUtils.ParameterToString(Configuration,playerId)); // path parameter
            // Query Params
            if(after != null) { localVarRequestOptions.QueryParameters.Add(ApiUtils.ParameterToMultiMap (Configuration, "", "after", after));}
            // after is sent only when non-null.
            localVarRequestOptions.Operation = "CloudSaveDataApi.GetProtectedKeys";
            // authentication (bearerAuth) required
    if (!String.IsNullOrEmpty(Configuration.AccessToken) && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
    {
     localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
    }
    
            
            // authentication (unityAuth) required
    if (!String.IsNullOrEmpty(Configuration.AccessToken) && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
    {
     localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
    }
    
            

            // make the HTTP request
            
            var task = this.Client.Get<GetKeysResponse> ("/v1/data/projects/{projectId}/players/{playerId}/protected/keys", localVarRequestOptions, this.Configuration, cancellationToken);
            // GET on /protected/keys.
            return task;
        }

        /// <summary>
        /// Sets **protected** player items. 
        /// </summary>
        /// <remarks>
        /// Sets the player's protected item values as a batch. Use this API to store a batch of your player's protected item values. 
        /// </remarks>
        /// <exception cref="Unity.Services.Apis.CloudSave.ApiException">Thrown when fails to make API call</exception>
        /// <param name="projectId">ID of the project in Unity Cloud to which the API connects.</param>
        /// <param name="playerId">The player&#x27;s ID</param>
        /// <param name="setItemBatchBody">Request object containing a batch of player items to set. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>ApiOperation<SetItemBatchResponse></returns>
        public ApiOperation<SetItemBatchResponse> SetProtectedItemBatch (string projectId, string playerId, SetItemBatchBody setItemBatchBody = null, CancellationToken cancellationToken = default)
        {
            
            // verify the required parameter 'projectId' is set
            if (projectId == null){
                    // Rejected locally with StatusCode -1; no partial batch is sent.
                    return new ApiOperation<SetItemBatchResponse>(new ApiResponse<SetItemBatchResponse> { StatusCode = -1, ErrorText = "Missing required parameter 'projectId' when calling CloudSaveDataApi.SetProtectedItemBatch", ErrorType=ApiErrorType.InvalidParameters });
            }
            // verify the required parameter 'playerId' is set
            if (playerId == null){
                    // Checked after projectId, so when both are null the error names projectId.
                    return new ApiOperation<SetItemBatchResponse>(new ApiResponse<SetItemBatchResponse> { StatusCode = -1, ErrorText = "Missing required parameter 'playerId' when calling CloudSaveDataApi.SetProtectedItemBatch", ErrorType=ApiErrorType.InvalidParameters });
            }
            
            // One POST carries the whole protected batch.
            var localVarRequestOptions = new ApiRequestOptions();
            string[] localVarHttpHeaderAccepts = new string[] {
                    "application/json",
        "application/problem+json"
                };

            string[] localVarHttpHeaderContentTypes = new string[] {
        "application/json"
                };
            string localVarHttpContentType = ApiUtils.SelectHeaderContentType(localVarHttpHeaderContentTypes);
            if (localVarHttpContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);
            string localVarHttpHeaderAccept = ApiUtils.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // Path Params
            localVarRequestOptions.PathParameters.Add("projectId", ApiUtils.ParameterToString(Configuration,projectId)); // path parameter
            // Placeholder names must match the route below.
            localVarRequestOptions.PathParameters.Add("playerId", ApiUtils.ParameterToString(Configuration,playerId)); // path parameter
            // Body Param
            localVarRequestOptions.Data = setItemBatchBody;
            // A null batch body is passed through unchanged.
            localVarRequestOptions.Operation = "CloudSaveDataApi.SetProtectedItemBatch";
            // authentication (bearerAuth) required
    if (!String.IsNullOrEmpty(Configuration.AccessToken) && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
    {
     localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
    }
    
            

            // make the HTTP request
            
            var task = this.Client.Post<SetItemBatchResponse> ("/v1/data/projects/{projectId}/players/{playerId}/protected/item-batch", localVarRequestOptions, this.Configuration, cancellationToken);
            // /protected/item-batch.
            return task;
        }

        /// <summary>
        /// Gets **protected** player items  
        /// </summary>
        /// <remarks>
        /// Query **protected** items WITHOUT authorization constraints. 
        /// </remarks>
        /// <exception cref="Unity.Services.Apis.CloudSave.ApiException">Thrown when fails to make API call</exception>
        /// <param name="projectId">ID of the project in Unity Cloud to which the API connects.</param>
        /// <param name="queryIndexBody">Request object containing a query with index filters. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>ApiOperation<QueryIndexResponse></returns>
        public ApiOperation<QueryIndexResponse> QueryProtectedPlayerData (string projectId, QueryIndexBody queryIndexBody = null, CancellationToken cancellationToken = default)
        {
            
            // verify the required parameter 'projectId' is set
            if (projectId == null){
                    // Only projectId is checked; the route has no player segment.
                    return new ApiOperation<QueryIndexResponse>(new ApiResponse<QueryIndexResponse> { StatusCode = -1, ErrorText = "Missing required parameter 'projectId' when calling CloudSaveDataApi.QueryProtectedPlayerData", ErrorType=ApiErrorType.InvalidParameters });
            }
            
            // Filters travel in the JSON body.
            var localVarRequestOptions = new ApiRequestOptions();
            string[] localVarHttpHeaderAccepts = new string[] {
                    "application/json",
        "application/problem+json"
                };

            string[] localVarHttpHeaderContentTypes = new string[] {
        "application/json"
                };
            string localVarHttpContentType = ApiUtils.SelectHeaderContentType(localVarHttpHeaderContentTypes);
            if (localVarHttpContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);
            string localVarHttpHeaderAccept = ApiUtils.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // Path Params
            localVarRequestOptions.PathParameters.Add("projectId", ApiUtils.ParameterToString(Configuration,projectId)); // path parameter
            // Body Param
            localVarRequestOptions.Data = queryIndexBody;
            // Only the bearer block runs for this call.
            localVarRequestOptions.Operation = "CloudSaveDataApi.QueryProtectedPlayerData";
            // authentication (bearerAuth) required
    if (!String.IsNullOrEmpty(Configuration.AccessToken) && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
    {
     localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
    }
    
            

            // make the HTTP request
            
            var task = this.Client.Post<QueryIndexResponse> ("/v1/data/projects/{projectId}/players/protected/query", localVarRequestOptions, this.Configuration, cancellationToken);
            // Route /players/protected/query spans all players.
            return task;
        }

        /// <summary>
        /// Gets **custom** player items. 
        /// </summary>
        /// <remarks>
        /// Queries  the **custom** item(s) values for a player. Use this API to fetch your player's custom item values. 
        /// </remarks>
        /// <exception cref="Unity.Services.Apis.CloudSave.ApiException">Thrown when fails to make API call</exception>
        /// <param name="projectId">ID of the project in Unity Cloud to which the API connects.</param>
        /// <param name="customId">Custom Item ID</param>
        /// <param name="keys">The keys of the items to get from the Cloud Save service. (optional)</param>
        /// <param name="after">The index of a fetched item. This is to paginate the fetch requests processed by the Cloud Save service.. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>ApiOperation<GetItemsResponse></returns>
        public ApiOperation<GetItemsResponse> GetCustomItems (string projectId, string customId, List<string> keys = null, string after = null, CancellationToken cancellationToken = default)
        {
            
            // verify the required parameter 'projectId' is set
            if (projectId == null){
                    // Rejected locally with StatusCode -1 before any request is built.
                    return new ApiOperation<GetItemsResponse>(new ApiResponse<GetItemsResponse> { StatusCode = -1, ErrorText = "Missing required parameter 'projectId' when calling CloudSaveDataApi.GetCustomItems", ErrorType=ApiErrorType.InvalidParameters });
            }
            // verify the required parameter 'customId' is set
            if (customId == null){
                    // customId takes the place of playerId; the route is keyed by custom record,
                    // not by player.
                    return new ApiOperation<GetItemsResponse>(new ApiResponse<GetItemsResponse> { StatusCode = -1, ErrorText = "Missing required parameter 'customId' when calling CloudSaveDataApi.GetCustomItems", ErrorType=ApiErrorType.InvalidParameters });
            }
            
            // Same query options as GetItems: keys and after.
            var localVarRequestOptions = new ApiRequestOptions();
            string[] localVarHttpHeaderAccepts = new string[] {
                    "application/json",
        "application/problem+json"
                };

            string[] localVarHttpHeaderContentTypes = new string[] {
                };
            string localVarHttpContentType = ApiUtils.SelectHeaderContentType(localVarHttpHeaderContentTypes);
            if (localVarHttpContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);
            string localVarHttpHeaderAccept = ApiUtils.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // Path Params
            localVarRequestOptions.PathParameters.Add("projectId", ApiUtils.ParameterToString(Configuration,projectId)); // path parameter
            // The name must match {customId} in the route below.
            localVarRequestOptions.PathParameters.Add("customId", ApiUtils.ParameterToString(Configuration,customId)); // path parameter
            // Query Params
            if(keys != null) { localVarRequestOptions.QueryParameters.Add(ApiUtils.ParameterToMultiMap (Configuration, "multi", "keys", keys));}
    // after is sent only when non-null.
    if(after != null) { localVarRequestOptions.QueryParameters.Add(ApiUtils.ParameterToMultiMap (Configuration, "", "after", after));}
            // Operation label for this call.
            localVarRequestOptions.Operation = "CloudSaveDataApi.GetCustomItems";
            // authentication (bearerAuth) required
    if (!String.IsNullOrEmpty(Configuration.AccessToken) && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
    {
     localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
    }
    
            
            // authentication (unityAuth) required
    if (!String.IsNullOrEmpty(Configuration.AccessToken) && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
    {
     localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
    }
    
            

            // make the HTTP request
            
            var task = this.Client.Get<GetItemsResponse> ("/v1/data/projects/{projectId}/custom/{customId}/items", localVarRequestOptions, this.Configuration, cancellationToken);
            // GET on /custom/{customId}/items.
            return task;
        }

        /// <summary>
        /// Sets **custom** player items. 
        /// </summary>
        /// <remarks>
        /// Sets the player's custom item values. Use this API to store your player's custom item values. 
        /// </remarks>
        /// <exception cref="Unity.Services.Apis.CloudSave.ApiException">Thrown when fails to make API call</exception>
        /// <param name="projectId">ID of the project in Unity Cloud to which the API connects.</param>
        /// <param name="customId">Custom Item ID</param>
        /// <param name="setItemBody">List of the new key/value pairs and options for get and set operations. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>ApiOperation<SetItemResponse></returns>
        public ApiOperation<SetItemResponse> SetCustomItem (string projectId, string customId, SetItemBody setItemBody = null, CancellationToken cancellationToken = default)
        {
            
            // verify the required parameter 'projectId' is set
            if (projectId == null){
                    // Rejected locally with StatusCode -1; nothing is written.
                    return new ApiOperation<SetItemResponse>(new ApiResponse<SetItemResponse> { StatusCode = -1, ErrorText = "Missing required parameter 'projectId' when calling CloudSaveDataApi.SetCustomItem", ErrorType=ApiErrorType.InvalidParameters });
            }
            // verify the required parameter 'customId' is set
            if (customId == null){
                    // Checked after projectId, so when both are null the error names projectId.
                    return new ApiOperation<SetItemResponse>(new ApiResponse<SetItemResponse> { StatusCode = -1, ErrorText = "Missing required parameter 'customId' when calling CloudSaveDataApi.SetCustomItem", ErrorType=ApiErrorType.InvalidParameters });
            }
            
            // Writes to the custom record named by customId.
            var localVarRequestOptions = new ApiRequestOptions();
            string[] localVarHttpHeaderAccepts = new string[] {
                    "application/json",
        "application/problem+json"
                };

            string[] localVarHttpHeaderContentTypes = new string[] {
        "application/json"
                };
            string localVarHttpContentType = ApiUtils.SelectHeaderContentType(localVarHttpHeaderContentTypes);
            if (localVarHttpContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);
            string localVarHttpHeaderAccept = ApiUtils.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // Path Params
            localVarRequestOptions.PathParameters.Add("projectId", ApiUtils.ParameterToString(Configuration,projectId)); // path parameter
            // The name must match {customId} in the route below.
            localVarRequestOptions.PathParameters.Add("customId", ApiUtils.ParameterToString(Configuration,customId)); // path parameter
            // Body Param
            localVarRequestOptions.Data = setItemBody;
            // Only the bearer block runs for this call.
            localVarRequestOptions.Operation = "CloudSaveDataApi.SetCustomItem";
            // authentication (bearerAuth) required
    if (!String.IsNullOrEmpty(Configuration.AccessToken) && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
    {
     localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
    }
    
            

            // make the HTTP request
            
            var task = this.Client.Post<SetItemResponse> ("/v1/data/projects/{projectId}/custom/{customId}/items", localVarRequestOptions, this.Configuration, cancellationToken);
            // POST to /custom/{customId}/items.
            return task;
        }

        /// <summary>
        /// Deletes **custom** player items. 
        /// </summary>
        /// <remarks>
        /// Deletes **custom** items for a player. 
        /// </remarks>
        /// <exception cref="Unity.Services.Apis.CloudSave.ApiException">Thrown when fails to make API call</exception>
        /// <param name="projectId">ID of the project in Unity Cloud to which the API connects.</param>
        /// <param name="customId">Custom Item ID</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns></returns>
        public ApiOperation DeleteCustomItems (string projectId, string customId, CancellationToken cancellationToken = default)
        {
            
            // verify the required parameter 'projectId' is set
            if (projectId == null){
                    // Rejected locally with StatusCode -1; nothing is deleted.
                    return new ApiOperation(new ApiResponse { StatusCode = -1, ErrorText = "Missing required parameter 'projectId' when calling CloudSaveDataApi.DeleteCustomItems", ErrorType=ApiErrorType.InvalidParameters });
            }
            // verify the required parameter 'customId' is set
            if (customId == null){
                    // Checked after projectId, so when both are null the error names projectId.
                    return new ApiOperation(new ApiResponse { StatusCode = -1, ErrorText = "Missing required parameter 'customId' when calling CloudSaveDataApi.DeleteCustomItems", ErrorType=ApiErrorType.InvalidParameters });
            }
            
            // Clears the whole item collection of one custom record.
            var localVarRequestOptions = new ApiRequestOptions();
            string[] localVarHttpHeaderAccepts = new string[] {
                    "application/problem+json"
                };

            string[] localVarHttpHeaderContentTypes = new string[] {
                };
            string localVarHttpContentType = ApiUtils.SelectHeaderContentType(localVarHttpHeaderContentTypes);
            if (localVarHttpContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);
            string localVarHttpHeaderAccept = ApiUtils.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // Path Params
            localVarRequestOptions.PathParameters.Add("projectId", ApiUtils.ParameterToString(Configuration,projectId)); // path parameter
            // The name must match {customId} in the route below.
            localVarRequestOptions.PathParameters.Add("customId", ApiUtils.ParameterToString(Configuration,customId)); // path parameter
            // Operation label for this call.
            localVarRequestOptions.Operation = "CloudSaveDataApi.DeleteCustomItems";
            // authentication (bearerAuth) required
    if (!String.IsNullOrEmpty(Configuration.AccessToken) && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
    {
     localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
    }
    
            

            // make the HTTP request
            
            var task = this.Client.Delete ("/v1/data/projects/{projectId}/custom/{customId}/items", localVarRequestOptions, this.Configuration, cancellationToken);
            // No key segment, so this is the collection-wide delete.
            return task;
        }

        /// <summary>
        /// Deletes **custom** player items 
        /// </summary>
        /// <remarks>
        /// Queries a specific **custom** player item. Use this API to delete your player's **custom** item values. The Cloud Save Console displays the returned item record values when you preserve the key in your header. 
        /// </remarks>
        /// <exception cref="Unity.Services.Apis.CloudSave.ApiException">Thrown when fails to make API call</exception>
        /// <param name="key">Key name of the item to delete</param>
        /// <param name="projectId">ID of the project in Unity Cloud to which the API connects.</param>
        /// <param name="customId">Custom Item ID</param>
        /// <param name="writeLock">Optimistic lock to ensure only latest version of data is set. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns></returns>
        public ApiOperation DeleteCustomItem (string key, string projectId, string customId, string writeLock = null, CancellationToken cancellationToken = default)
        {
            
            // verify the required parameter 'key' is set
            if (key == null){
                    // key is checked first, then projectId, then customId.
                    return new ApiOperation(new ApiResponse { StatusCode = -1, ErrorText = "Missing required parameter 'key' when calling CloudSaveDataApi.DeleteCustomItem", ErrorType=ApiErrorType.InvalidParameters });
            }
            // verify the required parameter 'projectId' is set
            if (projectId == null){
                    return new ApiOperation(new ApiResponse { StatusCode = -1, ErrorText = "Missing required parameter 'projectId' when calling CloudSaveDataApi.DeleteCustomItem", ErrorType=ApiErrorType.InvalidParameters });
            }
            // verify the required parameter 'customId' is set
            if (customId == null){
                    return new ApiOperation(new ApiResponse { StatusCode = -1, ErrorText = "Missing required parameter 'customId' when calling CloudSaveDataApi.DeleteCustomItem", ErrorType=ApiErrorType.InvalidParameters });
            }
            
            // Single item in a custom record, picked by {key}.
            var localVarRequestOptions = new ApiRequestOptions();
            string[] localVarHttpHeaderAccepts = new string[] {
                    "application/problem+json"
                };

            string[] localVarHttpHeaderContentTypes = new string[] {
                };
            string localVarHttpContentType = ApiUtils.SelectHeaderContentType(localVarHttpHeaderContentTypes);
            if (localVarHttpContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);
            string localVarHttpHeaderAccept = ApiUtils.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // Path Params
            localVarRequestOptions.PathParameters.Add("key", ApiUtils.ParameterToString(Configuration,key)); // path parameter
            // The key, projectId and customId names must match the placeholders in the route
            // below.
            localVarRequestOptions.PathParameters.Add("projectId", ApiUtils.ParameterToString(Configuration,projectId)); // path parameter
            localVarRequestOptions.PathParameters.Add("customId", ApiUtils.ParameterToString(Configuration,customId)); // path parameter
            // Query Params
            if(writeLock != null) { localVarRequestOptions.QueryParameters.Add(ApiUtils.ParameterToMultiMap (Configuration, "", "writeLock", writeLock));}
            // writeLock is added only when non-null.
            localVarRequestOptions.Operation = "CloudSaveDataApi.DeleteCustomItem";
            // authentication (bearerAuth) required
    if (!String.IsNullOrEmpty(Configuration.AccessToken) && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
    {
     localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
    }
    
            

            // make the HTTP request
            
            var task = this.Client.Delete ("/v1/data/projects/{projectId}/custom/{customId}/items/{key}", localVarRequestOptions, this.Configuration, cancellationToken);
            // DELETE on /custom/{customId}/items/{key}.
            return task;
        }

        /// <summary>
        /// Gets **custom** player keys. 
        /// </summary>
        /// <remarks>
        /// Retrieves a list of keys for a player stored in the Cloud Save service. Use this API to retrieve your player's **custom** items keys. 
        /// </remarks>
        /// <exception cref="Unity.Services.Apis.CloudSave.ApiException">Thrown when fails to make API call</exception>
        /// <param name="projectId">ID of the project in Unity Cloud to which the API connects.</param>
        /// <param name="customId">Custom Item ID</param>
        /// <param name="after">The index of a fetched item. This is to paginate the fetch requests processed by the Cloud Save service.. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>ApiOperation<GetKeysResponse></returns>
        public ApiOperation<GetKeysResponse> GetCustomKeys (string projectId, string customId, string after = null, CancellationToken cancellationToken = default)
        {
            
            // verify the required parameter 'projectId' is set
            if (projectId == null){
                    // Rejected locally with StatusCode -1 before any request is built.
                    return new ApiOperation<GetKeysResponse>(new ApiResponse<GetKeysResponse> { StatusCode = -1, ErrorText = "Missing required parameter 'projectId' when calling CloudSaveDataApi.GetCustomKeys", ErrorType=ApiErrorType.InvalidParameters });
            }
            // verify the required parameter 'customId' is set
            if (customId == null){
                    // Checked after projectId, so when both are null the error names projectId.
                    return new ApiOperation<GetKeysResponse>(new ApiResponse<GetKeysResponse> { StatusCode = -1, ErrorText = "Missing required parameter 'customId' when calling CloudSaveDataApi.GetCustomKeys", ErrorType=ApiErrorType.InvalidParameters });
            }
            
            // Lists key names of one custom record, paged by after.
            var localVarRequestOptions = new ApiRequestOptions();
            string[] localVarHttpHeaderAccepts = new string[] {
                    "application/json",
        "application/problem+json"
                };

            string[] localVarHttpHeaderContentTypes = new string[] {
                };
            string localVarHttpContentType = ApiUtils.SelectHeaderContentType(localVarHttpHeaderContentTypes);
            if (localVarHttpContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);
            string localVarHttpHeaderAccept = ApiUtils.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // Path Params
            localVarRequestOptions.PathParameters.Add("projectId", ApiUtils.ParameterToString(Configuration,projectId)); // path parameter
            // The name must match {customId} in the route below.
            localVarRequestOptions.PathParameters.Add("customId", ApiUtils.ParameterToString(Configuration,customId)); // path parameter
            // Query Params
            if(after != null) { localVarRequestOptions.QueryParameters.Add(ApiUtils.ParameterToMultiMap (Configuration, "", "after", after));}
            // after is sent only when non-null.
            localVarRequestOptions.Operation = "CloudSaveDataApi.GetCustomKeys";
            // authentication (bearerAuth) required
    if (!String.IsNullOrEmpty(Configuration.AccessToken) && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
    {
     localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
    }
    
            
            // authentication (unityAuth) required
    if (!String.IsNullOrEmpty(Configuration.AccessToken) && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
    {
     localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
    }
    
            

            // make the HTTP request
            
            var task = this.Client.Get<GetKeysResponse> ("/v1/data/projects/{projectId}/custom/{customId}/keys", localVarRequestOptions, this.Configuration, cancellationToken);
            // GET on /custom/{customId}/keys.
            return task;
        }

        /// <summary>
        /// Sets **custom** player items. 
        /// </summary>
        /// <remarks>
        /// Sets the player's custom item values as a batch. Use this API to store a batch of your player's custom item values. 
        /// </remarks>
        /// <exception cref="Unity.Services.Apis.CloudSave.ApiException">Thrown when fails to make API call</exception>
        /// <param name="projectId">ID of the project in Unity Cloud to which the API connects.</param>
        /// <param name="customId">Custom Item ID</param>
        /// <param name="setItemBatchBody">Request object containing a batch of player items to set. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>ApiOperation<SetItemBatchResponse></returns>
        public ApiOperation<SetItemBatchResponse> SetCustomItemBatch (string projectId, string customId, SetItemBatchBody setItemBatchBody = null, CancellationToken cancellationToken = default)
        {
            
            // verify the required parameter 'projectId' is set
            if (projectId == null){
                    // Rejected locally with StatusCode -1; no partial batch is sent.
                    return new ApiOperation<SetItemBatchResponse>(new ApiResponse<SetItemBatchResponse> { StatusCode = -1, ErrorText = "Missing required parameter 'projectId' when calling CloudSaveDataApi.SetCustomItemBatch", ErrorType=ApiErrorType.InvalidParameters });
            }
            // verify the required parameter 'customId' is set
            if (customId == null){
                    // Checked after projectId, so when both are null the error names projectId.
                    return new ApiOperation<SetItemBatchResponse>(new ApiResponse<SetItemBatchResponse> { StatusCode = -1, ErrorText = "Missing required parameter 'customId' when calling CloudSaveDataApi.SetCustomItemBatch", ErrorType=ApiErrorType.InvalidParameters });
            }
            
            // One POST carries the whole batch for the custom record.
            var localVarRequestOptions = new ApiRequestOptions();
            string[] localVarHttpHeaderAccepts = new string[] {
                    "application/json",
        "application/problem+json"
                };

            string[] localVarHttpHeaderContentTypes = new string[] {
        "application/json"
                };
            string localVarHttpContentType = ApiUtils.SelectHeaderContentType(localVarHttpHeaderContentTypes);
            if (localVarHttpContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);
            string localVarHttpHeaderAccept = ApiUtils.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // Path Params
            localVarRequestOptions.PathParameters.Add("projectId", ApiUtils.ParameterToString(Configuration,projectId)); // path parameter
            // The name must match {customId} in the route below.
            localVarRequestOptions.PathParameters.Add("customId", ApiUtils.ParameterToString(Configuration,customId)); // path parameter
            // Body Param
            localVarRequestOptions.Data = setItemBatchBody;
            // A null batch body is passed through unchanged.
            localVarRequestOptions.Operation = "CloudSaveDataApi.SetCustomItemBatch";
            // authentication (bearerAuth) required
    if (!String.IsNullOrEmpty(Configuration.AccessToken) && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
    {
     localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
    }
    
            

            // make the HTTP request
            
            var task = this.Client.Post<SetItemBatchResponse> ("/v1/data/projects/{projectId}/custom/{customId}/item-batch", localVarRequestOptions, this.Configuration, cancellationToken);
            // /custom/{customId}/item-batch.
            return task;
        }

        /// <summary>
        /// Gets **custom** player items  
        /// </summary>
        /// <remarks>
        /// Query **custom** items WITHOUT authorization constraints. 
        /// </remarks>
        /// <exception cref="Unity.Services.Apis.CloudSave.ApiException">Thrown when fails to make API call</exception>
        /// <param name="projectId">ID of the project in Unity Cloud to which the API connects.</param>
        /// <param name="queryIndexBody">Request object containing a query with index filters. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>ApiOperation<QueryIndexResponse></returns>
        public ApiOperation<QueryIndexResponse> QueryDefaultCustomData (string projectId, QueryIndexBody queryIndexBody = null, CancellationToken cancellationToken = default)
        {
            
            // verify the required parameter 'projectId' is set
            if (projectId == null){
                    // Only projectId is checked; the route names no single custom record.
                    return new ApiOperation<QueryIndexResponse>(new ApiResponse<QueryIndexResponse> { StatusCode = -1, ErrorText = "Missing required parameter 'projectId' when calling CloudSaveDataApi.QueryDefaultCustomData", ErrorType=ApiErrorType.InvalidParameters });
            }
            
            // Filters travel in the JSON body.
            var localVarRequestOptions = new ApiRequestOptions();
            string[] localVarHttpHeaderAccepts = new string[] {
                    "application/json",
        "application/problem+json"
                };

            string[] localVarHttpHeaderContentTypes = new string[] {
        "application/json"
                };
            string localVarHttpContentType = ApiUtils.SelectHeaderContentType(localVarHttpHeaderContentTypes);
            if (localVarHttpContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);
            string localVarHttpHeaderAccept = ApiUtils.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // Path Params
            localVarRequestOptions.PathParameters.Add("projectId", ApiUtils.ParameterToString(Configuration,projectId)); // path parameter
            // Body Param
            localVarRequestOptions.Data = queryIndexBody;
            // Operation label for this call.
            localVarRequestOptions.Operation = "CloudSaveDataApi.QueryDefaultCustomData";
            // authentication (bearerAuth) required
    if (!String.IsNullOrEmpty(Configuration.AccessToken) && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
    {
     localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
    }
    
            
            // authentication (unityAuth) required
    if (!String.IsNullOrEmpty(Configuration.AccessToken) && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
    {
     localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
    }
    
            

            // make the HTTP request
            
            var task = this.Client.Post<QueryIndexResponse> ("/v1/data/projects/{projectId}/custom/query", localVarRequestOptions, this.Configuration, cancellationToken);
            // Route /custom/query spans all custom records.
            return task;
        }

        /// <summary>
        /// Gets **private custom** player items. 
        /// </summary>
        /// <remarks>
        /// Queries the **private custom** items for a player. Use this API to fetch your player's private custom item values. Note: using this API requires authorization. 
        /// </remarks>
        /// <exception cref="Unity.Services.Apis.CloudSave.ApiException">Thrown when fails to make API call</exception>
        /// <param name="projectId">ID of the project in Unity Cloud to which the API connects.</param>
        /// <param name="customId">Custom Item ID</param>
        /// <param name="keys">The keys of the items to get from the Cloud Save service. (optional)</param>
        /// <param name="after">The index of a fetched item. This is to paginate the fetch requests processed by the Cloud Save service.. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>ApiOperation<GetItemsResponse></returns>
        public ApiOperation<GetItemsResponse> GetPrivateCustomItems (string projectId, string customId, List<string> keys = null, string after = null, CancellationToken cancellationToken = default)
        {
            
            // verify the required parameter 'projectId' is set
            if (projectId == null){
                    // Rejected locally with StatusCode -1 before any request is built.
                    return new ApiOperation<GetItemsResponse>(new ApiResponse<GetItemsResponse> { StatusCode = -1, ErrorText = "Missing required parameter 'projectId' when calling CloudSaveDataApi.GetPrivateCustomItems", ErrorType=ApiErrorType.InvalidParameters });
            }
            // verify the required parameter 'customId' is set
            if (customId == null){
                    // Checked after projectId, so when both are null the error names projectId.
                    return new ApiOperation<GetItemsResponse>(new ApiResponse<GetItemsResponse> { StatusCode = -1, ErrorText = "Missing required parameter 'customId' when calling CloudSaveDataApi.GetPrivateCustomItems", ErrorType=ApiErrorType.InvalidParameters });
            }
            
            // Same options as GetCustomItems, routed under /private.
            var localVarRequestOptions = new ApiRequestOptions();
            string[] localVarHttpHeaderAccepts = new string[] {
                    "application/json",
        "application/problem+json"
                };

            string[] localVarHttpHeaderContentTypes = new string[] {
                };
            string localVarHttpContentType = ApiUtils.SelectHeaderContentType(localVarHttpHeaderContentTypes);
            if (localVarHttpContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);
            string localVarHttpHeaderAccept = ApiUtils.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // Path Params
            localVarRequestOptions.PathParameters.Add("projectId", ApiUtils.ParameterToString(Configuration,projectId)); // path parameter
            // The name must match {customId} in the route below.
            localVarRequestOptions.PathParameters.Add("customId", ApiUtils.ParameterToString(Configuration,customId)); // path parameter
            // Query Params
            if(keys != null) { localVarRequestOptions.QueryParameters.Add(ApiUtils.ParameterToMultiMap (Configuration, "multi", "keys", keys));}
    // after is sent only when non-null.
    if(after != null) { localVarRequestOptions.QueryParameters.Add(ApiUtils.ParameterToMultiMap (Configuration, "", "after", after));}
            // Only the bearer block runs for this call.
            localVarRequestOptions.Operation = "CloudSaveDataApi.GetPrivateCustomItems";
            // authentication (bearerAuth) required
    if (!String.IsNullOrEmpty(Configuration.AccessToken) && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
    {
     localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
    }
    
            

            // make the HTTP request
            
            var task = this.Client.Get<GetItemsResponse> ("/v1/data/projects/{projectId}/custom/{customId}/private/items", localVarRequestOptions, this.Configuration, cancellationToken);
            // GET on /custom/{customId}/private/items.
            return task;
        }

        /// <summary>
        /// Sets **private custom** player items. 
        /// </summary>
        /// <remarks>
        /// Sets the player's private custom item values. Use this API to store your player's private custom item values. Note: using this API requires authorization. 
        /// </remarks>
        /// <exception cref="Unity.Services.Apis.CloudSave.ApiException">Thrown when fails to make API call</exception>
        /// <param name="projectId">ID of the project in Unity Cloud to which the API connects.</param>
        /// <param name="customId">Custom Item ID</param>
        /// <param name="setItemBody">List of the new key/value pairs and options for get and set operations. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>ApiOperation<SetItemResponse></returns>
        public ApiOperation<SetItemResponse> SetPrivateCustomItem (string projectId, string customId, SetItemBody setItemBody = null, CancellationToken cancellationToken = default)
        {
            
            // verify the required parameter 'projectId' is set
            if (projectId == null){
                    // Rejected locally with StatusCode -1; nothing is written.
                    return new ApiOperation<SetItemResponse>(new ApiResponse<SetItemResponse> { StatusCode = -1, ErrorText = "Missing required parameter 'projectId' when calling CloudSaveDataApi.SetPrivateCustomItem", ErrorType=ApiErrorType.InvalidParameters });
            }
            // verify the required parameter 'customId' is set
            if (customId == null){
                    // Checked after projectId, so when both are null the error names projectId.
                    return new ApiOperation<SetItemResponse>(new ApiResponse<SetItemResponse> { StatusCode = -1, ErrorText = "Missing required parameter 'customId' when calling CloudSaveDataApi.SetPrivateCustomItem", ErrorType=ApiErrorType.InvalidParameters });
            }
            
            // Writes to the private part of the custom record.
            var localVarRequestOptions = new ApiRequestOptions();
            string[] localVarHttpHeaderAccepts = new string[] {
                    "application/json",
        "application/problem+json"
                };

            string[] localVarHttpHeaderContentTypes = new string[] {
        "application/json"
                };
            string localVarHttpContentType = ApiUtils.SelectHeaderContentType(localVarHttpHeaderContentTypes);
            if (localVarHttpContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);
            string localVarHttpHeaderAccept = ApiUtils.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // Path Params
            localVarRequestOptions.PathParameters.Add("projectId", ApiUtils.ParameterToString(Configuration,projectId)); // path parameter
            // The name must match {customId} in the route below.
            localVarRequestOptions.PathParameters.Add("customId", ApiUtils.ParameterToString(Configuration,customId)); // path parameter
            // Body Param
            localVarRequestOptions.Data = setItemBody;
            // Operation label for this call.
            localVarRequestOptions.Operation = "CloudSaveDataApi.SetPrivateCustomItem";
            // authentication (bearerAuth) required
    if (!String.IsNullOrEmpty(Configuration.AccessToken) && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
    {
     localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
    }
    
            

            // make the HTTP request
            
            var task = this.Client.Post<SetItemResponse> ("/v1/data/projects/{projectId}/custom/{customId}/private/items", localVarRequestOptions, this.Configuration, cancellationToken);
            // POST to /custom/{customId}/private/items.
            return task;
        }

        /// <summary>
        /// Deletes **private custom** player items 
        /// </summary>
        /// <remarks>
        /// Deletes a player's specific **private custom** item. Use this endpoint to delete your player's **private, default, protected, public**, or **private custom** item values. If you're accessing or a private custom item, you must designate the specific item within the request parameters. The Cloud Console displays the returned item record values when you preserve the key in your header. Note: using this API requires authorization. 
        /// </remarks>
        /// <exception cref="Unity.Services.Apis.CloudSave.ApiException">Thrown when fails to make API call</exception>
        /// <param name="projectId">ID of the project in Unity Cloud to which the API connects.</param>
        /// <param name="customId">Custom Item ID</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns></returns>
        public ApiOperation DeletePrivateCustomItems (string projectId, string customId, CancellationToken cancellationToken = default)
        {
            
            // verify the required parameter 'projectId' is set
            if (projectId == null){
                    // Rejected locally with StatusCode -1; nothing is deleted.
                    return new ApiOperation(new ApiResponse { StatusCode = -1, ErrorText = "Missing required parameter 'projectId' when calling CloudSaveDataApi.DeletePrivateCustomItems", ErrorType=ApiErrorType.InvalidParameters });
            }
            // verify the required parameter 'customId' is set
            if (customId == null){
                    // Checked after projectId, so when both are null the error names projectId.
                    return new ApiOperation(new ApiResponse { StatusCode = -1, ErrorText = "Missing required parameter 'customId' when calling CloudSaveDataApi.DeletePrivateCustomItems", ErrorType=ApiErrorType.InvalidParameters });
            }
            
            // Clears every private item of the custom record; there is no key segment.
            var localVarRequestOptions = new ApiRequestOptions();
            string[] localVarHttpHeaderAccepts = new string[] {
                    "application/problem+json"
                };

            string[] localVarHttpHeaderContentTypes = new string[] {
                };
            string localVarHttpContentType = ApiUtils.SelectHeaderContentType(localVarHttpHeaderContentTypes);
            if (localVarHttpContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);
            string localVarHttpHeaderAccept = ApiUtils.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // Path Params
            localVarRequestOptions.PathParameters.Add("projectId", ApiUtils.ParameterToString(Configuration,projectId)); // path parameter
            // The name must match {customId} in the route below.
            localVarRequestOptions.PathParameters.Add("customId", ApiUtils.ParameterToString(Configuration,customId)); // path parameter
            // Operation label for this call.
            localVarRequestOptions.Operation = "CloudSaveDataApi.DeletePrivateCustomItems";
            // authentication (bearerAuth) required
    if (!String.IsNullOrEmpty(Configuration.AccessToken) && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
    {
     localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
    }
    
            

            // make the HTTP request
            
            var task = this.Client.Delete ("/v1/data/projects/{projectId}/custom/{customId}/private/items", localVarRequestOptions, this.Configuration, cancellationToken);
            // No response model; only problem+json bodies are expected.
            return task;
        }

        /// <summary>
        /// Deletes**private custom** player item 
        /// </summary>
        /// <remarks>
        /// Queries a specific **private player** item(s). Use this API to delete your player's **private** item values. The Cloud Save Console displays the returned item record values when you preserve the key in your header. Note: using this API requires authorization. 
        /// </remarks>
        /// <exception cref="Unity.Services.Apis.CloudSave.ApiException">Thrown when fails to make API call</exception>
        /// <param name="key">Key name of the item to delete</param>
        /// <param name="projectId">ID of the project in Unity Cloud to which the API connects.</param>
        /// <param name="customId">Custom Item ID</param>
        /// <param name="writeLock">Optimistic lock to ensure only latest version of data is set. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns></returns>
        public ApiOperation DeletePrivateCustomItem (string key, string projectId, string customId, string writeLock = null, CancellationToken cancellationToken = default)
        {
            
            // verify the required parameter 'key' is set
            if (key == null){
                    // key is checked first, then projectId, then customId.
                    return new ApiOperation(new ApiResponse { StatusCode = -1, ErrorText = "Missing required parameter 'key' when calling CloudSaveDataApi.DeletePrivateCustomItem", ErrorType=ApiErrorType.InvalidParameters });
            }
            // verify the required parameter 'projectId' is set
            if (projectId == null){
                    return new ApiOperation(new ApiResponse { StatusCode = -1, ErrorText = "Missing required parameter 'projectId' when calling CloudSaveDataApi.DeletePrivateCustomItem", ErrorType=ApiErrorType.InvalidParameters });
            }
            // verify the required parameter 'customId' is set
            if (customId == null){
                    return new ApiOperation(new ApiResponse { StatusCode = -1, ErrorText = "Missing required parameter 'customId' when calling CloudSaveDataApi.DeletePrivateCustomItem", ErrorType=ApiErrorType.InvalidParameters });
            }
            
            // Single private item, picked by {key}.
            var localVarRequestOptions = new ApiRequestOptions();
            string[] localVarHttpHeaderAccepts = new string[] {
                    "application/problem+json"
                };

            string[] localVarHttpHeaderContentTypes = new string[] {
                };
            string localVarHttpContentType = ApiUtils.SelectHeaderContentType(localVarHttpHeaderContentTypes);
            if (localVarHttpContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);
            string localVarHttpHeaderAccept = ApiUtils.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // Path Params
            localVarRequestOptions.PathParameters.Add("key", ApiUtils.ParameterToString(Configuration,key)); // path parameter
            // The key, projectId and customId names must match the placeholders in the route
            // below.
            localVarRequestOptions.PathParameters.Add("projectId", ApiUtils.ParameterToString(Configuration,projectId)); // path parameter
            localVarRequestOptions.PathParameters.Add("customId", ApiUtils.ParameterToString(Configuration,customId)); // path parameter
            // Query Params
            if(writeLock != null) { localVarRequestOptions.QueryParameters.Add(ApiUtils.ParameterToMultiMap (Configuration, "", "writeLock", writeLock));}
            // writeLock is added only when non-null.
            localVarRequestOptions.Operation = "CloudSaveDataApi.DeletePrivateCustomItem";
            // authentication (bearerAuth) required
    if (!String.IsNullOrEmpty(Configuration.AccessToken) && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
    {
     localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
    }
    
            

            // make the HTTP request
            
            var task = this.Client.Delete ("/v1/data/projects/{projectId}/custom/{customId}/private/items/{key}", localVarRequestOptions, this.Configuration, cancellationToken);
            // DELETE on /custom/{customId}/private/items/{key}.
            return task;
        }

        /// <summary>
        /// Gets **private custom** player keys. 
        /// </summary>
        /// <remarks>
        /// Retrieves a list of keys for a player stored in the Cloud Save service. Use this API to retrieve your player's **private custom** items keys. Note: using this API requires authorization. 
        /// </remarks>
        /// <exception cref="Unity.Services.Apis.CloudSave.ApiException">Thrown when fails to make API call</exception>
        /// <param name="projectId">ID of the project in Unity Cloud to which the API connects.</param>
        /// <param name="customId">Custom Item ID</param>
        /// <param name="after">The index of a fetched item. This is to paginate the fetch requests processed by the Cloud Save service.. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>ApiOperation<GetKeysResponse></returns>
        public ApiOperation<GetKeysResponse> GetPrivateCustomKeys (string projectId, string customId, string after = null, CancellationToken cancellationToken = default)
        {
            
            // verify the required parameter 'projectId' is set
            if (projectId == null){
                    // Rejected locally with StatusCode -1 before any request is built.
                    return new ApiOperation<GetKeysResponse>(new ApiResponse<GetKeysResponse> { StatusCode = -1, ErrorText = "Missing required parameter 'projectId' when calling CloudSaveDataApi.GetPrivateCustomKeys", ErrorType=ApiErrorType.InvalidParameters });
            }
            // verify the required parameter 'customId' is set
            if (customId == null){
                    // Checked after projectId, so when both are null the error names projectId.
                    return new ApiOperation<GetKeysResponse>(new ApiResponse<GetKeysResponse> { StatusCode = -1, ErrorText = "Missing required parameter 'customId' when calling CloudSaveDataApi.GetPrivateCustomKeys", ErrorType=ApiErrorType.InvalidParameters });
            }
            
            // Lists private key names of one custom record, paged by after.
            var localVarRequestOptions = new ApiRequestOptions();
            string[] localVarHttpHeaderAccepts = new string[] {
                    "application/json",
        "application/problem+json"
                };

            string[] localVarHttpHeaderContentTypes = new string[] {
                };
            string localVarHttpContentType = ApiUtils.SelectHeaderContentType(localVarHttpHeaderContentTypes);
            if (localVarHttpContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);
            string localVarHttpHeaderAccept = ApiUtils.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // Path Params
            localVarRequestOptions.PathParameters.Add("projectId", ApiUtils.ParameterToString(Configuration,projectId)); // path parameter
            // The name must match {customId} in the route below.
            localVarRequestOptions.PathParameters.Add("customId", ApiUtils.ParameterToString(Configuration,customId)); // path parameter
            // Query Params
            if(after != null) { localVarRequestOptions.QueryParameters.Add(ApiUtils.ParameterToMultiMap (Configuration, "", "after", after));}
            // after is sent only when non-null.
            localVarRequestOptions.Operation = "CloudSaveDataApi.GetPrivateCustomKeys";
            // authentication (bearerAuth) required
    if (!String.IsNullOrEmpty(Configuration.AccessToken) && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
    {
     localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
    }
    
            

            // make the HTTP request
            
            var task = this.Client.Get<GetKeysResponse> ("/v1/data/projects/{projectId}/custom/{customId}/private/keys", localVarRequestOptions, this.Configuration, cancellationToken);
            // GET on /custom/{customId}/private/keys.
            return task;
        }

        /// <summary>
        /// Sets a batch of **private custom** player items. 
        /// </summary>
        /// <remarks>
        /// Sets the player's private custom item values using a batch. Use this API to store a batch of your player's private custom item values. 
        /// </remarks>
        /// <exception cref="Unity.Services.Apis.CloudSave.ApiException">Thrown when fails to make API call</exception>
        /// <param name="projectId">ID of the project in Unity Cloud to which the API connects.</param>
        /// <param name="customId">Custom Item ID</param>
        /// <param name="setItemBatchBody">Request object containing a batch of player items to set. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>ApiOperation<SetItemBatchResponse></returns>
        public ApiOperation<SetItemBatchResponse> SetPrivateCustomItemBatch (string projectId, string customId, SetItemBatchBody setItemBatchBody = null, CancellationToken cancellationToken = default)
        {
            
            // verify the required parameter 'projectId' is set
            if (projectId == null){
                    // Rejected locally with StatusCode -1; no partial batch is sent.
                    return new ApiOperation<SetItemBatchResponse>(new ApiResponse<SetItemBatchResponse> { StatusCode = -1, ErrorText = "Missing required parameter 'projectId' when calling CloudSaveDataApi.SetPrivateCustomItemBatch", ErrorType=ApiErrorType.InvalidParameters });
            }
            // verify the required parameter 'customId' is set
            if (customId == null){
                    // Checked after projectId, so when both are null the error names projectId.
                    return new ApiOperation<SetItemBatchResponse>(new ApiResponse<SetItemBatchResponse> { StatusCode = -1, ErrorText = "Missing required parameter 'customId' when calling CloudSaveDataApi.SetPrivateCustomItemBatch", ErrorType=ApiErrorType.InvalidParameters });
            }
            
            // One POST carries the whole private batch.
            var localVarRequestOptions = new ApiRequestOptions();
            string[] localVarHttpHeaderAccepts = new string[] {
                    "application/json",
        "application/problem+json"
                };

            string[] localVarHttpHeaderContentTypes = new string[] {
        "application/json"
                };
            string localVarHttpContentType = ApiUtils.SelectHeaderContentType(localVarHttpHeaderContentTypes);
            if (localVarHttpContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);
            string localVarHttpHeaderAccept = ApiUtils.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // Path Params
            localVarRequestOptions.PathParameters.Add("projectId", ApiUtils.ParameterToString(Configuration,projectId)); // path parameter
            // The name must match {customId} in the route below.
            localVarRequestOptions.PathParameters.Add("customId", ApiUtils.ParameterToString(Configuration,customId)); // path parameter
            // Body Param
            localVarRequestOptions.Data = setItemBatchBody;
            // A null batch body is passed through unchanged.
            localVarRequestOptions.Operation = "CloudSaveDataApi.SetPrivateCustomItemBatch";
            // authentication (bearerAuth) required
    if (!String.IsNullOrEmpty(Configuration.AccessToken) && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
    {
     localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
    }
    
            

            // make the HTTP request
            
            var task = this.Client.Post<SetItemBatchResponse> ("/v1/data/projects/{projectId}/custom/{customId}/private/item-batch", localVarRequestOptions, this.Configuration, cancellationToken);
            // /custom/{customId}/private/item-batch.
            return task;
        }

        /// <summary>
        /// Gets **private custom** player items  
        /// </summary>
        /// <remarks>
        /// Query **private custom** items WITHOUT authorization constraints. 
        /// </remarks>
        /// <exception cref="Unity.Services.Apis.CloudSave.ApiException">Thrown when fails to make API call</exception>
        /// <param name="projectId">ID of the project in Unity Cloud to which the API connects.</param>
        /// <param name="queryIndexBody">Request object containing a query with index filters. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>ApiOperation<QueryIndexResponse></returns>
        public ApiOperation<QueryIndexResponse> QueryPrivateCustomData (string projectId, QueryIndexBody queryIndexBody = null, CancellationToken cancellationToken = default)
        {
            
            // verify the required parameter 'projectId' is set
            if (projectId == null){
                    // Only projectId is checked; the route names no single custom record.
                    return new ApiOperation<QueryIndexResponse>(new ApiResponse<QueryIndexResponse> { StatusCode = -1, ErrorText = "Missing required parameter 'projectId' when calling CloudSaveDataApi.QueryPrivateCustomData", ErrorType=ApiErrorType.InvalidParameters });
            }
            
            // Filters travel in the JSON body.
            var localVarRequestOptions = new ApiRequestOptions();
            string[] localVarHttpHeaderAccepts = new string[] {
                    "application/json",
        "application/problem+json"
                };

            string[] localVarHttpHeaderContentTypes = new string[] {
        "application/json"
                };
            string localVarHttpContentType = ApiUtils.SelectHeaderContentType(localVarHttpHeaderContentTypes);
            if (localVarHttpContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);
            string localVarHttpHeaderAccept = ApiUtils.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // Path Params
            localVarRequestOptions.PathParameters.Add("projectId", ApiUtils.ParameterToString(Configuration,projectId)); // path parameter
            // Body Param
            localVarRequestOptions.Data = queryIndexBody;
            // Only the bearer block runs for this call.
            localVarRequestOptions.Operation = "CloudSaveDataApi.QueryPrivateCustomData";
            // authentication (bearerAuth) required
    if (!String.IsNullOrEmpty(Configuration.AccessToken) && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
    {
     localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
    }
    
            

            // make the HTTP request
            
            var task = this.Client.Post<QueryIndexResponse> ("/v1/data/projects/{projectId}/custom/private/query", localVarRequestOptions, this.Configuration, cancellationToken);
            // Route /custom/private/query spans the private parts of all custom records.
            return task;
        }

    }
}
