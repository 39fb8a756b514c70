/*
 * Wraps four player currency endpoints of the Economy service: reading a player's balances, and
 * setting, incrementing or decrementing the balance of one currency. Each operation first checks
 * its required arguments and, on the first null one, returns a failed ApiOperation without
 * contacting the server. Otherwise it fills a fresh ApiRequestOptions with headers, path values,
 * optional query values and, for writes, a body. It then hands that to the IApiClient together
 * with the instance's Configuration. Client and Configuration are set once in a constructor and
 * read by every call, so one instance sends all its requests with one base path and access token
 * source.
 */
using System;
using System.Threading;

namespace Unity.Services.Apis.Economy
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public class EconomyCurrenciesApi : IEconomyCurrenciesApi, IApiAccessor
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
        /// Initializes a new instance of the <see cref="EconomyCurrenciesApi"/> class
        /// using ApiClient
        /// </summary>
        /// <param name="apiClient"> an instance of ApiClient (not null)</param>
        public EconomyCurrenciesApi(IApiClient apiClient)
        {
            // The constructors throw on null, unlike the operation methods, which report missing
            // arguments through a returned error result; without this check a null client would
            // only fail later, with a NullReferenceException on the first operation call.
            if (apiClient == null) throw new ArgumentNullException("apiClient");
            
            // The property has only a getter, so this client stays fixed for the life of the
            // instance and every operation sends through it.
            Client = apiClient;
            // Only BasePath is set on this new configuration. Each operation reads AccessToken
            // from it and adds a Bearer header only when that value is non-empty, so callers who
            // need a token or other settings should use the two-argument constructor.
            Configuration = new ApiConfiguration{ BasePath = "https://economy.services.api.unity.com" };
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="EconomyCurrenciesApi"/> class
        /// using ApiClient and IApiConfiguration
        /// </summary>
        /// <param name="apiClient"> an instance of ApiClient (not null)</param>
        /// <param name="apiConfiguration"> an instance of Configuration (not null)</param>
        public EconomyCurrenciesApi(IApiClient apiClient, IApiConfiguration apiConfiguration)
        {
            // The client is checked first, so when both arguments are null the exception names
            // apiClient.
            if (apiClient == null) throw new ArgumentNullException("apiClient");
            if (apiConfiguration == null) throw new ArgumentNullException("apiConfiguration");
            
            // The checks come before any assignment, and a thrown exception means no instance is
            // produced at all.
            Client = apiClient;
            // The caller's configuration is kept by reference, not copied. Any change made to that
            // object afterwards, such as a new access token, is therefore seen by later calls on
            // this instance.
            Configuration = apiConfiguration;
        }

        /// <summary>
        /// Gets the base path of the API client.
        /// </summary>
        /// <value>The base path</value>
        public string GetBasePath() => this.Configuration.BasePath;

        /// <summary>
        /// Operation GetPlayerCurrencies
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="playerId"></param>
        /// <param name="configAssignmentHash"> (optional)</param>
        /// <param name="unityInstallationId"> (optional)</param>
        /// <param name="analyticsUserId"> (optional)</param>
        /// <param name="after"> (optional)</param>
        /// <param name="limit"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>ApiOperation of PlayerCurrencyBalanceResponse</returns>
        public ApiOperation<PlayerCurrencyBalanceResponse> GetPlayerCurrencies (string projectId, string playerId, string configAssignmentHash = null, string unityInstallationId = null, string analyticsUserId = null, string after = null, int? limit = null, CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'projectId' is set
            if (projectId == null)
            {
                // StatusCode -1 lies outside the range of real HTTP status codes, so a caller can
                // tell this locally built failure from a server reply. InvalidParameters
                // classifies it, and no request is sent.
                return new ApiOperation<PlayerCurrencyBalanceResponse>(new ApiResponse<PlayerCurrencyBalanceResponse>
                {
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'projectId' when calling EconomyCurrenciesApi.GetPlayerCurrencies",
                    ErrorType = ApiErrorType.InvalidParameters
                });
            }
            
            // verify the required parameter 'playerId' is set
            if (playerId == null)
            {
                // playerId is checked only after projectId, so when both are null the result names
                // projectId alone.
                return new ApiOperation<PlayerCurrencyBalanceResponse>(new ApiResponse<PlayerCurrencyBalanceResponse>
                {
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'playerId' when calling EconomyCurrenciesApi.GetPlayerCurrencies",
                    ErrorType = ApiErrorType.InvalidParameters
                });
            }
            
            // A new options object is made on every call, so headers and parameters from one
            // request can never carry over into another, even when one instance is used for many
            // calls.
            var localVarRequestOptions = new ApiRequestOptions();
            
            // The list is empty because this GET sends no body.
            string[] _contentTypes = new string[] {
            };
            // Both a normal JSON reply and a problem+json error body are declared acceptable.
            string[] _accepts = new string[] {
                "application/json",
                "application/problem+json"
            };
            
            // With an empty list the helper may yield null, and the check below then leaves
            // Content-Type out entirely instead of adding a null header.
            var contentType = ApiUtils.SelectHeaderContentType(_contentTypes);
            if (contentType != null)
            {
                localVarRequestOptions.HeaderParameters.Add("Content-Type", contentType);
            }

            // The Accept header is added only when the helper returns a value, following the same
            // rule as Content-Type.
            var accept = ApiUtils.SelectHeaderAccept(_accepts);
            if (accept != null)
            {
                localVarRequestOptions.HeaderParameters.Add("Accept", accept);
            }

            // path parameters
            localVarRequestOptions.PathParameters.Add("projectId", ApiUtils.ParameterToString(Configuration, projectId)); // path parameter
            // The keys added here must match the brace names in the route template passed to
            // Client.Get below, so a rename on one side has to be made on the other as well.
            localVarRequestOptions.PathParameters.Add("playerId", ApiUtils.ParameterToString(Configuration, playerId)); // path parameter
            // query parameters
            if (configAssignmentHash != null)
            {
                // Optional query values are added only when not null. An empty string is still
                // non-null and is therefore sent.
                localVarRequestOptions.QueryParameters.Add(ApiUtils.ParameterToMultiMap(Configuration, "", "configAssignmentHash", configAssignmentHash)); // query parameter
            }
            // after, limit and configAssignmentHash are each tested on their own, so any
            // combination of them may appear in the query.
            if (after != null)
            {
                localVarRequestOptions.QueryParameters.Add(ApiUtils.ParameterToMultiMap(Configuration, "", "after", after)); // query parameter
            }
            // limit is a nullable int, so only null leaves it out. A limit of 0 or a negative
            // number is still added and passed on to the server as given.
            if (limit != null)
            {
                localVarRequestOptions.QueryParameters.Add(ApiUtils.ParameterToMultiMap(Configuration, "", "limit", limit)); // query parameter
            }
            // header parameters
            if (unityInstallationId != null)
            {
                // The two optional headers go out under the names unity-installation-id and
                // analytics-user-id, and only when a non-null value is given.
                localVarRequestOptions.HeaderParameters.Add("unity-installation-id", ApiUtils.ParameterToString(Configuration, unityInstallationId)); // header parameter
            }            // header parameters
            // The comment on the line above shares a line with the closing brace; the analytics
            // header is handled independently of the installation header.
            if (analyticsUserId != null)
            {
                localVarRequestOptions.HeaderParameters.Add("analytics-user-id", ApiUtils.ParameterToString(Configuration, analyticsUserId)); // header parameter
            }
            // authentication (service_auth) required
            localVarRequestOptions.Operation = "EconomyCurrenciesApi.GetPlayerCurrencies";

            // A Bearer header is added only when AccessToken is neither null nor empty and no
            // Authorization entry exists yet, so an Authorization header already in the options
            // takes precedence. For a token value T the header reads "Bearer T".
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) &&
                !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }

            // The ApiOperation from the client is returned as is. This method neither waits for it
            // nor inspects it, and the cancellation token is simply passed through.
            return Client.Get<PlayerCurrencyBalanceResponse>("/v2/projects/{projectId}/players/{playerId}/currencies", localVarRequestOptions, Configuration, cancellationToken);
        }
        /// <summary>
        /// Operation SetPlayerCurrencyBalance
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="playerId"></param>
        /// <param name="currencyId"></param>
        /// <param name="currencyBalanceRequest"></param>
        /// <param name="configAssignmentHash"> (optional)</param>
        /// <param name="unityInstallationId"> (optional)</param>
        /// <param name="analyticsUserId"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>ApiOperation of CurrencyBalanceResponse</returns>
        public ApiOperation<CurrencyBalanceResponse> SetPlayerCurrencyBalance (string projectId, string playerId, string currencyId, CurrencyBalanceRequest currencyBalanceRequest, string configAssignmentHash = null, string unityInstallationId = null, string analyticsUserId = null, CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'projectId' is set
            if (projectId == null)
            {
                // The four required arguments are checked in the order projectId, playerId,
                // currencyId, currencyBalanceRequest. Only the first null one is reported.
                return new ApiOperation<CurrencyBalanceResponse>(new ApiResponse<CurrencyBalanceResponse>
                {
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'projectId' when calling EconomyCurrenciesApi.SetPlayerCurrencyBalance",
                    ErrorType = ApiErrorType.InvalidParameters
                });
            }
            
            // verify the required parameter 'playerId' is set
            if (playerId == null)
            {
                // As in the other operations, a missing playerId yields status -1 and
                // InvalidParameters, and nothing is sent.
                return new ApiOperation<CurrencyBalanceResponse>(new ApiResponse<CurrencyBalanceResponse>
                {
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'playerId' when calling EconomyCurrenciesApi.SetPlayerCurrencyBalance",
                    ErrorType = ApiErrorType.InvalidParameters
                });
            }
            
            // verify the required parameter 'currencyId' is set
            if (currencyId == null)
            {
                // currencyId is required here because it selects the single currency whose balance
                // is written, and it fills the third path placeholder.
                return new ApiOperation<CurrencyBalanceResponse>(new ApiResponse<CurrencyBalanceResponse>
                {
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'currencyId' when calling EconomyCurrenciesApi.SetPlayerCurrencyBalance",
                    ErrorType = ApiErrorType.InvalidParameters
                });
            }
            
            // verify the required parameter 'currencyBalanceRequest' is set
            if (currencyBalanceRequest == null)
            {
                // A null body object is caught here rather than being sent as an empty request.
                return new ApiOperation<CurrencyBalanceResponse>(new ApiResponse<CurrencyBalanceResponse>
                {
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'currencyBalanceRequest' when calling EconomyCurrenciesApi.SetPlayerCurrencyBalance",
                    ErrorType = ApiErrorType.InvalidParameters
                });
            }
            
            // Fresh options for this call only, as in GetPlayerCurrencies.
            var localVarRequestOptions = new ApiRequestOptions();
            
            // This write carries a body, so unlike the GET it declares JSON as its content type.
            string[] _contentTypes = new string[] {
                "application/json"
            };
            // The same two accept types as the read operation, covering success and problem+json
            // error replies.
            string[] _accepts = new string[] {
                "application/json",
                "application/problem+json"
            };
            
            // With one entry in the list, the content type is expected to be the JSON type. The
            // null check still guards the header add.
            var contentType = ApiUtils.SelectHeaderContentType(_contentTypes);
            if (contentType != null)
            {
                localVarRequestOptions.HeaderParameters.Add("Content-Type", contentType);
            }

            // The Accept header follows the same null rule as in the read operation.
            var accept = ApiUtils.SelectHeaderAccept(_accepts);
            if (accept != null)
            {
                localVarRequestOptions.HeaderParameters.Add("Accept", accept);
            }

            // path parameters
            localVarRequestOptions.PathParameters.Add("projectId", ApiUtils.ParameterToString(Configuration, projectId)); // path parameter
            // playerId is added to the path alongside projectId, as in every operation of this
            // class.
            localVarRequestOptions.PathParameters.Add("playerId", ApiUtils.ParameterToString(Configuration, playerId)); // path parameter
            // The third key fills {currencyId} in the PUT route below.
            localVarRequestOptions.PathParameters.Add("currencyId", ApiUtils.ParameterToString(Configuration, currencyId)); // path parameter
            // query parameters
            if (configAssignmentHash != null)
            {
                // configAssignmentHash is the only optional query value for writes; after and
                // limit exist only on the read operation.
                localVarRequestOptions.QueryParameters.Add(ApiUtils.ParameterToMultiMap(Configuration, "", "configAssignmentHash", configAssignmentHash)); // query parameter
            }
            // header parameters
            if (unityInstallationId != null)
            {
                // Optional headers are added with the same names and null rule as in
                // GetPlayerCurrencies.
                localVarRequestOptions.HeaderParameters.Add("unity-installation-id", ApiUtils.ParameterToString(Configuration, unityInstallationId)); // header parameter
            }            // header parameters
            // analyticsUserId is added on its own, whether or not the installation id was given.
            if (analyticsUserId != null)
            {
                localVarRequestOptions.HeaderParameters.Add("analytics-user-id", ApiUtils.ParameterToString(Configuration, analyticsUserId)); // header parameter
            }
            // authentication (service_auth) required
            localVarRequestOptions.Operation = "EconomyCurrenciesApi.SetPlayerCurrencyBalance";

            // The Authorization rule is identical to the read operation: a non-empty token and no
            // existing Authorization entry.
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) &&
                !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                // The token is read from Configuration at call time, so a token changed on a
                // shared configuration applies to the next request.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }

            // The request object is passed to the client as Data unchanged; turning it into JSON
            // is left to the client.
            localVarRequestOptions.Data = currencyBalanceRequest;
            // The balance is set with a PUT to the currency's own route, with no suffix, unlike
            // the POST routes used for increment and decrement.
            return Client.Put<CurrencyBalanceResponse>("/v2/projects/{projectId}/players/{playerId}/currencies/{currencyId}", localVarRequestOptions, Configuration, cancellationToken);
        }
        /// <summary>
        /// Operation IncrementPlayerCurrencyBalance
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="playerId"></param>
        /// <param name="currencyId"></param>
        /// <param name="currencyModifyBalanceRequest"></param>
        /// <param name="configAssignmentHash"> (optional)</param>
        /// <param name="unityInstallationId"> (optional)</param>
        /// <param name="analyticsUserId"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>ApiOperation of CurrencyBalanceResponse</returns>
        public ApiOperation<CurrencyBalanceResponse> IncrementPlayerCurrencyBalance (string projectId, string playerId, string currencyId, CurrencyModifyBalanceRequest currencyModifyBalanceRequest, string configAssignmentHash = null, string unityInstallationId = null, string analyticsUserId = null, CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'projectId' is set
            if (projectId == null)
            {
                // The increment request is validated in the same order as the set request, with
                // currencyModifyBalanceRequest checked last.
                return new ApiOperation<CurrencyBalanceResponse>(new ApiResponse<CurrencyBalanceResponse>
                {
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'projectId' when calling EconomyCurrenciesApi.IncrementPlayerCurrencyBalance",
                    ErrorType = ApiErrorType.InvalidParameters
                });
            }
            
            // verify the required parameter 'playerId' is set
            if (playerId == null)
            {
                // A null playerId stops the call here, before any options are built.
                return new ApiOperation<CurrencyBalanceResponse>(new ApiResponse<CurrencyBalanceResponse>
                {
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'playerId' when calling EconomyCurrenciesApi.IncrementPlayerCurrencyBalance",
                    ErrorType = ApiErrorType.InvalidParameters
                });
            }
            
            // verify the required parameter 'currencyId' is set
            if (currencyId == null)
            {
                // currencyId fills {currencyId} in the increment route, so it cannot be omitted.
                return new ApiOperation<CurrencyBalanceResponse>(new ApiResponse<CurrencyBalanceResponse>
                {
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'currencyId' when calling EconomyCurrenciesApi.IncrementPlayerCurrencyBalance",
                    ErrorType = ApiErrorType.InvalidParameters
                });
            }
            
            // verify the required parameter 'currencyModifyBalanceRequest' is set
            if (currencyModifyBalanceRequest == null)
            {
                // Increment and decrement both take a CurrencyModifyBalanceRequest, whereas set
                // takes a CurrencyBalanceRequest.
                return new ApiOperation<CurrencyBalanceResponse>(new ApiResponse<CurrencyBalanceResponse>
                {
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'currencyModifyBalanceRequest' when calling EconomyCurrenciesApi.IncrementPlayerCurrencyBalance",
                    ErrorType = ApiErrorType.InvalidParameters
                });
            }
            
            // Fresh options for this call only.
            var localVarRequestOptions = new ApiRequestOptions();
            
            // A JSON body is declared because the modify request is sent as the body.
            string[] _contentTypes = new string[] {
                "application/json"
            };
            // Success and problem+json error replies are both accepted.
            string[] _accepts = new string[] {
                "application/json",
                "application/problem+json"
            };
            
            // The header is added only if a content type is chosen.
            var contentType = ApiUtils.SelectHeaderContentType(_contentTypes);
            if (contentType != null)
            {
                localVarRequestOptions.HeaderParameters.Add("Content-Type", contentType);
            }

            // The Accept header follows the same null rule as Content-Type.
            var accept = ApiUtils.SelectHeaderAccept(_accepts);
            if (accept != null)
            {
                localVarRequestOptions.HeaderParameters.Add("Accept", accept);
            }

            // path parameters
            localVarRequestOptions.PathParameters.Add("projectId", ApiUtils.ParameterToString(Configuration, projectId)); // path parameter
            // The same path keys as the set operation, here matched to the increment route.
            localVarRequestOptions.PathParameters.Add("playerId", ApiUtils.ParameterToString(Configuration, playerId)); // path parameter
            // currencyId completes the three placeholders of the increment route.
            localVarRequestOptions.PathParameters.Add("currencyId", ApiUtils.ParameterToString(Configuration, currencyId)); // path parameter
            // query parameters
            if (configAssignmentHash != null)
            {
                // The optional hash is added as a query value when not null; an empty string is
                // still sent.
                localVarRequestOptions.QueryParameters.Add(ApiUtils.ParameterToMultiMap(Configuration, "", "configAssignmentHash", configAssignmentHash)); // query parameter
            }
            // header parameters
            if (unityInstallationId != null)
            {
                // The installation id header is added only when given.
                localVarRequestOptions.HeaderParameters.Add("unity-installation-id", ApiUtils.ParameterToString(Configuration, unityInstallationId)); // header parameter
            }            // header parameters
            // The analytics id header is added independently of the installation id header.
            if (analyticsUserId != null)
            {
                localVarRequestOptions.HeaderParameters.Add("analytics-user-id", ApiUtils.ParameterToString(Configuration, analyticsUserId)); // header parameter
            }
            // authentication (service_auth) required
            localVarRequestOptions.Operation = "EconomyCurrenciesApi.IncrementPlayerCurrencyBalance";

            // A Bearer token is added under the same conditions as in every other operation of
            // this class.
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) &&
                !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                // Because the token is concatenated after "Bearer ", an AccessToken containing
                // only whitespace would still produce a header, since only null and empty are
                // excluded.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }

            // The modify request becomes the POST body, set just before sending so that every
            // header is already in place.
            localVarRequestOptions.Data = currencyModifyBalanceRequest;
            // Increment differs from decrement only in its route suffix and its Operation label;
            // both use POST and return a CurrencyBalanceResponse.
            return Client.Post<CurrencyBalanceResponse>("/v2/projects/{projectId}/players/{playerId}/currencies/{currencyId}/increment", localVarRequestOptions, Configuration, cancellationToken);
        }
        /// <summary>
        /// Operation DecrementPlayerCurrencyBalance
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="playerId"></param>
        /// <param name="currencyId"></param>
        /// <param name="currencyModifyBalanceRequest"></param>
        /// <param name="configAssignmentHash"> (optional)</param>
        /// <param name="unityInstallationId"> (optional)</param>
        /// <param name="analyticsUserId"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>ApiOperation of CurrencyBalanceResponse</returns>
        public ApiOperation<CurrencyBalanceResponse> DecrementPlayerCurrencyBalance (string projectId, string playerId, string currencyId, CurrencyModifyBalanceRequest currencyModifyBalanceRequest, string configAssignmentHash = null, string unityInstallationId = null, string analyticsUserId = null, CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'projectId' is set
            if (projectId == null)
            {
                // Decrement checks its arguments exactly as increment does, and the first null one
                // decides the error text.
                return new ApiOperation<CurrencyBalanceResponse>(new ApiResponse<CurrencyBalanceResponse>
                {
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'projectId' when calling EconomyCurrenciesApi.DecrementPlayerCurrencyBalance",
                    ErrorType = ApiErrorType.InvalidParameters
                });
            }
            
            // verify the required parameter 'playerId' is set
            if (playerId == null)
            {
                // A missing playerId returns a local failure with status -1.
                return new ApiOperation<CurrencyBalanceResponse>(new ApiResponse<CurrencyBalanceResponse>
                {
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'playerId' when calling EconomyCurrenciesApi.DecrementPlayerCurrencyBalance",
                    ErrorType = ApiErrorType.InvalidParameters
                });
            }
            
            // verify the required parameter 'currencyId' is set
            if (currencyId == null)
            {
                // currencyId selects which currency is reduced and fills the route placeholder.
                return new ApiOperation<CurrencyBalanceResponse>(new ApiResponse<CurrencyBalanceResponse>
                {
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'currencyId' when calling EconomyCurrenciesApi.DecrementPlayerCurrencyBalance",
                    ErrorType = ApiErrorType.InvalidParameters
                });
            }
            
            // verify the required parameter 'currencyModifyBalanceRequest' is set
            if (currencyModifyBalanceRequest == null)
            {
                // The same request type as increment; the route, not the body type, decides the
                // direction of the change.
                return new ApiOperation<CurrencyBalanceResponse>(new ApiResponse<CurrencyBalanceResponse>
                {
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'currencyModifyBalanceRequest' when calling EconomyCurrenciesApi.DecrementPlayerCurrencyBalance",
                    ErrorType = ApiErrorType.InvalidParameters
                });
            }
            
            // Fresh options for this call only.
            var localVarRequestOptions = new ApiRequestOptions();
            
            // A JSON content type is declared for the body.
            string[] _contentTypes = new string[] {
                "application/json"
            };
            // The same accept list as the other operations.
            string[] _accepts = new string[] {
                "application/json",
                "application/problem+json"
            };
            
            // The header is skipped if no content type is chosen.
            var contentType = ApiUtils.SelectHeaderContentType(_contentTypes);
            if (contentType != null)
            {
                localVarRequestOptions.HeaderParameters.Add("Content-Type", contentType);
            }

            // The Accept header is added only when the helper returns a value.
            var accept = ApiUtils.SelectHeaderAccept(_accepts);
            if (accept != null)
            {
                localVarRequestOptions.HeaderParameters.Add("Accept", accept);
            }

            // path parameters
            localVarRequestOptions.PathParameters.Add("projectId", ApiUtils.ParameterToString(Configuration, projectId)); // path parameter
            // The path keys match the decrement route's brace names.
            localVarRequestOptions.PathParameters.Add("playerId", ApiUtils.ParameterToString(Configuration, playerId)); // path parameter
            // currencyId completes the decrement route.
            localVarRequestOptions.PathParameters.Add("currencyId", ApiUtils.ParameterToString(Configuration, currencyId)); // path parameter
            // query parameters
            if (configAssignmentHash != null)
            {
                // configAssignmentHash is added to the query only when not null.
                localVarRequestOptions.QueryParameters.Add(ApiUtils.ParameterToMultiMap(Configuration, "", "configAssignmentHash", configAssignmentHash)); // query parameter
            }
            // header parameters
            if (unityInstallationId != null)
            {
                // An optional header, added only when given.
                localVarRequestOptions.HeaderParameters.Add("unity-installation-id", ApiUtils.ParameterToString(Configuration, unityInstallationId)); // header parameter
            }            // header parameters
            // An optional header, independent of the one above.
            if (analyticsUserId != null)
            {
                localVarRequestOptions.HeaderParameters.Add("analytics-user-id", ApiUtils.ParameterToString(Configuration, analyticsUserId)); // header parameter
            }
            // authentication (service_auth) required
            localVarRequestOptions.Operation = "EconomyCurrenciesApi.DecrementPlayerCurrencyBalance";

            // The Authorization rule is unchanged from the other operations.
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) &&
                !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                // The token is read from the shared configuration on each call.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }

            // The same body object type as increment is attached here.
            localVarRequestOptions.Data = currencyModifyBalanceRequest;
            // The POST goes to the /decrement suffix; apart from that route and the Operation
            // label, the request matches IncrementPlayerCurrencyBalance.
            return Client.Post<CurrencyBalanceResponse>("/v2/projects/{projectId}/players/{playerId}/currencies/{currencyId}/decrement", localVarRequestOptions, Configuration, cancellationToken);
        }
        
    }
}
