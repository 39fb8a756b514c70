using System;
using System.Collections.Generic;
using Unity.Services.Apis;

namespace Unity.Services.Apis.Lobbies
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public class LobbyApi : ILobbyApi, IApiAccessor
    {
        #region IApiAccessor
        /// <summary>
        /// Gets the IApiClient
        /// </summary>
        public IApiClient Client { get; }
        /// <summary>
        /// Gets the IApiConfiguration
        /// </summary>
        public IApiConfiguration Configuration { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="LobbyApi" /> class
        /// using Configuration object as configuration object
        /// </summary>
        /// <param name="apiClient">An instance of ApiClient</param>
        public LobbyApi(IApiClient apiClient)
        {
            if (apiClient == null) throw new ArgumentNullException("apiClient");

            Client = apiClient;
            Configuration = new ApiConfiguration
            {
                BasePath = "https://lobby.services.api.unity.com/v1"
            };
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LobbyApi" /> class
        /// using Configuration object as configuration object
        /// </summary>
        /// <param name="apiClient">An instance of ApiClient</param>
        /// <param name="apiConfiguration">An instance of ApiConfiguration</param>
        public LobbyApi(IApiClient apiClient, IApiConfiguration apiConfiguration)
        {
            if (apiClient == null) throw new ArgumentNullException("apiClient");
            if (apiConfiguration == null) throw new ArgumentNullException("apiConfiguration");

            Client = apiClient;
            Configuration = apiConfiguration;
        }
        #endregion IApiAccessor

        /// <summary>
        /// Gets the base path of the API client.
        /// </summary>
        /// <value>The base path</value>
        public String GetBasePath()
        {
            return this.Configuration.BasePath;
        }

        /// <summary>
        /// Retrieve a filtered and/or ordered list of available Lobby.  This can be used to retrieve a list of Lobbies to find one to join. Requests must contain a `projectId` filter, note that this must correspond to the `projectId` of the `ApiCredentials` with which the API instance has been instantiated.      Maximum amount of Lobbies returned per request is 25. Custom Indexes can be defined to support filtering and ordering of Lobby data fields marked as `public`. There is a limit on the amount of Custom Indexes that can be created depending on your subscription plan. Please see billing info for further details.  **Important:** If you don&#39;t have Custom Indexes defined, you can only filter by the reserved Lobby data field indexes AvailbleSlots, ProjectId and Shards. Note that not all operators can be used in combination with every reserved index, please check the schema for valid combinations.
        /// Limits: 10 requests/second/project, 2 requests/second/player
        /// </summary>
        /// <param name="serviceId"></param>
        /// <param name="impersonatedUserId">Header to support scenarios where resource access is restricted to the user who owns the resource.  Must be in the format of \&quot;(userType):(serviceId):(userId)\&quot;. (optional)</param>
        /// <param name="queryRequest">The query request. (optional)</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public ApiOperation<QueryResponse> QueryLobbies(string serviceId = null, string impersonatedUserId = null, QueryRequest queryRequest = null
            , System.Threading.CancellationToken cancellationToken = default)
        {
            ApiRequestOptions requestOptions = new ApiRequestOptions();

            String[] _contentTypes = new String[] {
                "application/json"
            };

            // to determine the Accept header
            String[] _accepts = new String[] {
                "application/json",
                "application/problem+json"
            };

            var localVarContentType = ApiUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                requestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = ApiUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                requestOptions.HeaderParameters.Add("Accept", localVarAccept);

            if (serviceId != null)
            {
                requestOptions.HeaderParameters.Add("service-id", ApiUtils.ParameterToString(Configuration, serviceId)); // header parameter
            }

            if (impersonatedUserId != null)
            {
                requestOptions.HeaderParameters.Add("impersonated-user-id", ApiUtils.ParameterToString(Configuration, impersonatedUserId)); // header parameter
            }

            requestOptions.Data = queryRequest;
            requestOptions.Operation = "LobbyApi.QueryLobbies";

            // authentication (bearerAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) && !requestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                requestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (projectToken) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) && !requestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                requestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }


            return this.Client.Post<QueryResponse>("/query", requestOptions, this.Configuration, cancellationToken);
        }

        /// <summary>
        /// Create a Lobby.  Use this route to create a new Lobby with the given game data. The Lobby data fields marked as `Private` can only be accessed via API called signed with the Service Secret and cannot be retreived by clients once Lobby creation has completed.      Limits: 100 requests/second/project, 10 requests/second/player
        /// </summary>
        /// <param name="serviceId"></param>
        /// <param name="impersonatedUserId">Header to support scenarios where resource access is restricted to the user who owns the resource.  Must be in the format of \&quot;(userType):(serviceId):(userId)\&quot;. (optional)</param>
        /// <param name="createRequest">The create request. (optional)</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public ApiOperation<Lobby> CreateLobby(string serviceId = null, string impersonatedUserId = null, CreateRequest createRequest = null
            , System.Threading.CancellationToken cancellationToken = default)
        {
            ApiRequestOptions requestOptions = new ApiRequestOptions();

            String[] _contentTypes = new String[] {
                "application/json"
            };

            // to determine the Accept header
            String[] _accepts = new String[] {
                "application/json",
                "application/problem+json"
            };

            var localVarContentType = ApiUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                requestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = ApiUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                requestOptions.HeaderParameters.Add("Accept", localVarAccept);

            if (serviceId != null)
            {
                requestOptions.HeaderParameters.Add("service-id", ApiUtils.ParameterToString(Configuration, serviceId)); // header parameter
            }

            if (impersonatedUserId != null)
            {
                requestOptions.HeaderParameters.Add("impersonated-user-id", ApiUtils.ParameterToString(Configuration, impersonatedUserId)); // header parameter
            }

            requestOptions.Data = createRequest;
            requestOptions.Operation = "LobbyApi.CreateLobby";

            // authentication (bearerAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) && !requestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                requestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (projectToken) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) && !requestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                requestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }


            return this.Client.Post<Lobby>("/create", requestOptions, this.Configuration, cancellationToken);
        }

        /// <summary>
        /// Join a Lobby by a Lobby code.  Use this route to join a Lobby using its `LobbyCode` value. The `LobbyCode` field should not be confused with the Lobby&#39;s unique ID.  Lobby codes are defined as follows:  1. Must be between 6-8 characters 2. Must be alphanumeric 3. Consists of characters in the range &#x60;0-9&#x60; and &#x60;A-Z&#x60; 4. Should not contain \&quot;i,o,l,0,1\&quot;
        /// Limits: 20 requests/second/project, 5 requests/second/player
        /// </summary>
        /// <param name="serviceId"></param>
        /// <param name="impersonatedUserId">Header to support scenarios where resource access is restricted to the user who owns the resource.  Must be in the format of \&quot;(userType):(serviceId):(userId)\&quot;. (optional)</param>
        /// <param name="joinByCodeRequest">Join by Lobby code. (optional)</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public ApiOperation<Lobby> JoinLobbyByCode(string serviceId = null, string impersonatedUserId = null, JoinByCodeRequest joinByCodeRequest = null
            , System.Threading.CancellationToken cancellationToken = default)
        {
            ApiRequestOptions requestOptions = new ApiRequestOptions();

            String[] _contentTypes = new String[] {
                "application/json"
            };

            // to determine the Accept header
            String[] _accepts = new String[] {
                "application/json",
                "application/problem+json"
            };

            var localVarContentType = ApiUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                requestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = ApiUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                requestOptions.HeaderParameters.Add("Accept", localVarAccept);

            if (serviceId != null)
            {
                requestOptions.HeaderParameters.Add("service-id", ApiUtils.ParameterToString(Configuration, serviceId)); // header parameter
            }

            if (impersonatedUserId != null)
            {
                requestOptions.HeaderParameters.Add("impersonated-user-id", ApiUtils.ParameterToString(Configuration, impersonatedUserId)); // header parameter
            }

            requestOptions.Data = joinByCodeRequest;
            requestOptions.Operation = "LobbyApi.JoinLobbyByCode";

            // authentication (bearerAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) && !requestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                requestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (projectToken) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) && !requestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                requestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }


            return this.Client.Post<Lobby>("/joinbycode", requestOptions, this.Configuration, cancellationToken);
        }

        /// <summary>
        /// Join an existing Lobby.  Use this route to join a Lobby using its unique ID. If there are any Lobby data fields tagged as `Private` their values will obfuscated in the response. Request body should contain a copy of any Private Player data that should be associated with the joining local player.
        /// Limits: 300 requests/second/project, 100 requests/second/player
        /// </summary>
        /// <param name="lobbyId"></param>
        /// <param name="serviceId"></param>
        /// <param name="impersonatedUserId">Header to support scenarios where resource access is restricted to the user who owns the resource.  Must be in the format of \&quot;(userType):(serviceId):(userId)\&quot;. (optional)</param>
        /// <param name="joinByIdRequest">The Lobby join-by-reference request object. (optional)</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public ApiOperation<Lobby> JoinLobbyById(string lobbyId, string serviceId = null, string impersonatedUserId = null, JoinByIdRequest joinByIdRequest = null
            , System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'lobbyId' is set
            if (lobbyId == null)
                return new ApiOperation<Lobby>(new ApiResponse<Lobby>(){
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'lobbyId' when calling LobbyApi.JoinLobbyById",
                    ErrorType = ApiErrorType.InvalidParameters
                });

            ApiRequestOptions requestOptions = new ApiRequestOptions();

            String[] _contentTypes = new String[] {
                "application/json"
            };

            // to determine the Accept header
            String[] _accepts = new String[] {
                "application/json",
                "application/problem+json"
            };

            var localVarContentType = ApiUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                requestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = ApiUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                requestOptions.HeaderParameters.Add("Accept", localVarAccept);

            requestOptions.PathParameters.Add("lobbyId", ApiUtils.ParameterToString(Configuration, lobbyId)); // path parameter

            if (serviceId != null)
            {
                requestOptions.HeaderParameters.Add("service-id", ApiUtils.ParameterToString(Configuration, serviceId)); // header parameter
            }

            if (impersonatedUserId != null)
            {
                requestOptions.HeaderParameters.Add("impersonated-user-id", ApiUtils.ParameterToString(Configuration, impersonatedUserId)); // header parameter
            }

            requestOptions.Data = joinByIdRequest;
            requestOptions.Operation = "LobbyApi.JoinLobbyById";

            // authentication (bearerAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) && !requestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                requestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (projectToken) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) && !requestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                requestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }


            return this.Client.Post<Lobby>("/{lobbyId}/join", requestOptions, this.Configuration, cancellationToken);
        }

        /// <summary>
        /// Create or join a Lobby by a Lobby code. Use this route to join a Lobby using its `LobbyCode` value. If the Lobby doesn&#39;t exist, create one.  The `LobbyCode` field should not be confused with the Lobby&#39;s unique ID.  Lobby codes are defined as follows:  1. Must be between 6-8 characters 2. Must be alphanumeric 3. Consists of characters in the range &#x60;0-9&#x60; and &#x60;A-Z&#x60; 4. Should not contain \&quot;i,o,l,0,1\&quot;
        /// Limits: (50 requests/second/project, 30 requests/second/player)
        /// </summary>
        /// <param name="lobbyId"></param>
        /// <param name="serviceId"></param>
        /// <param name="impersonatedUserId">Header to support scenarios where resource access is restricted to the user who owns the resource.  Must be in the format of \&quot;(userType):(serviceId):(userId)\&quot;. (optional)</param>
        /// <param name="createRequest">The request object for Lobby creation or joining. (optional)</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public ApiOperation<Lobby> CreateOrJoinLobby(string lobbyId, string serviceId = null, string impersonatedUserId = null, CreateRequest createRequest = null
            , System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'lobbyId' is set
            if (lobbyId == null)
                return new ApiOperation<Lobby>(new ApiResponse<Lobby>(){
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'lobbyId' when calling LobbyApi.CreateOrJoinLobby",
                    ErrorType = ApiErrorType.InvalidParameters
                });

            ApiRequestOptions requestOptions = new ApiRequestOptions();

            String[] _contentTypes = new String[] {
                "application/json"
            };

            // to determine the Accept header
            String[] _accepts = new String[] {
                "application/json",
                "application/problem+json"
            };

            var localVarContentType = ApiUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                requestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = ApiUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                requestOptions.HeaderParameters.Add("Accept", localVarAccept);

            requestOptions.PathParameters.Add("lobbyId", ApiUtils.ParameterToString(Configuration, lobbyId)); // path parameter

            if (serviceId != null)
            {
                requestOptions.HeaderParameters.Add("service-id", ApiUtils.ParameterToString(Configuration, serviceId)); // header parameter
            }

            if (impersonatedUserId != null)
            {
                requestOptions.HeaderParameters.Add("impersonated-user-id", ApiUtils.ParameterToString(Configuration, impersonatedUserId)); // header parameter
            }

            requestOptions.Data = createRequest;
            requestOptions.Operation = "LobbyApi.CreateOrJoinLobby";

            // authentication (bearerAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) && !requestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                requestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (projectToken) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) && !requestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                requestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }


            return this.Client.Post<Lobby>("/{lobbyId}/createorjoin", requestOptions, this.Configuration, cancellationToken);
        }

        /// <summary>
        /// Reconnect to an existing Lobby.  Use this route to reconnect to a Lobby that the player is already a member of. If there are any Lobby data fields tagged as `Private` their values will obfuscated in the response. PlayerId should match the playerId currently authenticated in the Unity UserServices.
        /// Limits: 100 requests/second/project, 10 requests/second/player
        /// </summary>
        /// <param name="lobbyId"></param>
        /// <param name="serviceId"></param>
        /// <param name="impersonatedUserId">Header to support scenarios where resource access is restricted to the user who owns the resource.  Must be in the format of \&quot;(userType):(serviceId):(userId)\&quot;. (optional)</param>
        /// <param name="body"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public ApiOperation<Lobby> Reconnect(string lobbyId, string serviceId = null, string impersonatedUserId = null, Object body = null
            , System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'lobbyId' is set
            if (lobbyId == null)
                return new ApiOperation<Lobby>(new ApiResponse<Lobby>(){
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'lobbyId' when calling LobbyApi.Reconnect",
                    ErrorType = ApiErrorType.InvalidParameters
                });

            ApiRequestOptions requestOptions = new ApiRequestOptions();

            String[] _contentTypes = new String[] {
                "application/json"
            };

            // to determine the Accept header
            String[] _accepts = new String[] {
                "application/json",
                "application/problem+json"
            };

            var localVarContentType = ApiUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                requestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = ApiUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                requestOptions.HeaderParameters.Add("Accept", localVarAccept);

            requestOptions.PathParameters.Add("lobbyId", ApiUtils.ParameterToString(Configuration, lobbyId)); // path parameter

            if (serviceId != null)
            {
                requestOptions.HeaderParameters.Add("service-id", ApiUtils.ParameterToString(Configuration, serviceId)); // header parameter
            }

            if (impersonatedUserId != null)
            {
                requestOptions.HeaderParameters.Add("impersonated-user-id", ApiUtils.ParameterToString(Configuration, impersonatedUserId)); // header parameter
            }

            requestOptions.Data = body;
            requestOptions.Operation = "LobbyApi.Reconnect";

            // authentication (bearerAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) && !requestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                requestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (projectToken) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) && !requestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                requestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }


            return this.Client.Post<Lobby>("/{lobbyId}/reconnect", requestOptions, this.Configuration, cancellationToken);
        }

        /// <summary>
        /// Join an existing Lobby using a list of properties.  Use this route to join any open Lobby that has the properties specified. If there are any Lobby data fields tagged as `Private` their values will obfuscated in the response. Request body should contain a copy of any Private Player data that should be associated with the joining local player.
        /// Limits: 20 requests/second/project, 5 requests/second/player.
        /// </summary>
        /// <param name="serviceId"></param>
        /// <param name="impersonatedUserId">Header to support scenarios where resource access is restricted to the user who owns the resource.  Must be in the format of \&quot;(userType):(serviceId):(userId)\&quot;. (optional)</param>
        /// <param name="quickJoinRequest">Filter and Player info. (optional)</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public ApiOperation<Lobby> QuickJoinLobby(string serviceId = null, string impersonatedUserId = null, QuickJoinRequest quickJoinRequest = null
            , System.Threading.CancellationToken cancellationToken = default)
        {
            ApiRequestOptions requestOptions = new ApiRequestOptions();

            String[] _contentTypes = new String[] {
                "application/json"
            };

            // to determine the Accept header
            String[] _accepts = new String[] {
                "application/json",
                "application/problem+json"
            };

            var localVarContentType = ApiUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                requestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = ApiUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                requestOptions.HeaderParameters.Add("Accept", localVarAccept);

            if (serviceId != null)
            {
                requestOptions.HeaderParameters.Add("service-id", ApiUtils.ParameterToString(Configuration, serviceId)); // header parameter
            }

            if (impersonatedUserId != null)
            {
                requestOptions.HeaderParameters.Add("impersonated-user-id", ApiUtils.ParameterToString(Configuration, impersonatedUserId)); // header parameter
            }

            requestOptions.Data = quickJoinRequest;
            requestOptions.Operation = "LobbyApi.QuickJoinLobby";

            // authentication (bearerAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) && !requestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                requestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (projectToken) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) && !requestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                requestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }


            return this.Client.Post<Lobby>("/quickjoin", requestOptions, this.Configuration, cancellationToken);
        }

        /// <summary>
        /// Retrieve the full state of an existing Lobby.  If there are any Lobby data fields tagged as `Private` their values will be obfuscated in the response if the `serviceId` and `serviceSecret` are not provided in the request. Consumers should send an`if-none-match` header with the value of the previously received `ETag` with each request. If the Lobby is unchanged from the client consuming the API, receiving a `304` rather than a `200` response will conserve bandwidth.
        /// Limits: 300 requests/second/project, 100 requests/second/player
        /// </summary>
        /// <param name="lobbyId"></param>
        /// <param name="serviceId"></param>
        /// <param name="impersonatedUserId">Header to support scenarios where resource access is restricted to the user who owns the resource.  Must be in the format of \&quot;(userType):(serviceId):(userId)\&quot;. (optional)</param>
        /// <param name="ifNoneMatch">A client cache footprint to return a response of the record hasn&#39;t changed (optional)</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public ApiOperation<Lobby> GetLobby(string lobbyId, string serviceId = null, string impersonatedUserId = null, string ifNoneMatch = null
            , System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'lobbyId' is set
            if (lobbyId == null)
                return new ApiOperation<Lobby>(new ApiResponse<Lobby>(){
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'lobbyId' when calling LobbyApi.GetLobby",
                    ErrorType = ApiErrorType.InvalidParameters
                });

            ApiRequestOptions requestOptions = new ApiRequestOptions();

            String[] _contentTypes = new String[] {
            };

            // to determine the Accept header
            String[] _accepts = new String[] {
                "application/json",
                "application/problem+json"
            };

            var localVarContentType = ApiUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                requestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = ApiUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                requestOptions.HeaderParameters.Add("Accept", localVarAccept);

            requestOptions.PathParameters.Add("lobbyId", ApiUtils.ParameterToString(Configuration, lobbyId)); // path parameter

            if (serviceId != null)
            {
                requestOptions.HeaderParameters.Add("service-id", ApiUtils.ParameterToString(Configuration, serviceId)); // header parameter
            }

            if (impersonatedUserId != null)
            {
                requestOptions.HeaderParameters.Add("impersonated-user-id", ApiUtils.ParameterToString(Configuration, impersonatedUserId)); // header parameter
            }

            if (ifNoneMatch != null)
            {
                requestOptions.HeaderParameters.Add("if-none-match", ApiUtils.ParameterToString(Configuration, ifNoneMatch)); // header parameter
            }

            requestOptions.Operation = "LobbyApi.GetLobby";

            // authentication (bearerAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) && !requestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                requestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (projectToken) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) && !requestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                requestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }


            return this.Client.Get<Lobby>("/{lobbyId}", requestOptions, this.Configuration, cancellationToken);
        }

        /// <summary>
        /// Update an existing Lobby.  Updates will upsert the records in the body to overwrite the local properties. Partial data or arrays of objects should not be provided as these will also replace the entire Lobby.
        /// Limits: 100 requests/second/project, 10 requests/second/player.
        /// </summary>
        /// <param name="lobbyId"></param>
        /// <param name="serviceId"></param>
        /// <param name="impersonatedUserId">Header to support scenarios where resource access is restricted to the user who owns the resource.  Must be in the format of \&quot;(userType):(serviceId):(userId)\&quot;. (optional)</param>
        /// <param name="updateRequest">The updated Lobby data to save, only update or add existing values and do not send incomplete lists of fields. The `version` field in the body must increment once per change. (optional)</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public ApiOperation<Lobby> UpdateLobby(string lobbyId, string serviceId = null, string impersonatedUserId = null, UpdateRequest updateRequest = null
            , System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'lobbyId' is set
            if (lobbyId == null)
                return new ApiOperation<Lobby>(new ApiResponse<Lobby>(){
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'lobbyId' when calling LobbyApi.UpdateLobby",
                    ErrorType = ApiErrorType.InvalidParameters
                });

            ApiRequestOptions requestOptions = new ApiRequestOptions();

            String[] _contentTypes = new String[] {
                "application/json"
            };

            // to determine the Accept header
            String[] _accepts = new String[] {
                "application/json",
                "application/problem+json"
            };

            var localVarContentType = ApiUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                requestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = ApiUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                requestOptions.HeaderParameters.Add("Accept", localVarAccept);

            requestOptions.PathParameters.Add("lobbyId", ApiUtils.ParameterToString(Configuration, lobbyId)); // path parameter

            if (serviceId != null)
            {
                requestOptions.HeaderParameters.Add("service-id", ApiUtils.ParameterToString(Configuration, serviceId)); // header parameter
            }

            if (impersonatedUserId != null)
            {
                requestOptions.HeaderParameters.Add("impersonated-user-id", ApiUtils.ParameterToString(Configuration, impersonatedUserId)); // header parameter
            }

            requestOptions.Data = updateRequest;
            requestOptions.Operation = "LobbyApi.UpdateLobby";

            // authentication (bearerAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) && !requestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                requestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (projectToken) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) && !requestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                requestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }


            return this.Client.Post<Lobby>("/{lobbyId}", requestOptions, this.Configuration, cancellationToken);
        }

        /// <summary>
        /// Delete an existing Lobby.  Use this route to delete Lobbies.
        /// Limits: 100 requests/second/project, 10 requests/second/player.
        /// </summary>
        /// <param name="lobbyId"></param>
        /// <param name="serviceId"></param>
        /// <param name="impersonatedUserId">Header to support scenarios where resource access is restricted to the user who owns the resource.  Must be in the format of \&quot;(userType):(serviceId):(userId)\&quot;. (optional)</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public ApiOperation DeleteLobby(string lobbyId, string serviceId = null, string impersonatedUserId = null
            , System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'lobbyId' is set
            if (lobbyId == null)
                return new ApiOperation(new ApiResponse(){
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'lobbyId' when calling LobbyApi.DeleteLobby",
                    ErrorType = ApiErrorType.InvalidParameters
                });

            ApiRequestOptions requestOptions = new ApiRequestOptions();

            String[] _contentTypes = new String[] {
            };

            // to determine the Accept header
            String[] _accepts = new String[] {
                "application/problem+json"
            };

            var localVarContentType = ApiUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                requestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = ApiUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                requestOptions.HeaderParameters.Add("Accept", localVarAccept);

            requestOptions.PathParameters.Add("lobbyId", ApiUtils.ParameterToString(Configuration, lobbyId)); // path parameter

            if (serviceId != null)
            {
                requestOptions.HeaderParameters.Add("service-id", ApiUtils.ParameterToString(Configuration, serviceId)); // header parameter
            }

            if (impersonatedUserId != null)
            {
                requestOptions.HeaderParameters.Add("impersonated-user-id", ApiUtils.ParameterToString(Configuration, impersonatedUserId)); // header parameter
            }

            requestOptions.Operation = "LobbyApi.DeleteLobby";

            // authentication (bearerAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) && !requestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                requestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (projectToken) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) && !requestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                requestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }


            return this.Client.Delete("/{lobbyId}", requestOptions, this.Configuration, cancellationToken);
        }

        /// <summary>
        /// Upsert a Player&#39;s data within a Lobby
        /// Limits: 20 requests/second/project, 5 requests/second/player
        /// </summary>
        /// <param name="lobbyId"></param>
        /// <param name="playerId"></param>
        /// <param name="serviceId"></param>
        /// <param name="impersonatedUserId">Header to support scenarios where resource access is restricted to the user who owns the resource.  Must be in the format of \&quot;(userType):(serviceId):(userId)\&quot;. (optional)</param>
        /// <param name="playerUpdateRequest">The updated Player data to save, only update or add existing values and do not send incomplete lists of fields (optional)</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public ApiOperation<Lobby> UpdatePlayer(string lobbyId, string playerId, string serviceId = null, string impersonatedUserId = null, PlayerUpdateRequest playerUpdateRequest = null
            , System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'lobbyId' is set
            if (lobbyId == null)
                return new ApiOperation<Lobby>(new ApiResponse<Lobby>(){
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'lobbyId' when calling LobbyApi.UpdatePlayer",
                    ErrorType = ApiErrorType.InvalidParameters
                });

            // verify the required parameter 'playerId' is set
            if (playerId == null)
                return new ApiOperation<Lobby>(new ApiResponse<Lobby>(){
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'playerId' when calling LobbyApi.UpdatePlayer",
                    ErrorType = ApiErrorType.InvalidParameters
                });

            ApiRequestOptions requestOptions = new ApiRequestOptions();

            String[] _contentTypes = new String[] {
                "application/json"
            };

            // to determine the Accept header
            String[] _accepts = new String[] {
                "application/json",
                "application/problem+json"
            };

            var localVarContentType = ApiUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                requestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = ApiUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                requestOptions.HeaderParameters.Add("Accept", localVarAccept);

            requestOptions.PathParameters.Add("lobbyId", ApiUtils.ParameterToString(Configuration, lobbyId)); // path parameter
            requestOptions.PathParameters.Add("playerId", ApiUtils.ParameterToString(Configuration, playerId)); // path parameter

            if (serviceId != null)
            {
                requestOptions.HeaderParameters.Add("service-id", ApiUtils.ParameterToString(Configuration, serviceId)); // header parameter
            }

            if (impersonatedUserId != null)
            {
                requestOptions.HeaderParameters.Add("impersonated-user-id", ApiUtils.ParameterToString(Configuration, impersonatedUserId)); // header parameter
            }

            requestOptions.Data = playerUpdateRequest;
            requestOptions.Operation = "LobbyApi.UpdatePlayer";

            // authentication (bearerAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) && !requestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                requestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (projectToken) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) && !requestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                requestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }


            return this.Client.Post<Lobby>("/{lobbyId}/players/{playerId}", requestOptions, this.Configuration, cancellationToken);
        }

        /// <summary>
        /// Remove a Player from a Lobby.  This can be used by a client to leave their own Lobby or used by the service to kick a Player. 
        /// </summary>
        /// <param name="lobbyId"></param>
        /// <param name="playerId"></param>
        /// <param name="serviceId"></param>
        /// <param name="impersonatedUserId">Header to support scenarios where resource access is restricted to the user who owns the resource.  Must be in the format of \&quot;(userType):(serviceId):(userId)\&quot;. (optional)</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public ApiOperation RemovePlayer(string lobbyId, string playerId, string serviceId = null, string impersonatedUserId = null
            , System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'lobbyId' is set
            if (lobbyId == null)
                return new ApiOperation(new ApiResponse(){
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'lobbyId' when calling LobbyApi.RemovePlayer",
                    ErrorType = ApiErrorType.InvalidParameters
                });

            // verify the required parameter 'playerId' is set
            if (playerId == null)
                return new ApiOperation(new ApiResponse(){
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'playerId' when calling LobbyApi.RemovePlayer",
                    ErrorType = ApiErrorType.InvalidParameters
                });

            ApiRequestOptions requestOptions = new ApiRequestOptions();

            String[] _contentTypes = new String[] {
            };

            // to determine the Accept header
            String[] _accepts = new String[] {
                "application/problem+json"
            };

            var localVarContentType = ApiUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                requestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = ApiUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                requestOptions.HeaderParameters.Add("Accept", localVarAccept);

            requestOptions.PathParameters.Add("lobbyId", ApiUtils.ParameterToString(Configuration, lobbyId)); // path parameter
            requestOptions.PathParameters.Add("playerId", ApiUtils.ParameterToString(Configuration, playerId)); // path parameter

            if (serviceId != null)
            {
                requestOptions.HeaderParameters.Add("service-id", ApiUtils.ParameterToString(Configuration, serviceId)); // header parameter
            }

            if (impersonatedUserId != null)
            {
                requestOptions.HeaderParameters.Add("impersonated-user-id", ApiUtils.ParameterToString(Configuration, impersonatedUserId)); // header parameter
            }

            requestOptions.Operation = "LobbyApi.RemovePlayer";

            // authentication (bearerAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) && !requestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                requestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (projectToken) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) && !requestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                requestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }


            return this.Client.Delete("/{lobbyId}/players/{playerId}", requestOptions, this.Configuration, cancellationToken);
        }

        /// <summary>
        /// Update an existing Lobby&#39;s properties and one or more (including all) Player&#39;s properties.  Updates will upsert the records in the body to overwrite the local properties. Partial data or arrays of objects should not be provided as these will also replace the entire Lobby. Properties that are not included will not be updated, Player properties that are not included will not have their values modified.
        /// Limits: 100 requests/second/project, 10 requests/second/player.
        /// </summary>
        /// <param name="lobbyId"></param>
        /// <param name="serviceId"></param>
        /// <param name="impersonatedUserId">Header to support scenarios where resource access is restricted to the user who owns the resource.  Must be in the format of \&quot;(userType):(serviceId):(userId)\&quot;. (optional)</param>
        /// <param name="bulkUpdateRequest">The updated Lobby and/or Player data to save, only update or add existing values and do not send incomplete lists of fields. The &#x60;version&#x60; field in the body must increment once per change. (optional)</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public ApiOperation<Lobby> BulkUpdateLobby(string lobbyId, string serviceId = null, string impersonatedUserId = null, BulkUpdateRequest bulkUpdateRequest = null
            , System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'lobbyId' is set
            if (lobbyId == null)
                return new ApiOperation<Lobby>(new ApiResponse<Lobby>(){
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'lobbyId' when calling LobbyApi.BulkUpdateLobby",
                    ErrorType = ApiErrorType.InvalidParameters
                });

            ApiRequestOptions requestOptions = new ApiRequestOptions();

            String[] _contentTypes = new String[] {
                "application/json"
            };

            // to determine the Accept header
            String[] _accepts = new String[] {
                "application/json",
                "application/problem+json"
            };

            var localVarContentType = ApiUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                requestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = ApiUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                requestOptions.HeaderParameters.Add("Accept", localVarAccept);

            requestOptions.PathParameters.Add("lobbyId", ApiUtils.ParameterToString(Configuration, lobbyId)); // path parameter

            if (serviceId != null)
            {
                requestOptions.HeaderParameters.Add("service-id", ApiUtils.ParameterToString(Configuration, serviceId)); // header parameter
            }

            if (impersonatedUserId != null)
            {
                requestOptions.HeaderParameters.Add("impersonated-user-id", ApiUtils.ParameterToString(Configuration, impersonatedUserId)); // header parameter
            }

            requestOptions.Data = bulkUpdateRequest;
            requestOptions.Operation = "LobbyApi.BulkUpdateLobby";

            // authentication (bearerAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) && !requestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                requestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (projectToken) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) && !requestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                requestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }


            return this.Client.Post<Lobby>("/{lobbyId}/bulkupdate", requestOptions, this.Configuration, cancellationToken);
        }

        /// <summary>
        /// Send a heartbeat for a Lobby.  Lobbies will automatically be removed after 30 seconds if no heartbeat is received.
        /// Limits: 20 requests/second/project.
        /// </summary>
        /// <param name="lobbyId"></param>
        /// <param name="serviceId"></param>
        /// <param name="impersonatedUserId">Header to support scenarios where resource access is restricted to the user who owns the resource.  Must be in the format of \&quot;(userType):(serviceId):(userId)\&quot;. (optional)</param>
        /// <param name="body"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public ApiOperation Heartbeat(string lobbyId, string serviceId = null, string impersonatedUserId = null, Object body = null
            , System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'lobbyId' is set
            if (lobbyId == null)
                return new ApiOperation(new ApiResponse(){
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'lobbyId' when calling LobbyApi.Heartbeat",
                    ErrorType = ApiErrorType.InvalidParameters
                });

            ApiRequestOptions requestOptions = new ApiRequestOptions();

            String[] _contentTypes = new String[] {
                "application/json"
            };

            // to determine the Accept header
            String[] _accepts = new String[] {
                "application/problem+json"
            };

            var localVarContentType = ApiUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                requestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = ApiUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                requestOptions.HeaderParameters.Add("Accept", localVarAccept);

            requestOptions.PathParameters.Add("lobbyId", ApiUtils.ParameterToString(Configuration, lobbyId)); // path parameter

            if (serviceId != null)
            {
                requestOptions.HeaderParameters.Add("service-id", ApiUtils.ParameterToString(Configuration, serviceId)); // header parameter
            }

            if (impersonatedUserId != null)
            {
                requestOptions.HeaderParameters.Add("impersonated-user-id", ApiUtils.ParameterToString(Configuration, impersonatedUserId)); // header parameter
            }

            requestOptions.Data = body;
            requestOptions.Operation = "LobbyApi.Heartbeat";

            // authentication (bearerAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) && !requestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                requestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (projectToken) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) && !requestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                requestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }


            return this.Client.Post("/{lobbyId}/heartbeat", requestOptions, this.Configuration, cancellationToken);
        }

        /// <summary>
        /// Retrieve a list of Lobby ids of the Lobbies the Player has joined.  If no Lobbies are joined, this list will be empty.  If there are a lot of Lobbies, the list will be limited to a certain amount with the possibility to obtain more through pagination (in the future this feature will be added.)
        /// Limits: 20 requests/second/project, 5 requests/second/player.
        /// </summary>
        /// <param name="serviceId"></param>
        /// <param name="impersonatedUserId">Header to support scenarios where resource access is restricted to the user who owns the resource.  Must be in the format of \&quot;(userType):(serviceId):(userId)\&quot;. (optional)</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public ApiOperation<List<string>> GetJoinedLobbies(string serviceId = null, string impersonatedUserId = null
            , System.Threading.CancellationToken cancellationToken = default)
        {
            ApiRequestOptions requestOptions = new ApiRequestOptions();

            String[] _contentTypes = new String[] {
            };

            // to determine the Accept header
            String[] _accepts = new String[] {
                "application/json",
                "application/problem+json"
            };

            var localVarContentType = ApiUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                requestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = ApiUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                requestOptions.HeaderParameters.Add("Accept", localVarAccept);

            if (serviceId != null)
            {
                requestOptions.HeaderParameters.Add("service-id", ApiUtils.ParameterToString(Configuration, serviceId)); // header parameter
            }

            if (impersonatedUserId != null)
            {
                requestOptions.HeaderParameters.Add("impersonated-user-id", ApiUtils.ParameterToString(Configuration, impersonatedUserId)); // header parameter
            }

            requestOptions.Operation = "LobbyApi.GetJoinedLobbies";

            // authentication (bearerAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) && !requestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                requestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (projectToken) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) && !requestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                requestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }


            return this.Client.Get<List<string>>("/joined", requestOptions, this.Configuration, cancellationToken);
        }

        /// <summary>
        /// Retrieve a list of Lobby ids of the Lobbies the Player is hosting.  If no Lobbies are hosted, this list will be empty.  If there are a lot of Lobbies, the list will be limited to a certain amount with the possibility to obtain more through pagination (in the future this feature will be added.)
        /// Limits: 20 requests/second/project, 5 requests/second/player.
        /// </summary>
        /// <param name="serviceId"></param>
        /// <param name="impersonatedUserId">Header to support scenarios where resource access is restricted to the user who owns the resource.  Must be in the format of \&quot;(userType):(serviceId):(userId)\&quot;. (optional)</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public ApiOperation<List<string>> GetHostedLobbies(string serviceId = null, string impersonatedUserId = null
            , System.Threading.CancellationToken cancellationToken = default)
        {
            ApiRequestOptions requestOptions = new ApiRequestOptions();

            String[] _contentTypes = new String[] {
            };

            // to determine the Accept header
            String[] _accepts = new String[] {
                "application/json",
                "application/problem+json"
            };

            var localVarContentType = ApiUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                requestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = ApiUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                requestOptions.HeaderParameters.Add("Accept", localVarAccept);

            if (serviceId != null)
            {
                requestOptions.HeaderParameters.Add("service-id", ApiUtils.ParameterToString(Configuration, serviceId)); // header parameter
            }

            if (impersonatedUserId != null)
            {
                requestOptions.HeaderParameters.Add("impersonated-user-id", ApiUtils.ParameterToString(Configuration, impersonatedUserId)); // header parameter
            }

            requestOptions.Operation = "LobbyApi.GetHostedLobbies";

            // authentication (bearerAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) && !requestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                requestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (projectToken) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) && !requestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                requestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }


            return this.Client.Get<List<string>>("/hosted", requestOptions, this.Configuration, cancellationToken);
        }

    }
}
